/*
 * Wraps a FilesLibrary in a view model that mirrors its field lists, file extensions and folder
 * tree as observable collections, and copies adds and removes made in the view back into the
 * model's lists. Every collection or property change handler sets HasUnsavedChanges. A JSON clone
 * of the model is taken at construction and after each save, and IsSaved needs both a clear flag
 * and a model equal to that clone. Serialize first copies category names and custom fields from
 * block view models onto the model's blocks by position, then writes the model. ReloadFolders and
 * Rescan rebuild or compare the folder tree against the disk folder.
 */
using RalraVex.Entities;
using RalraVex.Entities.Services;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using MvvmHelpers;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;

namespace RalraVex.GUI.SharedViewModels
{
    public partial class BlockLibraryViewModel : ObservableRecipient
    {
        /// <summary>
        /// Shared with the handlers below, which add and remove entries in its lists whenever the
        /// matching view collection changes.
        /// </summary>
        public readonly FilesLibrary Model;

        /// <summary>
        /// Set to true by every change handler and cleared only at the end of Serialize.
        /// </summary>
        [ObservableProperty]
        private bool _hasUnsavedChanges;

        /// <summary>
        /// Assigned only by Serialize after a successful write; FileName is notified with it.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(FileName))]
        private string _savingPath;

        /// <summary>
        /// This list and the three below are passed to every FolderViewModel and BlockViewModel
        /// built here, so all of them share the same field instances.
        /// </summary>
        [ObservableProperty]
        private ObservableRangeCollection<FieldViewModel> _categories;

        [ObservableProperty]
        private ObservableRangeCollection<FieldViewModel> _subCategories1;

        [ObservableProperty]
        private ObservableRangeCollection<FieldViewModel> _subCategories2;

        [ObservableProperty]
        private ObservableRangeCollection<FieldViewModel> _customFields;

        public string FolderPath { get; }
        /// <summary>
        /// For example, "C:\lib\blocks.json" gives "blocks.json". It is null while SavingPath is
        /// null.
        /// </summary>
        public string FileName => Path.GetFileName(SavingPath);

        private ObservableRangeCollection<FolderViewModel> _folders;
        public ObservableRangeCollection<FolderViewModel> Folders
        {
            get => _folders;
            private set => SetProperty(ref _folders, value);
        }

        public bool AllowAllExtensions
        {
            get => Model.AllowAllExtensions;
            // This SetProperty overload writes through the callback and raises PropertyChanged
            // only when the value differs. It does not set HasUnsavedChanges, so only the snapshot
            // comparison in IsSaved reflects this change.
            set => SetProperty(Model.AllowAllExtensions, value, Model, (model, a) => model.AllowAllExtensions = a);
        }

        private ObservableRangeCollection<FileExtensionViewModel> _extensions;
        public ObservableRangeCollection<FileExtensionViewModel> Extensions
        {
            get => _extensions;
            private set => SetProperty(ref _extensions, value);
        }

        /// <summary>
        /// Holds three fixed prefixes plus one "Name;" entry per custom field, kept in step by
        /// CollectionChangedHandler.
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<string> _searchSuggestions;

        /// <summary>
        /// Builds a new list on every read, in depth-first order: a folder's own blocks come before
        /// its subfolders' blocks. Serialize depends on this order to pair view models with model
        /// blocks.
        /// </summary>
        public List<BlockViewModel> Blocks
        {
            get
            {
                List<BlockViewModel> allBlocks = new List<BlockViewModel>();
                CollectBlocksRecursive(Folders, allBlocks);
                return allBlocks;
            }
        }

        /// <summary>
        /// The JSON copy of the model as last saved, which IsSaved compares against.
        /// </summary>
        private FilesLibrary _lastSavedLibrary;

        private void CollectBlocksRecursive(ObservableCollection<FolderViewModel> folders, List<BlockViewModel> allBlocks)
        {
            foreach (FolderViewModel folder in folders)
            {
                allBlocks.AddRange(folder.Blocks);
                CollectBlocksRecursive(folder.SubFolders, allBlocks);
            }
        }


