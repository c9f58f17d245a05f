/*
 * Wraps a Folder model as a tree of view models, building child folder and block view models
 * recursively and sharing the four field lists among them. Additions to SubFolders and block
 * additions or removals are copied into the model's lists, keeping UI collections and model in
 * step. Excluding a folder hides its blocks from Blocks without discarding them. Helper methods
 * flatten the tree, find a folder by path, and prune subfolders whose directories no longer exist
 * on disk.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using RalraVex.Entities;
using CommunityToolkit.Mvvm.ComponentModel;
using MvvmHelpers;

namespace RalraVex.GUI.SharedViewModels;

public class FolderViewModel : CommunityToolkit.Mvvm.ComponentModel.ObservableObject
{
    /// <summary>
    /// Holds every block regardless of IsExcluded; Blocks exposes it only while the folder is
    /// included.
    /// </summary>
    private readonly ObservableCollection<BlockViewModel> _allBlocks;
    public Folder Model { get; }

    public FolderViewModel(Folder model, 
        ObservableRangeCollection<FieldViewModel> categories,
        ObservableRangeCollection<FieldViewModel> subCategories1,
        ObservableRangeCollection<FieldViewModel> subCategories2,
        ObservableRangeCollection<FieldViewModel> customFields)
    {
        Model = model;
        FullPath = Model.FullPath;
        // Name is the last path segment, e.g. C:\Lib\Doors gives Doors.
        Name = Path.GetFileName(Model.FullPath);


        SubFolders = new ObservableRangeCollection<FolderViewModel>(
            Model.SubFolders.Select(f => new FolderViewModel(f, categories, subCategories1, subCategories2, customFields)));
        _allBlocks = new ObservableRangeCollection<BlockViewModel>(
            Model.Blocks.Select(b => new BlockViewModel(b, categories, subCategories1, subCategories2, customFields)));
        // Handlers are attached after the collections are filled, so the initial items are not
        // added to the model a second time.
        _allBlocks.CollectionChanged += Blocks_CollectionChanged;
        SubFolders.CollectionChanged += SubFolders_CollectionChanged;
    }

    private void SubFolders_CollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        // Only additions are copied to the model; RemoveNonExistingSubFolders removes from the
        // model itself.
        if(e.NewItems == null) return;

        foreach (FolderViewModel item in e.NewItems)
        {
            Model?.SubFolders.Add(item.Model);
        }
    }

    /// <summary>
    /// Builds a grouping node with no model: FullPath is null and no handlers are attached, so
    /// IsExcluded reads false and FindParentFolder returns null here.
    /// </summary>
    public FolderViewModel(string name, IEnumerable<BlockViewModel>? blocks)
    {
        Name = name;
        FullPath = null!;
        SubFolders = new ObservableCollection<FolderViewModel>();
        _allBlocks = blocks != null ? new ObservableCollection<BlockViewModel>(blocks) : new ObservableCollection<BlockViewModel>();
    }

    private void Blocks_CollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        if (e.NewItems != null && e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
        {
            foreach (BlockViewModel item in e.NewItems)
            {
                Model?.Blocks.Add(item.Model);
            }
        }
        else if (e.OldItems != null && e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
        {
            foreach (BlockViewModel item in e.OldItems)
            {
                Model?.Blocks.Remove(item.Model);
            }
        }
    }

    public bool IsExcluded
    {
        get => Model?.IsExcluded ?? false;
        set
        {
            // Without a model the value is ignored, and setting the current value raises nothing.
            if (Model == null || value == Model.IsExcluded) return;
            
            Model.IsExcluded = value;
            OnPropertyChanged(nameof(IsExcluded));
            // Blocks is computed from IsExcluded, so its change is raised too.
            OnPropertyChanged(nameof(Blocks));
        }
    }

    public string Name { get; }
    public string FullPath { get; }
    public ObservableCollection<FolderViewModel> SubFolders { get; }


    /// <summary>
    /// An excluded folder returns a new empty collection on each read, not linked to _allBlocks.
    /// </summary>
    public ObservableCollection<BlockViewModel> Blocks => IsExcluded ? new ObservableCollection<BlockViewModel>() : _allBlocks;

    public List<FolderViewModel> GetAllSubFolders()
    {
        // Direct children come first, then each child's subtree, e.g. A with children B (holding
        // C) and D gives B, D, C.
        var result = new List<FolderViewModel>(SubFolders);
        foreach (var subFolder in SubFolders)
        {
            result.AddRange(subFolder.GetAllSubFolders());
        }
        return result;
    }

    public List<BlockViewModel> GetAllBlocks()
    {
        // Uses Blocks, so an excluded folder contributes none of its own blocks, but its
        // subfolders are still walked.
        var result = new List<BlockViewModel>(Blocks);
        foreach (var subFolder in SubFolders)
        {
            result.AddRange(subFolder.GetAllBlocks());
        }
        return result;
    }

    public FolderViewModel? FindParentFolder(string folderPath)
    {
        // Check if this folder is the parent
        if (FullPath == null) return null;
        // Returns the folder whose own path equals folderPath case-insensitively, checking this
        // folder before its subtree in order.
        if (FullPath.Equals(folderPath, StringComparison.OrdinalIgnoreCase))
        {
            return this;
        }

        // Recursively search subfolders
        foreach (var subFolder in SubFolders)
        {
            var parent = subFolder.FindParentFolder(folderPath);
            if (parent != null)
            {
                return parent;
            }
        }

        return null; // Not found
    }

    public void RemoveNonExistingSubFolders()
    {
        // Walks backwards so RemoveAt does not shift indexes still to visit; the model is trimmed
        // at the same index, which relies on both lists keeping the same order.
        for (int i = SubFolders.Count - 1; i >= 0; i--)
        {
            var subFolder = SubFolders[i];
            // A missing folder is dropped with its whole subtree; only surviving folders are
            // checked recursively.
            if (!Directory.Exists(subFolder.FullPath))
            {
                // Folder does not exist, remove it from the collection
                SubFolders.RemoveAt(i);
                Model?.SubFolders.RemoveAt(i);
            }
            else
            {
                // Recursively check subfolders
                subFolder.RemoveNonExistingSubFolders();
            }
        }
    }
}
