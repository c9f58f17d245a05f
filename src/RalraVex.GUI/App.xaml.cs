using System.Windows;

namespace RalraVex.GUI;

public partial class App : Application
{
}
