/*
 * Writes a FilesLibrary to a file as indented JSON and reads it back; Blocks is ignored and
 * recomputed from Folders.
 */
using System.Text.Json;

namespace RalraVex.Entities.Services;

public static class SerializationService
{
    public static void Serialize(FilesLibrary library, string path)
    {
        File.WriteAllText(path, JsonSerializer.Serialize(library, new JsonSerializerOptions { WriteIndented = true }));
    }

    public static FilesLibrary Deserialize(string path)
    {
        return JsonSerializer.Deserialize<FilesLibrary>(File.ReadAllText(path));
    }
}
