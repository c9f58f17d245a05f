using RalraVex.Entities;
using CommunityToolkit.Mvvm.ComponentModel;

namespace RalraVex.GUI.SharedViewModels;

public class CustomFieldViewModel(CustomField model, FieldViewModel tag) : ObservableObject()
{
  public readonly CustomField Model = model;

  public FieldViewModel Tag { get; set; } = tag;

  /// <summary>
  /// The tag's name. A new name gives the field a new tag of that name.
  /// </summary>
  public string Name
  {
    get => Tag?.Name;
    set
    {
      Tag = new FieldViewModel(new Field(value));
      OnPropertyChanged();
    }
  }

  public string Value
  {
    get => Model.Value;
    // Stores into Model and raises PropertyChanged only when the new value differs.
    set => SetProperty(
      Model.Value,
      value,
      Model,
      (model, a) => model.Value = a);
  }
}
