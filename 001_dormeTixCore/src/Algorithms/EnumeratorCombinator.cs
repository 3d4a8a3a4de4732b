using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace dormeTix.Core.Algorithms
{
    /// <summary>
    /// Combinator for enumerable sets of the same type.
    /// This class returns an array of items of a given type which
    /// contains one element from each enumerable in the same order as the
    /// sequences were specified in the constructor.
    /// </summary>
    /// <typeparam name="T">the item type</typeparam>
    public class EnumeratorCombinator<T> : IEnumerable<T[]>
    {

        /// <summary>
        /// A collection of enumerables
        /// </summary>
        public IEnumerable<T>[]? Enumerables { get; set; }
        /// <summary>
        /// A function for determining whether or not two values of type T are equal.
        /// </summary>
        public Func<T, T, bool>? EqualityComparison { get; set; }

        #region ctor
        /// <summary>
        /// Constructs an EnumeratorCombinator object without any enumerables.
        /// </summary>
        public EnumeratorCombinator()
        {
        }

        /// <summary>
        /// Constructs a handler containing a list of sequences.
        /// </summary>
        /// <param name="enumerables">A collection of enumerables.</param>
        /// <param name="equalityComparison">A function for determining whether or not two values of type T are equal. If this
        /// is null, the values of a combination are not checked for uniqueness.</param>
        public EnumeratorCombinator(IEnumerable<T>[] enumerables, Func<T, T, bool>? equalityComparison = null)
        {
            Enumerables = enumerables;
            EqualityComparison = equalityComparison;
        }
        #endregion

        #region IEnumerable<T> Members

        /// <summary>
        /// Gets an enumerator which enumerates the combinations of enumerables
        /// </summary>
        /// <returns></returns>
        /// <remarks>
        /// this function does not have side effects
        /// </remarks>
        public IEnumerator<T[]> GetEnumerator()
        {
            // Each call builds its own Enumerator, so several enumerations can run side by side.
            return new Enumerator(Enumerables!, EqualityComparison);
        }
        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        private class Enumerator : IEnumerator<T[]>
        {
            #region Vars

            IEnumerable<T>[] enumerables;
            IEnumerator<T>[]? enumerators;
            T[]? currentVals;

            Func<T, T, bool>? equalityComparison;

            bool empty;
            bool firstTime;
            #endregion

            #region IEnumerable<T[]> Members

            public T[] Current { get; [param: AllowNull]private set; }

            #endregion

            #region IEnumerator Members

            object? IEnumerator.Current
            {
                get { return Current; }
            }

            public Enumerator(IEnumerable<T>[] enumerables,
                Func<T, T, bool>? equalityComparison)
            {
                this.enumerables = enumerables;
                enumerators = null;
                currentVals = null;
                this.equalityComparison = equalityComparison;
                firstTime = true;
            }

            #endregion

            #region IDisposable Members

            public void Dispose()
            {
                if (enumerators != null)
                    for (var i = 0; i < enumerators.Length; i++)
                        enumerators[i].Dispose();

                enumerators = null;
                Current = null;
            }
            /// <summary>
            /// This checks only the positions after level, because the higher positions are already
            /// fixed when level is set.
            /// </summary>
            bool IsUnique(int level)
            {
                T val = currentVals![level];

                for (var i = level + 1; i < currentVals.Length; i++)
                {
                    if (equalityComparison!(val, currentVals[i]))
                        return false;
                }

                return true;
            }

            void InitEnumerators()
            {
                empty = false;

                // A null or empty set of sequences yields no combinations.
                if (enumerables == null || enumerables.Length == 0)
                {
                    empty = true;
                    return;
                }

                currentVals = new T[enumerables.Length];
                enumerators = new IEnumerator<T>[enumerables.Length];

                for (var i = 0; i < enumerables.Length; i++)
                    enumerators[i] = enumerables[i].GetEnumerator();

                // This primes every position except 0 with its first value. With a comparer, a
                // position skips values that repeat a higher position. Position 0 is left for the
                // first MoveNext to advance.
                var levels = enumerables.Length - 1;

                while (levels > 0)
                {
                    // A position that runs out starts again and carries the next higher one. When
                    // the last position runs out, there are no combinations at all.
                    if (!enumerators[levels].MoveNext())
                    {
                        if (levels == enumerables.Length - 1)
                            { empty = true; return; }
                        enumerators[levels].Dispose();
                        enumerators[levels] = enumerables[levels].GetEnumerator();
                        levels++;
                        continue;
                    }

                    currentVals[levels] = enumerators[levels].Current;

                    if (equalityComparison != null && !IsUnique(levels))
                        continue;

                    levels--;
                }
            }

            #endregion

            #region IEnumerator Members

            public bool MoveNext()
            {
                if (firstTime) { firstTime = false; InitEnumerators(); }

                if (empty)
                    return false;

                // This is an odometer in which position 0 changes fastest. For the sequences {a,b}
                // and {x,y} the results are [a,x], [b,x], [a,y], [b,y].
                var enumLength = enumerators!.Length;
                var i = 0;

                while (i < enumLength)
                {
                    var advanced = false;

                    while (enumerators[i].MoveNext())
                    {
                        currentVals![i] = enumerators[i].Current;

                        if (equalityComparison == null || IsUnique(i))
                        {
                            advanced = true;
                            break;
                        }
                    }

                    // When a position runs out, the next higher position is carried.
                    if (!advanced)
                    {
                        i++;
                        continue;
                    }

                    // Every lower position is restarted from the beginning, higher ones first, so
                    // each uniqueness check sees the final values above it. A position with no
                    // value unique against those above carries the next higher position.
                    var restarted = true;
                    while (restarted && --i >= 0)
                    {
                        enumerators[i].Dispose();
                        enumerators[i] = enumerables[i].GetEnumerator();
                        do
                        {
                            if (!enumerators[i].MoveNext())
                            {
                                restarted = false;
                                break;
                            }
                            currentVals![i] = enumerators[i].Current;
                        }
                        while (equalityComparison != null && !IsUnique(i));
                    }

                    if (!restarted)
                    {
                        i++;
                        continue;
                    }

                    // A new array is built for each result, so callers can keep it after the next
                    // MoveNext.
                    Current = new T[enumLength];

                    for (var j = 0; j < enumLength; j++)
                        Current[j] = currentVals![j];

                    return true;
                }

                // The last position has run out, so the enumeration is finished.
                empty = true;
                return false;
            }

            public void Reset()
            {
                // Reset disposes the enumerators and re-runs the setup on the next MoveNext.
                Dispose();
                firstTime = true;
                return;
            }

            #endregion
        }
    }
}
