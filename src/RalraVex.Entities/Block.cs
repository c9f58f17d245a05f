namespace RalraVex.Entities;

public class Block
{
    public string FullPath { get; set; }
    /// <summary>
    /// The path relative to the library's folder.
    /// </summary>
    public string RelativePath { get; set; }
    public DateTime? LastModifiedDate { get; set; }
    public string Label { get; set; }
    // Each starts with an empty name.
    public Field Category { get; set; } = new(string.Empty);
    public Field SubCategory1 { get; set; } = new(string.Empty);
    public Field SubCategory2 { get; set; } = new(string.Empty);
    public List<CustomField> CustomFields { get; set; } = new();
}
