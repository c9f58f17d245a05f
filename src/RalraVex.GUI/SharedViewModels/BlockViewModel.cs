/*
 * Presents one Block to the UI and writes edits back into it. The constructor matches the block's
 * category names against lists of available fields passed in by the caller, and wraps each of the
 * model's custom fields. After that, the category setters and the custom-field handlers write
 * through to the model. They also add any new name to those shared lists, so every view model
 * given the same list instances sees it. Commands open the file or its folder, or hand the path to
 * the block browser's insert action.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using RalraVex.BL.DwgUtilities;
using RalraVex.Entities;
using RalraVex.Entities.Services;
using RalraVex.GUI.Shared;
using RalraVex.GUI.Shared.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MvvmHelpers;
using Syncfusion.Windows.Shared;

namespace RalraVex.GUI.SharedViewModels
{
    public partial class BlockViewModel : CommunityToolkit.Mvvm.ComponentModel.ObservableObject
    {
        /// <summary>
        /// The wrapped block; property setters and the custom-field handlers change this object
        /// directly.
        /// </summary>
        public readonly Block Model;

        public BlockViewModel(Block block,
                              ObservableRangeCollection<FieldViewModel> categories,
                              ObservableRangeCollection<FieldViewModel> subCategories1,
                              ObservableRangeCollection<FieldViewModel> subCategories2,
                              ObservableRangeCollection<FieldViewModel> customFields)
        {
            Model = block;
            AvailableCategories = categories;
            AvailableSubCategories1 = subCategories1;
            AvailableSubCategories2 = subCategories2;
            // Available custom fields are ordered by ordinal name comparison, so uppercase names
            // sort before lowercase ones.
            AvailableCustomFields = customFields.Sort((a, b) => string.Compare(a.Name, b.Name, StringComparison.Ordinal));

            // Selections are matched by exact name; an empty name, or a name with no entry in the
            // list, leaves the selection null.
            if (!string.IsNullOrEmpty(block.Category?.Name))
                _categoryVal = AvailableCategories.FirstOrDefault(f => f.Name == block.Category.Name);
            if (!string.IsNullOrEmpty(block.SubCategory1?.Name))
                _subCategory1Val = AvailableSubCategories1.FirstOrDefault(f => f.Name == block.SubCategory1.Name);
            if (!string.IsNullOrEmpty(block.SubCategory2?.Name))
                _subCategory2Val = AvailableSubCategories2.FirstOrDefault(f => f.Name == block.SubCategory2.Name);

            FullPath = Model.FullPath;
            RelativePath = Model.RelativePath;
            LastModifiedDate = Model.LastModifiedDate;
            Name = Path.GetFileNameWithoutExtension(Model.FullPath);

            // Custom fields are ordered by tag name, with null tag names first; each one is paired
            // with the available entry of the same name, or with null.
            CustomFields = new ObservableRangeCollection<CustomFieldViewModel>(Model.CustomFields
                .OrderBy(c => c.Tag?.Name)
                .Select(f => new CustomFieldViewModel(f,
                    customFields.FirstOrDefault(f1 => f1.Name == f.Tag?.Name)
                )));

            // Handlers are attached only after the initial items are built, so loading them does
            // not add the model's own fields back into Model.CustomFields.
            foreach (var item in CustomFields)
            {
                item.PropertyChanged += Item_PropertyChanged;
            }

            CustomFields.CollectionChanged += CustomFields_CollectionChanged;

        }

        public ObservableRangeCollection<FieldViewModel> AvailableCategories { get; }
        public ObservableRangeCollection<FieldViewModel> AvailableSubCategories1 { get; }
        public ObservableRangeCollection<FieldViewModel> AvailableSubCategories2 { get; }
        public ObservableRangeCollection<FieldViewModel> AvailableCustomFields { get; }

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(AddCustomFieldCommand))]
        private string _newCustomField;

        /// <summary>
        /// Enables AddCustomFieldCommand; the attribute on NewCustomField makes the command recheck
        /// this each time the text changes.
        /// </summary>
        private bool HasCustomField => !string.IsNullOrWhiteSpace(NewCustomField);

        [ObservableProperty]
        private bool _isInAutoCAD = BlockBrowser.Active.InsertBlockAction != null;

        [ObservableProperty]
        private TileViewItemState _state = TileViewItemState.Normal;

        public string FullPath { get; set; }

        public string Name { get; }
        public string Label
        {
            get => Model.Label;
            // SetProperty raises PropertyChanged only when the new label differs, and writes the
            // label through the callback into the model.
            set => SetProperty(Model.Label, value,
                                Model, (model, a) => model.Label = a);
        }

        public string RelativePath { get; }

        public DateTime? LastModifiedDate { get; }

        private BitmapSource _thumbnail;
        /// <summary>
        /// Loaded from the file on first access and reused after that; a null result is not kept,
        /// so the next access reads the file again.
        /// </summary>
        public BitmapSource Thumbnail => _thumbnail ??= ThumbnailReader.GetBitmap(Model.FullPath);
        [ObservableProperty]
        private FieldViewModel _categoryVal;
        public string Category
        {
            get => CategoryVal?.Name;
            set
            {
                // Reuses the entry whose name matches or adds a new one to the shared list;
                // setting "Doors" when no entry has that name adds "Doors" to AvailableCategories.
                CategoryVal = AppendAvailableField(AvailableCategories, value);
                // Renames the model's category object in place, or gives the model one when it
                // has none.
                if (Model.Category != null) Model.Category.Name = value; else Model.Category = new Field(value);
                // Raises the notification for Category itself; the CategoryVal assignment has
                // already raised it for CategoryVal.
                OnPropertyChanged();
            }
        }
        [ObservableProperty]
        private FieldViewModel _subCategory1Val;
        public string SubCategory1
        {
            get => SubCategory1Val?.Name;
            set
            {
                SubCategory1Val = AppendAvailableField(AvailableSubCategories1, value);
                if (Model.SubCategory1 != null) Model.SubCategory1.Name = value; else Model.SubCategory1 = new Field(value);
                OnPropertyChanged();
            }
        }
        [ObservableProperty]
        private FieldViewModel _subCategory2Val;
        public string SubCategory2
        {
            get => SubCategory2Val?.Name;
            set
            {
                SubCategory2Val = AppendAvailableField(AvailableSubCategories2, value);
                if (Model.SubCategory2 != null) Model.SubCategory2.Name = value; else Model.SubCategory2 = new Field(value);
                OnPropertyChanged();
            }
        }

        [ObservableProperty]
        private ObservableRangeCollection<string> _categoriesName;
        public ObservableRangeCollection<CustomFieldViewModel> CustomFields { get; }

        [RelayCommand]
        private void DeleteCustomField(CustomFieldViewModel customField)
        {
            // Removal goes through CustomFields_CollectionChanged, which also takes the field out
            // of the model and detaches its handler.
            CustomFields.Remove(customField);
        }

        [RelayCommand]
        private void OpenContainingFolder()
        {
            // Checks the file rather than the folder, so a deleted file stops the folder from
            // opening too.
            if (!File.Exists(FullPath))
            {
                MessageBox.Show($"Can't open file '{FullPath}' because it doesn't exist or may be deleted.",
                    "File Not Exist", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // GetParent returns null for a root path, in which case nothing opens.
            var directory = Directory.GetParent(FullPath)?.FullName;
            if (directory != null) FileHelper.OpenWithDefaultProgram(directory);
        }

        [RelayCommand]
        private void OpenWithDefaultApp()
        {
            if (!File.Exists(FullPath))
            {
                MessageBox.Show($"Can't open file '{FullPath}' because it doesn't exist or may be deleted.",
                    "File Not Exist", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            FileHelper.OpenWithDefaultProgram(FullPath);
        }

        [RelayCommand]
        private void InsertAsBlock()
        {
            if (!File.Exists(FullPath))
            {
                MessageBox.Show($"Can't access file '{FullPath}' because it doesn't exist or may be deleted.",
                    "File Not Exist", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            if (BlockBrowser.Active.InsertBlockAction == null)
                return;

            // The path must be set before the action runs, because the action is given no
            // arguments.
            BlockBrowser.Active.DragingFile = FullPath;
            try
            {
                BlockBrowser.Active.InsertBlockAction.Invoke();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                MessageBox.Show($"Can't insert file '{FullPath}': {ex.Message}",
                    "Insert Failed", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        [RelayCommand(CanExecute = nameof(HasCustomField))]
        private void AddCustomField()
        {
            // Reuses an existing tag of that name or adds it to the available list; null only for
            // an empty name.
            var field = AppendAvailableCustomField(NewCustomField);
            if (field == null) return;
            // The new field starts with an empty value under a new Field that carries the typed
            // name.
            var newCustomField = new CustomField(new Field(NewCustomField), string.Empty);
            // Adding raises CollectionChanged, which puts the field into the model and subscribes
            // to its changes.
            CustomFields.Add(new CustomFieldViewModel(newCustomField, field));
            // Clearing the text also disables the command again through HasCustomField.
            NewCustomField = string.Empty;
        }

        private void CustomFields_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are copied to the model; other collection actions, such as Reset
            // or Replace, leave Model.CustomFields unchanged.
            if (e.NewItems != null && e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (CustomFieldViewModel item in e.NewItems)
                {
                    item.PropertyChanged += Item_PropertyChanged;
                    Model.CustomFields.Add(item.Model);
                }
            }
            else if (e.OldItems != null && e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                foreach (CustomFieldViewModel item in e.OldItems)
                {
                    Model.CustomFields.Remove(item.Model);
                    item.PropertyChanged -= Item_PropertyChanged;
                }
            }
        }

        private void Item_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A rename of a custom field puts its tag name into the available list, so other
            // blocks sharing that list can pick it.
            if (sender is CustomFieldViewModel customField && e.PropertyName == nameof(CustomFieldViewModel.Name))
            {
                AppendAvailableCustomField(customField.Tag.Name);
            }
        }

        private FieldViewModel AppendAvailableCustomField(string customFieldTag)
        {
            if (string.IsNullOrEmpty(customFieldTag)) return null;
            // Matching is exact and case-sensitive, so "Width" and "width" become separate
            // entries.
            var availableTag = AvailableCustomFields.FirstOrDefault(c => c.Name == customFieldTag);
            if (availableTag == null)
            {
                availableTag = new FieldViewModel(new Field(customFieldTag));
                // New entries go at the end of the list, after the entries sorted in the
                // constructor.
                AvailableCustomFields.Add(availableTag);
            }

            return availableTag;
        }

        private FieldViewModel AppendAvailableField(ICollection<FieldViewModel> fields, string fieldTag)
        {
            // An empty or null name adds nothing and returns null, which clears the selection in
            // the category setters.
            if (string.IsNullOrEmpty(fieldTag)) return null;
            var availableTag   = fields.FirstOrDefault(c => c.Name == fieldTag);
            if (availableTag != null) return availableTag;
            availableTag = new FieldViewModel(new Field(fieldTag));
            fields.Add(availableTag);
            return availableTag;
        }
    }
}