        public BlockLibraryViewModel(FilesLibrary model)
        {
            Model = model;
            // Taken before any edits, so a freshly loaded library counts as matching its saved
            // state.
            _lastSavedLibrary = ObjectCopier.CloneJson(Model);

            FolderPath = Model.FolderPath;

            _categories = new ObservableRangeCollection<FieldViewModel>(Model.Categories.Select(f => new FieldViewModel(f)));
            _subCategories1 = new ObservableRangeCollection<FieldViewModel>(Model.SubCategories1.Select(f => new FieldViewModel(f)));
            _subCategories2 = new ObservableRangeCollection<FieldViewModel>(Model.SubCategories2.Select(f => new FieldViewModel(f)));
            _customFields = new ObservableRangeCollection<FieldViewModel>(Model.CustomFields.Select(f => new FieldViewModel(f)));

            _extensions = new ObservableRangeCollection<FileExtensionViewModel>(Model.Extensions.Select(f => new FileExtensionViewModel(f)));

            // A custom field named "Author" adds the entry "Author;".
            _searchSuggestions = new() { "Category;", "SubCategory1;", "SubCategory2;" };
            foreach (FieldViewModel field in _customFields)
                _searchSuggestions.Add(field.Name + ";");


            // Each lambda captures its own model list, so every view collection writes only into
            // the model list it was built from. Only custom fields also update SearchSuggestions.
            _categories.CollectionChanged += (_, e) => CollectionChangedHandler(e, Model.Categories);
            _subCategories1.CollectionChanged += (_, e) => CollectionChangedHandler(e, Model.SubCategories1);
            _subCategories2.CollectionChanged += (_, e) => CollectionChangedHandler(e, Model.SubCategories2);
            _customFields.CollectionChanged += (_, e) => CollectionChangedHandler(e, Model.CustomFields, true);
            _extensions.CollectionChanged += Extensions_CollectionChanged;

            // This covers the extensions that exist now. Extensions added later are subscribed in
            // Extensions_CollectionChanged.
            foreach (FileExtensionViewModel f in Extensions)
                f.PropertyChanged += (_, _) => HasUnsavedChanges = true;

            // Built after the field collections, because every FolderViewModel receives them.
            _folders = new ObservableRangeCollection<FolderViewModel>(Model.Folders.Select(f => new FolderViewModel(f, _categories, _subCategories1, _subCategories2, _customFields)));
            RegisterFoldersEvents();
        }

        /// <summary>
        /// Subscribes to the Folders collection, to each top-level folder's Blocks collection, and
        /// to every block from GetAllBlocks together with its custom fields. It runs after Folders
        /// is created or replaced.
        /// </summary>
        private void RegisterFoldersEvents()
        {
            Folders.CollectionChanged += Folders_CollectionChanged;
            foreach (FolderViewModel f in Folders)
                f.Blocks.CollectionChanged += Blocks_CollectionChanged;
            foreach (BlockViewModel block in Folders.SelectMany(f => f.GetAllBlocks()))
            {
                block.PropertyChanged += (_, _) => HasUnsavedChanges = true;
                block.CustomFields.CollectionChanged += CustomFields_CollectionChanged;
                foreach (CustomFieldViewModel field in block.CustomFields)
                    field.PropertyChanged += (_, _) => HasUnsavedChanges = true;
            }
        }

        /// <summary>
        /// Only Add and Remove are copied into targetCollection. Any other action, such as Reset or
        /// Move, leaves the model untouched but still marks the library as changed.
        /// </summary>
        private void CollectionChangedHandler(NotifyCollectionChangedEventArgs e, ICollection<Field> targetCollection, bool updateSuggestions = false)
        {
            if (e.NewItems != null && e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (FieldViewModel field in e.NewItems)
                {
                    targetCollection.Add(field.Model);
                    if (updateSuggestions)
                        SearchSuggestions.Add(field.Name + ";");
                }
            }
            else if (e.OldItems != null && e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (FieldViewModel field in e.OldItems)
                {
                    targetCollection.Remove(field.Model);
                    if (updateSuggestions)
                        SearchSuggestions.Remove(field.Name + ";");
                }
            }
            HasUnsavedChanges = true;
        }

