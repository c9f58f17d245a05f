/*
 * Wraps a FileExtension for binding and compares instances by their extension text, ignoring case.
 * Value reads and writes the model directly and raises a change notification only when the text
 * differs. One set of Equals and GetHashCode members serves as an IEqualityComparer and uses
 * ordinal ignore-case comparison. The instance Equals, the override and the operators use
 * invariant-culture ignore-case comparison. Both sets treat ".DWG" and ".dwg" as equal and give
 * them the same hash code.
 */
using System;
using System.Collections.Generic;
using RalraVex.Entities;
using MvvmHelpers;

namespace RalraVex.GUI.SharedViewModels
{
    public class FileExtensionViewModel : ObservableObject, IEqualityComparer<FileExtensionViewModel>, IEquatable<FileExtensionViewModel>
    {
        public readonly FileExtension Model;

        /// <summary>
        /// A parameterless constructor produces a view model wrapping an empty extension.
        /// </summary>
        public FileExtensionViewModel()
            : this(new FileExtension(string.Empty))
        {
        }

        public FileExtensionViewModel(FileExtension model)
        {
            Model   = model;
            Value   = Model.Value;
        }

        public string Value
        {
            get => Model.Value;
            set
            {
                if (value == Model.Value) return;
                Model.Value = value;
                OnPropertyChanged();
            }
        }

        public bool Equals ( FileExtensionViewModel x, FileExtensionViewModel y )
        {
            if (ReferenceEquals(x, y)) return true;
            if (ReferenceEquals(x, null)) return false;
            if (ReferenceEquals(y, null)) return false;
            // The exact runtime types must match, so a derived type never equals this one even
            // with the same text.
            if (x.GetType() != y.GetType()) return false;
            return x.Value.Equals( y.Value, StringComparison.OrdinalIgnoreCase);
        }

        public int GetHashCode ( FileExtensionViewModel obj )
        {
            // The hash uses the same ordinal ignore-case rule as the comparer's Equals, so equal
            // pairs share a hash.
            return StringComparer.OrdinalIgnoreCase.GetHashCode(obj.Value);
        }

        public bool Equals ( FileExtensionViewModel other )
        {
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;
            return Value.Equals( other.Value, StringComparison.InvariantCultureIgnoreCase );
        }

        public override bool Equals ( object obj )
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // An object of any other type, including a derived one, is unequal before the text is
            // compared.
            if (obj.GetType() != this.GetType()) return false;

            return Equals((FileExtensionViewModel)obj);
        }

        public override int GetHashCode ()
        {
            // Hashes with the same invariant-culture rule as the instance Equals, keeping equal
            // objects on the same hash.
            return StringComparer.InvariantCultureIgnoreCase.GetHashCode(Value);
        }

        public static bool operator == ( FileExtensionViewModel left, FileExtensionViewModel right )
        {
            // Goes through the Equals override, so case is ignored here too, and two null operands
            // are equal.
            return object.Equals(left, right);
        }

        public static bool operator != ( FileExtensionViewModel left, FileExtensionViewModel right )
        {
            return !object.Equals(left, right);
        }
    }
}
