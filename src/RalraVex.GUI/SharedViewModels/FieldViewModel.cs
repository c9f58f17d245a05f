/*
 * Wraps a Field for binding, so renaming updates the model directly and notifies listeners.
 */
using RalraVex.Entities;
using CommunityToolkit.Mvvm.ComponentModel;

namespace RalraVex.GUI.SharedViewModels;

public class FieldViewModel(Field model) : ObservableObject
{
  public readonly Field Model = model;

  public string Name
  {
    get => Model.Name;
    set
    {
      // Writes through the callback and raises change notification only when the new name differs
      // from the current one.
      SetProperty(
        Model.Name,
        value,
        Model,
        (model, value)=> model.Name = value);
    }
  }
}
