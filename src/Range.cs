/*
 * Holds a generic inclusive interval ordered through IComparable and answers validity, point
 * membership and containment between two ranges.
 */
namespace RalsaVan
{
    using System;

    public class Range<T> where T : IComparable<T>
    {
        public T Minimum { get; set; }
        public T Maximum { get; set; }

        public override string ToString()
        {
            return string.Format("[{0} - {1}]", Minimum, Maximum);
        }

        public bool IsValid()
        {
            return Minimum.CompareTo(Maximum) <= 0;
        }

        public bool ContainsValue(T value)
        {
            // Both ends count, so [1 - 5] contains 1 and 5.
            return (Minimum.CompareTo(value) <= 0) && (value.CompareTo(Maximum) <= 0);
        }

        /// <summary>
        /// Fails whenever either range is invalid; [2 - 4] is inside [1 - 5], but [5 - 3] is inside
        /// nothing.
        /// </summary>
        public bool IsInsideRange(Range<T> Range)
        {
            return this.IsValid() && Range.IsValid() && Range.ContainsValue(this.Minimum) && Range.ContainsValue(this.Maximum);
        }

        public bool ContainsRange(Range<T> Range)
        {
            return this.IsValid() && Range.IsValid() && this.ContainsValue(Range.Minimum) && this.ContainsValue(Range.Maximum);
        }

    }
    
}
