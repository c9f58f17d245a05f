using System.Text.Json.Serialization;

namespace RalraVex.Entities;

public class FilesLibrary(string folderPath)
{
    public string FolderPath { get; set; } = folderPath;
    public List<Folder> Folders { get; set; } = new();
    public List<Field> Categories { get; set; } = new();
    public List<Field> SubCategories1 { get; set; } = new();
    public List<Field> SubCategories2 { get; set; } = new();
    public List<Field> CustomFields { get; set; } = new();
    public List<FileExtension> Extensions { get; set; } = new();
    public bool AllowAllExtensions { get; set; }

    /// <summary>
    /// Each folder's own blocks unless it is excluded, then its subfolders' in the same way,
    /// depth-first in list order: the walk of BlockLibraryViewModel.Blocks.
    /// </summary>
    [JsonIgnore]
    public List<Block> Blocks => CollectBlocks(Folders, true).ToList();

    public void ReloadFolders()
    {
        Folders = new() { ReadFolder(FolderPath) };
    }

    /// <summary>
    /// Returns the blocks for files under folderPath that no block of the library holds, and the
    /// library's blocks whose file is gone.
    /// </summary>
    public (List<Block> newBlocks, List<Block> missingBlocks) CompareWithFolder(string folderPath, IEnumerable<FileExtension> extensions)
    {
        // Blocks of excluded folders count as held.
        var held = CollectBlocks(Folders, false).ToList();
        var heldPaths = held.Select(b => b.FullPath).ToHashSet();
        var newBlocks = Directory.EnumerateFiles(folderPath, "*", SearchOption.AllDirectories)
            .Where(f => IsAllowed(f, extensions) && !heldPaths.Contains(f))
            .Order()
            .Select(NewBlock)
            .ToList();
        return (newBlocks, held.Where(b => !File.Exists(b.FullPath)).ToList());
    }

    private static IEnumerable<Block> CollectBlocks(IEnumerable<Folder> folders, bool skipExcluded) =>
        folders.SelectMany(f => (skipExcluded && f.IsExcluded ? [] : f.Blocks).Concat(CollectBlocks(f.SubFolders, skipExcluded)));

    private Folder ReadFolder(string path) => new()
    {
        FullPath = path,
        SubFolders = Directory.GetDirectories(path).Order().Select(ReadFolder).ToList(),
        Blocks = Directory.GetFiles(path).Order().Where(f => IsAllowed(f, Extensions)).Select(NewBlock).ToList(),
    };

    /// <summary>
    /// A file counts when all extensions are allowed, or when its extension, without the dot and
    /// with case ignored, is listed.
    /// </summary>
    private bool IsAllowed(string file, IEnumerable<FileExtension> extensions) =>
        AllowAllExtensions || extensions.Any(e => string.Equals(e.Value, Path.GetExtension(file).TrimStart('.'), StringComparison.OrdinalIgnoreCase));

    private Block NewBlock(string file) => new()
    {
        FullPath = file,
        RelativePath = Path.GetRelativePath(FolderPath, file),
        LastModifiedDate = File.GetLastWriteTime(file),
    };
}
