using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using RalraVex.GUI.Shared;

namespace RalraVex.GUI.Services;

public static class AutoUpdateService
{
    /// <summary>
    /// Returns true only in check mode when the updater exits with a non-zero code. Any exception
    /// gives false, and is shown to the user when showErrors is set.
    /// </summary>
    public static bool RunUpdater(bool checkOnly, bool showErrors = false)
    {
        try
        {
            // Goes one folder above the assembly's folder. For …\App\bin\x.dll it gives …\App.
            string? appDir = Directory.GetParent(Assembly.GetExecutingAssembly().Location)?.Parent?.FullName;
            if (BlockBrowser.Active.IsAutoCADPlugin) appDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Autodesk\\ApplicationPlugins\\TordeRen.bundle");
            using Process process = new();
            process.StartInfo.FileName = appDir + "\\updater.exe";
            process.StartInfo.Arguments = checkOnly ? "/justcheck" : "/checknow";
            
            process.Start();

            if (checkOnly)
            {
                // If the updater is still running after 5 s, reading ExitCode throws, and the
                // catch turns that into false.
                process.WaitForExit(5000);
                return process.ExitCode != 0;
            }
        }
        catch (Exception ex)
        {
            if (showErrors) MessageBox.Show(ex.Message, "Update Failed", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        return false;
    }
}
