/*
 * A custom field on a block: its tag and the value given to it.
 */
namespace RalraVex.Entities;

public class CustomField(Field tag, string value)
{
    public Field Tag { get; set; } = tag;
    public string Value { get; set; } = value;
}
