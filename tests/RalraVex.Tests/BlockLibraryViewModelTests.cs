/*
 * Checks BlockLibraryViewModel against real files in a temporary folder tree. The tests cover
 * reading a folder, saving and reopening edits, excluded folders, rescans, custom field renames
 * and insertion through the active BlockBrowser. Each library is built by NewLibrary, which adds
 * the defaults before reading the folders, as MainViewModel.OpenFolder does.
 */
using RalraVex.Entities;
using RalraVex.Entities.Services;
using RalraVex.GUI.Shared;
using RalraVex.GUI.SharedViewModels;

namespace RalraVex.Tests;

public class BlockLibraryViewModelTests
{
    private static BlockLibraryViewModel NewLibrary(string folder)
    {
        var library = new BlockLibraryViewModel(new FilesLibrary(folder));
        library.AddDefaultValues();
        library.ReloadFolders();
        return library;
    }

    /// <summary>
    /// Adds a custom field the way the UI does, by setting NewCustomField and running
    /// AddCustomFieldCommand.
    /// </summary>
    private static BlockViewModel WithCustomField(BlockViewModel block, string name)
    {
        block.NewCustomField = name;
        block.AddCustomFieldCommand.Execute(null);
        return block;
    }

    [Fact]
    public void LibraryMadeFromAFolderShowsItsFoldersAndBlocks()
    {
        using var tree = new TempFolder();
        tree.File("a.dwg");
        tree.File("notes.txt");
        tree.File(Path.Combine("doors", "door.dwg"));

        var library = NewLibrary(tree.Path);

        var root = Assert.Single(library.Folders);
        // Names drop the extension, and notes.txt is listed even though the default extensions
        // below hold only dwg, dwt and pdf.
        Assert.Equal(["a", "notes"], root.Blocks.Select(b => b.Name));
        Assert.Equal("doors", Assert.Single(root.SubFolders).Name);
        Assert.Equal(Path.Combine("doors", "door.dwg"), Assert.Single(root.SubFolders[0].Blocks).RelativePath);
        Assert.Equal(["dwg", "dwt", "pdf"], library.Extensions.Select(e => e.Value));
    }

    [Fact]
    public void EditsAreSavedReadBackAndShownAgain()
    {
        using var tree = new TempFolder();
        tree.File("door.dwg");
        var library = NewLibrary(tree.Path);
        var block = WithCustomField(library.Blocks[0], "Width");
        block.Label = "Front door";
        // Nulling the model's Category first checks that setting Category through the view model
        // works when the Field is missing.
        block.Model.Category = null;
        block.Category = "Doors";
        block.CustomFields[0].Value = "900";
        var file = Path.Combine(tree.Path, "library.json");

        Assert.False(library.IsSaved());
        library.Serialize(file);
        Assert.True(library.IsSaved());

        var reopened = new BlockLibraryViewModel(SerializationService.Deserialize(file));
        var shown = reopened.Blocks.Single();
        Assert.Equal("Front door", shown.Label);
        Assert.Equal("Doors", shown.Category);
        Assert.Equal(("Width", "900"), (shown.CustomFields[0].Name, shown.CustomFields[0].Value));
        // A library read back from its own file must count as saved, so that reopening it alone
        // raises no prompt in ConfirmClose.
        Assert.True(reopened.IsSaved());
    }

    [Fact]
    public void SavingWithAnExcludedFolderWritesEachEditToItsOwnBlock()
    {
        using var tree = new TempFolder();
        tree.File(Path.Combine("doors", "door.dwg"));
        tree.File(Path.Combine("windows", "window.dwg"));
        var library = NewLibrary(tree.Path);
        // Folders are read in sorted order, so SubFolders[0] is doors; excluding it leaves
        // window.dwg as the only visible block.
        library.Folders[0].SubFolders[0].IsExcluded = true;
        library.Blocks.Single().Category = "Glass";
        var file = Path.Combine(tree.Path, "library.json");

        library.Serialize(file);

        var blocks = SerializationService.Deserialize(file).Folders[0].SubFolders.SelectMany(f => f.Blocks).ToList();
        // The hidden door block still reaches the file unchanged, and only the visible window
        // block carries the edit.
        Assert.Equal(["", "Glass"], blocks.Select(b => b.Category.Name));
    }

    [Fact]
    public void RescanFindsAddedAndDeletedFiles()
    {
        using var tree = new TempFolder();
        var deleted = tree.File(Path.Combine("doors", "old.dwg"));
        var library = NewLibrary(tree.Path);
        // Both changes happen after the library was read, so only Rescan can report them.
        File.Delete(deleted);
        var added = tree.File(Path.Combine("doors", "new.dwg"));

        var (addedFiles, deletedFiles) = library.Rescan();

        Assert.Equal(added, Assert.Single(addedFiles).FullPath);
        // The deleted entry is the library's own block object, not a copy.
        Assert.Same(library.Blocks.Single(), Assert.Single(deletedFiles));
        Assert.Same(library.Folders[0].SubFolders[0], library.FindBlockFolder(added));
    }

    [Fact]
    public void RenamedCustomFieldJoinsTheAvailableListAndIsSaved()
    {
        using var tree = new TempFolder();
        tree.File("door.dwg");
        var library = NewLibrary(tree.Path);
        var block = WithCustomField(library.Blocks[0], "Width");

        block.CustomFields[0].Name = "Depth";
        library.Serialize(Path.Combine(tree.Path, "library.json"));

        // The old name stays available next to the new one; Order makes the check independent of
        // list order.
        Assert.Equal(["Depth", "Width"], library.CustomFields.Select(f => f.Name).Order());
        Assert.Equal("Depth", library.Model.Blocks[0].CustomFields[0].Tag.Name);
    }

    [Fact]
    public void InsertAsBlockHandsTheHostTheFile()
    {
        using var tree = new TempFolder();
        var file = tree.File("door.dwg");
        string? inserted = null;
        // Active is static and shared, so the test swaps in a host whose insert action records
        // DragingFile, and the finally block restores a fresh instance.
        BlockBrowser.Active = new BlockBrowser { InsertBlockAction = () => inserted = BlockBrowser.Active.DragingFile };
        try
        {
            var block = NewLibrary(tree.Path).Blocks.Single();
            // IsInAutoCAD holds here even though IsAutoCADPlugin keeps its default.
            Assert.True(block.IsInAutoCAD);
            block.InsertAsBlockCommand.Execute(null);
        }
        finally
        {
            BlockBrowser.Active = new BlockBrowser();
        }
        Assert.Equal(file, inserted);
    }
}
