/*
 * Checks the extension rule of FilesLibrary directly, without the view model.
 */
using RalraVex.Entities;

namespace RalraVex.Tests;

public class FilesLibraryTests
{
    [Fact]
    public void ExtensionRuleListsOnlyListedExtensionsUnlessAllAreAllowed()
    {
        using var tree = new TempFolder();
        tree.File("a.DWG");
        tree.File("b.pdf");
        tree.File("c.txt");
        var library = new FilesLibrary(tree.Path) { Extensions = { new FileExtension("dwg"), new FileExtension("pdf") } };

        library.ReloadFolders();
        // a.DWG matches "dwg" because case is ignored, and c.txt is left out.
        Assert.Equal(["a.DWG", "b.pdf"], library.Blocks.Select(b => b.RelativePath));

        library.AllowAllExtensions = true;
        // ReloadFolders runs again because blocks are chosen only when the folders are read.
        library.ReloadFolders();
        Assert.Equal(3, library.Blocks.Count);
    }
}
