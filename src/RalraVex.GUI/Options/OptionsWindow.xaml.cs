/*
 * Hosts the fields editor as a themed dialog: its constructor applies the app's light or dark
 * skin, builds the XAML content and sets a FieldsViewModel as the data context, passing in the
 * window itself so the view model can close it. Once the window is loaded, a Win32 call removes
 * the system menu from its title bar.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using RalraVex.GUI.Services;
using RalraVex.GUI.SharedViewModels;
using Syncfusion.SfSkinManager;

namespace RalraVex.GUI.Options;

[SuppressMessage("Interoperability", "SYSLIB1054:Use \'LibraryImportAttribute\' instead of \'DllImportAttribute\' to generate P/Invoke marshalling code at compile time")]
public partial class OptionsWindow : Window
{
    public OptionsWindow(BlockLibraryViewModel library)
    {
        // The theme and visual style are set before InitializeComponent, so they are already on
        // the window when its XAML content is created.
        SfSkinManager.SetTheme(this, new Theme(ThemeManager.Theme));
        SfSkinManager.SetVisualStyle(this, ThemeManager.IsLight
            ? Syncfusion.SfSkinManager.VisualStyles.Windows11Light
            : Syncfusion.SfSkinManager.VisualStyles.Windows11Dark);
        InitializeComponent();
        DataContext = new FieldsViewModel(library, this);
    }


    private const int GWL_STYLE = -16;
    /// <summary>
    /// WS_SYSMENU is the window-style bit for the title-bar system menu, and clearing it also hides
    /// the minimize, maximize and close buttons.
    /// </summary>
    private const int WS_SYSMENU = 0x80000;

    [DllImport("user32.dll")]
    private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);


    [DllImport("user32.dll", SetLastError = true)]
    private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

    private void OptionsWindow_OnLoaded(object sender, RoutedEventArgs e)
    {
        // The native handle exists only once the window has been shown, which is why this runs in
        // the Loaded handler and not in the constructor.
        var windowHandle = new WindowInteropHelper(this).Handle;
        // Reads the current style, clears only the 0x80000 bit with a mask, and writes it back, so
        // every other style bit keeps its value.
        SetWindowLong(windowHandle, GWL_STYLE, GetWindowLong(windowHandle, GWL_STYLE) & ~WS_SYSMENU);
    }
}
