/*
 * A bare name used for categories, subcategories and custom field tags.
 */
namespace RalraVex.Entities;

public class Field(string name)
{
    public string Name { get; set; } = name;
}
