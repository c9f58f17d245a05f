/*
 * Lazily creates one shared instance on the first GetInstance call, and its constructor reads the
 * executing assembly's version once.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Markup;

namespace RalraVex.GUI.Services
{
    public class VersionManager
    {
        private static VersionManager _instance;
        private VersionManager() { 
            var version = Assembly.GetExecutingAssembly()?.GetName().Version;
            AssemblyVersion = version != null ? $"{version.Major}.{version.Minor}.{version.Build}" : "0.0.0";
        }

        public string AssemblyVersion { get;}

        public static VersionManager GetInstance()
          => _instance ?? (_instance = new VersionManager());

    }
}
