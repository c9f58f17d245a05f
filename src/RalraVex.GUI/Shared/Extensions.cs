using MvvmHelpers;

namespace RalraVex.GUI.Shared.Extensions;

public static class CollectionExtensions
{
    /// <summary>
    /// Sorts the collection in place and returns it. A collection already in order raises no
    /// change.
    /// </summary>
    public static ObservableRangeCollection<T> Sort<T>(this ObservableRangeCollection<T> collection, Comparison<T> comparison)
    {
        var sorted = collection.ToList();
        sorted.Sort(comparison);
        if (!sorted.SequenceEqual(collection)) collection.ReplaceRange(sorted);
        return collection;
    }
}