        /// <summary>
        /// Added extensions get a property subscription and go into Model.Extensions. Removed ones
        /// leave Model.Extensions only.
        /// </summary>
        private void Extensions_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null && e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (FileExtensionViewModel extension in e.NewItems)
                {
                    extension.PropertyChanged += (_, _) => HasUnsavedChanges = true;
                    Model.Extensions.Add(extension.Model);
                }
            }
            else if (e.OldItems != null && e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (FileExtensionViewModel extension in e.OldItems)
                {
                    Model.Extensions.Remove(extension.Model);
                }
            }
            HasUnsavedChanges = true;
        }

        /// <summary>
        /// New block custom fields get a property subscription. A removal only sets the flag.
        /// </summary>
        private void CustomFields_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null && e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (CustomFieldViewModel field in e.NewItems)
                {
                    field.PropertyChanged += (_, _) => HasUnsavedChanges = true;
                }
            }
            HasUnsavedChanges = true;
        }

        /// <summary>
        /// New blocks get a property subscription. Their custom fields are not hooked here.
        /// </summary>
        private void Blocks_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null && e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (BlockViewModel block in e.NewItems)
                {
                    block.PropertyChanged += (_, _) => HasUnsavedChanges = true;
                }
            }
            HasUnsavedChanges = true;
        }

        /// <summary>
        /// New folders only get a PropertyChanged subscription. Their Blocks collections are not
        /// hooked here.
        /// </summary>
        private void Folders_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null && e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (FolderViewModel folder in e.NewItems)
                {
                    folder.PropertyChanged += (_, _) => HasUnsavedChanges = true;
                }
            }
            HasUnsavedChanges = true;
        }

        /// <summary>
        /// Generates DeleteExtensionCommand. The removal reaches Model.Extensions through
        /// Extensions_CollectionChanged.
        /// </summary>
        [RelayCommand]
        private void DeleteExtension(FileExtensionViewModel selectedExtensionViewModel)
        {
            Extensions.Remove(selectedExtensionViewModel);
        }

        /// <summary>
        /// The model reloads first, so the new FolderViewModels wrap the fresh folders. The private
        /// setter raises PropertyChanged for Folders before the events are registered again.
        /// </summary>
        public void ReloadFolders()
        {
            Model.ReloadFolders();
            Folders = new(Model.Folders.Select(f => new FolderViewModel(f, Categories, SubCategories1, SubCategories2, CustomFields)));

            RegisterFoldersEvents();
        }

        /// <summary>
        /// Each Add goes through Extensions_CollectionChanged, so the model gets the extension and
        /// the unsaved flag is set.
        /// </summary>
        public void AddDefaultValues()
        {
            Extensions.Add(new(new FileExtension("dwg")));
            Extensions.Add(new(new FileExtension("dwt")));
            Extensions.Add(new(new FileExtension("pdf")));
            AllowAllExtensions = true;
        }

        /// <summary>
        /// Searches by the block's directory, for example "lib\doors\d1.dwg" becomes "lib\doors".
        /// It returns the first match found under a top-level folder, or null if none match.
        /// </summary>
        public FolderViewModel FindBlockFolder(string blockPath)
        {
            foreach (FolderViewModel folder in Folders)
            {
                FolderViewModel? parentFolder = folder.FindParentFolder(Path.GetDirectoryName(blockPath));
                if (parentFolder is not null)
                {
                    return parentFolder;
                }
            }

            return null;
        }

        /// <summary>
        /// The first list wraps the blocks newly found on disk in new view models. The second lists
        /// existing view models whose FullPath matches a block that CompareWithFolder reports as
        /// missing. Neither list is added to Folders here.
        /// </summary>
        public (List<BlockViewModel>, List<BlockViewModel>) Rescan()
        {
            var (newBlocks, missingBlocks) = Model.CompareWithFolder(FolderPath, Extensions.Select(e => e.Model));

            List<BlockViewModel> modifiedBlocks = new();
            foreach (BlockViewModel block in Folders.SelectMany(f => f.GetAllBlocks()))
            {
                // Compares paths exactly, checking each existing block against the whole missing
                // list.
                if (missingBlocks.Any(b => b.FullPath == block.FullPath))
                {
                    modifiedBlocks.Add(block);
                }
            }

            return (newBlocks.Select(b => new BlockViewModel(b, Categories, SubCategories1, SubCategories2, CustomFields)).ToList(), modifiedBlocks);
        }

        /// <summary>
        /// Pairs model blocks with view-model blocks by index and stops at the shorter list. With 5
        /// model blocks and 4 view models, the fifth model block is left unchanged.
        /// </summary>
        internal void Serialize(string savingPath)
        {
            // finalize list of blocks
            List<Block> modelBlocks = Model.Blocks;
            List<BlockViewModel> viewModelBlocks = Blocks;
            for (int i = 0; i < modelBlocks.Count; i++)
            {
                if (i >= viewModelBlocks.Count)
                    break;
                BlockViewModel vm = viewModelBlocks[i];
                Block model = modelBlocks[i];

                // A name is copied only if the model block already has that category object. A
                // null category stays null.
                if (model.Category != null) model.Category.Name = vm.Category;
                if (model.SubCategory1 != null) model.SubCategory1.Name = vm.SubCategory1;
                if (model.SubCategory2 != null) model.SubCategory2.Name = vm.SubCategory2;

                for (int f = 0; f < model.CustomFields.Count; f++)
                {
                    if (f >= vm.CustomFields.Count)
                        break;

                    // Replaces the model's field with the view model's own field object, again
                    // paired by index and cut off at the shorter list.
                    model.CustomFields[f] = vm.CustomFields[f].Model;
                    // Because of the replacement above, this checks the Tag of the view model's
                    // field and sets it to the model behind that field's Tag view model.
                    if (model.CustomFields[f]?.Tag != null) model.CustomFields[f].Tag = vm.CustomFields[f]?.Tag?.Model;
                }
            }
            // The snapshot is cloned after the write, so it matches what was saved. The flag is
            // cleared last.
            SerializationService.Serialize(Model, savingPath);
            _lastSavedLibrary = ObjectCopier.CloneJson(Model);
            SavingPath = savingPath;

            HasUnsavedChanges = false;
        }

        /// <summary>
        /// Both checks are needed. The flag catches edits reported by events, and the JSON
        /// comparison catches model changes that raise no flag, such as AllowAllExtensions.
        /// </summary>
        public bool IsSaved()
        {
            return !HasUnsavedChanges && PropertyComparer.ArePropertiesEqualUsingJson(_lastSavedLibrary, Model);
        }
    }
}
