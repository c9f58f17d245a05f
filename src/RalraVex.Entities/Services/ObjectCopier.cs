using System.Text.Json;

namespace RalraVex.Entities.Services;

public static class ObjectCopier
{
    /// <summary>
    /// A deep copy made by writing the object as JSON and reading it back.
    /// </summary>
    public static T CloneJson<T>(T source)
    {
        return JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(source));
    }
}
