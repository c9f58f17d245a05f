/*
 * Maintains the name lists of a block library: categories, two sub-category levels and custom
 * fields. The view model works directly on the lists held by the shared BlockLibraryViewModel, so
 * every add or delete changes that library at once, with no separate save step. Each text box has
 * its own pending-text property, and its add command is enabled only while that text is non-blank.
 * Adding rejects exact duplicates with a message box, then clears the text. The owning window is
 * kept only so the Ok command can close it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using RalraVex.Entities;
using RalraVex.GUI.Shared.Extensions;
using RalraVex.GUI.SharedViewModels;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Field = RalraVex.Entities.Field;

namespace RalraVex.GUI.Options;

public partial class FieldsViewModel : ObservableObject
{
    private readonly Window _parentWindow;
    [ObservableProperty] private BlockLibraryViewModel _library;
    /// <summary>
    /// NotifyCanExecuteChangedFor makes each edit to the text re-query the matching add command, so
    /// its button turns on or off as the user types.
    /// </summary>
    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(AddCategoryCommand))] private string _newCategory;
    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(AddSubCategory1Command))] private string _newSubCategory1;
    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(AddSubCategory2Command))] private string _newSubCategory2;
    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(AddCustomFieldCommand))] private string _newCustomField;
    [ObservableProperty] private List<string> _viewStyles = new()
    {
        "Icons With Text", "List View",
    };
    [ObservableProperty] private string _selectedView;

    public FieldsViewModel(BlockLibraryViewModel library, Window parentWindow)
    {
        _library = library;
        _parentWindow = parentWindow;
        // Defaults the view selector to the first style, "Icons With Text".
        SelectedView = ViewStyles.FirstOrDefault();
        // The ordinal sort orders by character code, so uppercase names come first: "Zeta" sorts
        // before "alpha". The sort runs once here, so items added later are appended at the end
        // rather than placed in order.
        Library?.Categories.Sort((a, b) => string.Compare(a.Name, b.Name, StringComparison.Ordinal));
        Library?.SubCategories1.Sort((a, b) => string.Compare(a.Name, b.Name, StringComparison.Ordinal));
        Library?.SubCategories2.Sort((a, b) => string.Compare(a.Name, b.Name, StringComparison.Ordinal));
        Library?.CustomFields.Sort((a, b) => string.Compare(a.Name, b.Name, StringComparison.Ordinal));
    }

    /// <summary>
    /// A value of only spaces, such as "   ", counts as empty and keeps the add command disabled.
    /// </summary>
    private bool HasCategoryValue => !string.IsNullOrWhiteSpace(NewCategory);
    private bool HasSubCategory1Value => !string.IsNullOrWhiteSpace(NewSubCategory1);
    private bool HasSubCategory2Value => !string.IsNullOrWhiteSpace(NewSubCategory2);
    private bool HasCustomField => !string.IsNullOrWhiteSpace(NewCustomField);
    
    [RelayCommand(CanExecute = nameof(HasCategoryValue))]
    private void AddCategory()
    {
        // The duplicate test is exact and case-sensitive, with no trimming, so "Tag", "tag" and
        // "Tag " can all be added as separate entries. The commands dereference Library without a
        // null check, so they require a library to have been passed in.
        if (Library!.Categories.Any(f => f.Name == NewCategory))
        {
            MessageBox.Show($"This category '{NewCategory}' already exists!", "Duplicate Category");
            return;
        }
        Library.Categories.Add(new FieldViewModel(new Field(NewCategory)));
        // Clearing the text also raises the CanExecute notification, which disables the add
        // command until new text is typed.
        NewCategory = string.Empty;
    }

    [RelayCommand(CanExecute = nameof(HasSubCategory1Value))]
    private void AddSubCategory1()
    {
        if (Library!.SubCategories1.Any(f => f.Name == NewSubCategory1))
        {
            MessageBox.Show($"This sub-category 1 '{NewSubCategory1}' already exists!", "Duplicate Sub Category 1");
            return;
        }
        Library.SubCategories1.Add(new FieldViewModel(new Field(NewSubCategory1)));
        NewSubCategory1 = string.Empty;
    }

    [RelayCommand(CanExecute = nameof(HasSubCategory2Value))]
    private void AddSubCategory2()
    {
        if (Library!.SubCategories2.Any(f => f.Name == NewSubCategory2))
        {
            MessageBox.Show($"This sub-category 2 '{NewSubCategory2}' already exists!", "Duplicate Sub Category 2");
            return;
        }
        Library.SubCategories2.Add(new FieldViewModel(new Field(NewSubCategory2)));
        NewSubCategory2 = string.Empty;
    }

    [RelayCommand(CanExecute = nameof(HasCustomField))]
    private void AddCustomField()
    {
        if (Library!.CustomFields.Any(f => f.Name == NewCustomField))
        {
            MessageBox.Show($"This field '{NewCustomField}' already exists!", "Duplicate Field");
            return;
        }
        Library.CustomFields.Add(new FieldViewModel(new Field(NewCustomField)));
        NewCustomField = string.Empty;
    }

    [RelayCommand]
    private void DeleteCategory(FieldViewModel category)
    {
        // The delete commands receive the item to remove as their command parameter, typically the
        // row the button belongs to.
        Library!.Categories.Remove(category);
    }

    [RelayCommand]
    private void DeleteSubCategory1(FieldViewModel subCategory1)
    {
        Library!.SubCategories1.Remove(subCategory1);
    }

    [RelayCommand]
    private void DeleteSubCategory2(FieldViewModel subCategory2)
    {
        Library!.SubCategories2.Remove(subCategory2);
    }

    [RelayCommand]
    private void DeleteCustomField(FieldViewModel customField)
    {
        Library!.CustomFields.Remove(customField);
    }

    [RelayCommand]
    private void Ok()
    {
        // Closing does no extra work because every change has already been written to the library
        // lists, and there is no undo.
        _parentWindow.Close();
    }
}
