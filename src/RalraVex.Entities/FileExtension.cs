namespace RalraVex.Entities;

/// <summary>
/// A file extension without its dot, such as "dwg".
/// </summary>
public class FileExtension(string value)
{
    public string Value { get; set; } = value;
}
