using RalraVex.Entities;
using RalraVex.Entities.Services;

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
        Assert.Equal(["a.DWG", "b.pdf"], library.Blocks.Select(b => b.RelativePath));

        library.AllowAllExtensions = true;
        library.ReloadFolders();
        Assert.Equal(3, library.Blocks.Count);
    }

    [Fact]
    public void BlocksSkipAnExcludedFolderButNotItsSubfolders()
    {
        using var tree = new TempFolder();
        tree.File("root.dwg");
        tree.File(Path.Combine("doors", "door.dwg"));
        tree.File(Path.Combine("doors", "inner", "knob.dwg"));
        tree.File(Path.Combine("windows", "window.dwg"));
        var library = new FilesLibrary(tree.Path) { AllowAllExtensions = true };
        library.ReloadFolders();

        library.Folders[0].SubFolders.Single(f => f.FullPath.EndsWith("doors")).IsExcluded = true;

        Assert.Equal(["root.dwg", Path.Combine("doors", "inner", "knob.dwg"), Path.Combine("windows", "window.dwg")],
            library.Blocks.Select(b => b.RelativePath));
    }

    [Fact]
    public void CompareWithFolderFindsAddedAndDeletedFiles()
    {
        using var tree = new TempFolder();
        tree.File("kept.dwg");
        var deleted = tree.File(Path.Combine("sub", "deleted.dwg"));
        var library = new FilesLibrary(tree.Path) { Extensions = { new FileExtension("dwg") } };
        library.ReloadFolders();
        File.Delete(deleted);
        var added = tree.File(Path.Combine("sub", "added.dwg"));
        tree.File("ignored.txt");

        var (newBlocks, missingBlocks) = library.CompareWithFolder(tree.Path, library.Extensions);

        Assert.Equal(added, Assert.Single(newBlocks).FullPath);
        Assert.Equal(deleted, Assert.Single(missingBlocks).FullPath);
    }

    [Fact]
    public void LibraryReadBackFromItsFileComparesEqual()
    {
        using var tree = new TempFolder();
        tree.File("a.dwg");
        var library = new FilesLibrary(tree.Path) { AllowAllExtensions = true, Categories = { new Field("Doors") } };
        library.ReloadFolders();
        library.Blocks[0].Label = "Front door";
        library.Blocks[0].CustomFields.Add(new CustomField(new Field("Width"), "900"));
        var file = Path.Combine(tree.Path, "library.json");

        SerializationService.Serialize(library, file);
        var read = SerializationService.Deserialize(file);

        Assert.True(PropertyComparer.ArePropertiesEqualUsingJson(library, read));
        Assert.Equal("900", read.Blocks[0].CustomFields[0].Value);
    }
}
