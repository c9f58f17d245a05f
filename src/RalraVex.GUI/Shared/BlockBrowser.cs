namespace RalraVex.GUI.Shared;

/// <summary>
/// The state of the active block browser, set by the program that hosts it.
/// </summary>
public class BlockBrowser
{
    public static BlockBrowser Active { get; set; } = new();

    public bool IsAutoCADPlugin { get; set; }

    /// <summary>
    /// Inserts the file at DragingFile into the drawing; set by a CAD host, null in the standalone
    /// program.
    /// </summary>
    public Action? InsertBlockAction { get; set; }

    public string? DragingFile { get; set; }
}
