/*
 * Counts two objects as equal when their default JSON serializations are identical strings.
 */
using System.Text.Json;

namespace RalraVex.Entities.Services;

public static class PropertyComparer
{
    public static bool ArePropertiesEqualUsingJson(object first, object second)
    {
        return JsonSerializer.Serialize(first) == JsonSerializer.Serialize(second);
    }
}
