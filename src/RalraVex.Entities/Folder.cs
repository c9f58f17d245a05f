/*
 * A folder tree node; excluding it hides only its own blocks.
 */
namespace RalraVex.Entities;

public class Folder
{
    public string FullPath { get; set; }
    public bool IsExcluded { get; set; }
    public List<Folder> SubFolders { get; set; } = new();
    public List<Block> Blocks { get; set; } = new();
}
