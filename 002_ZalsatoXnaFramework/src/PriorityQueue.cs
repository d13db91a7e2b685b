/*
 * Keeps values in a binary min-heap stored in a list and ordered by key with the given comparer,
 * so Dequeue and Peek yield the value with the smallest key. A dictionary maps each value to its
 * current list slot, and Swap keeps it in step, so Update can find a value and move it after its
 * key changes. Each value may be queued only once.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Zalsato.Xna.Framework {
    public sealed class PriorityQueue<TKey, TValue> {
        private List<KeyValuePair<TKey, TValue>> items =
            new List<KeyValuePair<TKey, TValue>>();

        private Dictionary<TValue, int> indices =
            new Dictionary<TValue, int>();

        /// <summary>
        /// Wraps the key comparer so heap entries are compared by key alone.
        /// </summary>
        private IComparer<KeyValuePair<TKey, TValue>> comparer;

        public PriorityQueue()
            : this(Comparer<TKey>.Default) {
        }

        public PriorityQueue(IComparer<TKey> comparer) {
            this.comparer = new Comparer(comparer);
        }

        public int Count {
            get { return items.Count; }
        }

        public void Clear() {
            items.Clear();
            indices.Clear();
        }

        public void Enqueue(TKey key, TValue value) {
            int index = items.Count;

            items.Add(new KeyValuePair<TKey, TValue>(key, value));
            // A value already in the queue makes Dictionary.Add throw, so queued values must be
            // distinct.
            indices.Add(value, index);

            while (index != 0) {
                // Sift up: the parent of slot i is (i - 1) / 2, so slots 3 and 4 both have parent
                // 1; an equal key stops the climb and stays below its parent.
                int parentIndex = (index - 1) >> 1;
                if (comparer.Compare(items[index], items[parentIndex]) < 0) {
                    Swap(index, parentIndex);
                    index = parentIndex;
                }
                else {
                    break;
                }
            }
        }

        public TValue Dequeue() {
            // On an empty queue this index throws before anything is changed.
            KeyValuePair<TKey, TValue> value = items[0];

            // The last item moves into the root slot and then sinks, swapping with its smaller
            // child until neither child is smaller.
            Swap(0, items.Count - 1);
            items.RemoveAt(items.Count - 1);

            indices.Remove(value.Value);

            int i = 0;
            while (true) {
                int j = i;
                // Children of slot i are 2i + 1 and 2i + 2; checking left and then right against
                // the current smallest picks the smaller child.
                int left = (i << 1) + 1;
                int right = (i << 1) + 2;

                if (left < items.Count &&
                    comparer.Compare(items[i], items[left]) > 0) {
                    i = left;
                }
                if (right < items.Count &&
                    comparer.Compare(items[i], items[right]) > 0) {
                    i = right;
                }
                if (i == j) {
                    break;
                }

                Swap(i, j);
            }

            return value.Value;
        }

        public TValue Peek() {
            return items[0].Value;
        }

        public void Update(TKey key, TValue value) {
            // Throws if value is not in the queue, because the dictionary lookup fails.
            Update(key, indices[value]);
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private void Update(TKey key, int index) {
            int i = index;

            items[index] = new KeyValuePair<TKey, TValue>(key, items[index].Value);

            while (i != 0) {
                int parentIndex = (i - 1) >> 1;
                if (comparer.Compare(items[i], items[parentIndex]) < 0) {
                    Swap(i, parentIndex);
                    i = parentIndex;
                }
                else {
                    break;
                }
            }

            // i only moves toward the root, so i >= index means the item did not rise and may need
            // to sink; for example, raising the root key from 1 to 9 skips the climb and sinks it.
            if (i >= index) {
                while (true) {
                    int j = i;
                    int left = (i << 1) + 1;
                    int right = (i << 1) + 2;

                    if (left < items.Count &&
                        comparer.Compare(items[i], items[left]) > 0) {
                        i = left;
                    }
                    if (right < items.Count &&
                        comparer.Compare(items[i], items[right]) > 0) {
                        i = right;
                    }
                    if (i == j) {
                        break;
                    }

                    Swap(i, j);
                }
            }
        }

        /// <summary>
        /// Swaps two slots and their dictionary entries together; swapping a slot with itself
        /// leaves both unchanged.
        /// </summary>
        private void Swap(int index0, int index1) {
            int indexOfIndex0 = indices[items[index0].Value];
            var valueOfIndex0 = items[index0];

            indices[items[index0].Value] = indices[items[index1].Value];
            items[index0] = items[index1];

            indices[items[index1].Value] = indexOfIndex0;
            items[index1] = valueOfIndex0;
        }

        internal class Comparer : IComparer<KeyValuePair<TKey, TValue>> {
            private IComparer<TKey> _comparer;

            internal Comparer(IComparer<TKey> comparer) {
                _comparer = comparer;
            }

            int IComparer<KeyValuePair<TKey, TValue>>.Compare(
                KeyValuePair<TKey, TValue> x, KeyValuePair<TKey, TValue> y) {
                return _comparer.Compare(x.Key, y.Key);
            }
        }
    }
}
