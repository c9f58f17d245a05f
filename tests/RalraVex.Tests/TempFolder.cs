namespace RalraVex.Tests;

/// <summary>
/// A folder tree under the temp directory, deleted when the test ends.
/// </summary>
public sealed class TempFolder : IDisposable
{
    public string Path { get; } = Directory.CreateTempSubdirectory("ralravex").FullName;

    public string File(string relativePath)
    {
        var full = System.IO.Path.Combine(Path, relativePath);
        Directory.CreateDirectory(System.IO.Path.GetDirectoryName(full)!);
        System.IO.File.WriteAllText(full, relativePath);
        return full;
    }

    public void Dispose() => Directory.Delete(Path, true);
}
