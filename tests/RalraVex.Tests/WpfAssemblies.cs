using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;

namespace RalraVex.Tests;

/// <summary>
/// WPF's runtime is absent here, yet a method under test that names MessageBox in a branch it never
/// takes still needs that type to compile. This gives the runtime a stand-in PresentationFramework
/// holding only MessageBox.Show(string, string, MessageBoxButton, MessageBoxImage).
/// </summary>
internal static class WpfAssemblies
{
    [ModuleInitializer]
    internal static void Register()
    {
        AssemblyLoadContext.Default.Resolving += (context, name) =>
            name.Name == "PresentationFramework" ? context.LoadFromStream(StandIn()) : null;
    }

    private static MemoryStream StandIn()
    {
        var assembly = new PersistedAssemblyBuilder(new AssemblyName("PresentationFramework"), typeof(object).Assembly);
        var module = assembly.DefineDynamicModule("PresentationFramework");
        Type Enum(string name) => module.DefineEnum("System.Windows." + name, TypeAttributes.Public, typeof(int)).CreateType();
        var messageBox = module.DefineType("System.Windows.MessageBox", TypeAttributes.Public | TypeAttributes.Abstract | TypeAttributes.Sealed);
        var show = messageBox.DefineMethod("Show", MethodAttributes.Public | MethodAttributes.Static, Enum("MessageBoxResult"),
            [typeof(string), typeof(string), Enum("MessageBoxButton"), Enum("MessageBoxImage")]);
        show.GetILGenerator().ThrowException(typeof(PlatformNotSupportedException));
        messageBox.CreateType();
        var image = new MemoryStream();
        assembly.Save(image);
        image.Position = 0;
        return image;
    }
}
