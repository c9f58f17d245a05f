using System.Diagnostics;

namespace RalraVex.GUI.Shared;

public static class FileHelper
{
    /// <summary>
    /// Opens a file or a folder with the system's default program.
    /// </summary>
    public static void OpenWithDefaultProgram(string path)
    {
        Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
    }
}
