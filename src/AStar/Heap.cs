/*
 * A growable binary heap over items that carry their own slot index, so membership tests and
 * reordering after a change need no search. Items sit in one array where the children of slot i
 * are at 2i+1 and 2i+2. Add and RemoveFirst restore the order through SortUp and SortDown, and
 * Swap keeps every item's HeapIndex equal to its slot. A caller whose item changes rank must call
 * UpdateItem, and ResetHeap empties the heap for reuse.
 */
using System;

namespace Nodes
{
    public interface IHeapItem<T> : IComparable<T>
    {
        /// <summary>
        /// The heap sets this on Add and on every swap; Contains relies on it matching the item's
        /// slot.
        /// </summary>
        int HeapIndex { get; set; }
    }

    // Binary heap: the item whose CompareTo ranks highest (the node with the lowest fCost) is first.
    public class Heap<T> where T : IHeapItem<T>
    {
        private T[] items;
        private int currentItemCount;

        public Heap(int maxHeapSize)
        {
            // Math.Max keeps at least one slot, so the doubling in Add never turns a zero-length
            // array into another zero-length one.
            items = new T[Math.Max(maxHeapSize, 1)];
        }

        public int Count
        {
            get { return currentItemCount; }
        }

        public void Add(T item)
        {
            if (currentItemCount == items.Length)
            {
                // Doubling: a heap made for 4 items grows to 8 when a fifth is added.
                Array.Resize(ref items, items.Length * 2);
            }

            item.HeapIndex = currentItemCount;
            items[currentItemCount] = item;
            currentItemCount++;
            SortUp(item);
        }

        public T RemoveFirst()
        {
            if (currentItemCount == 0)
            {
                throw new InvalidOperationException("The heap is empty.");
            }

            T firstItem = items[0];
            currentItemCount--;
            if (currentItemCount > 0)
            {
                // The last item moves to the root and then sinks, and its old slot is cleared so
                // the array keeps no stale reference.
                items[0] = items[currentItemCount];
                items[0].HeapIndex = 0;
            }
            items[currentItemCount] = default(T);
            if (currentItemCount > 0)
            {
                SortDown(items[0]);
            }
            return firstItem;
        }

        public void UpdateItem(T item)
        {
            // Items not in the heap are ignored. Of the two sorts, only one moves the item,
            // depending on whether it now outranks its parent or ranks below a child.
            if (!Contains(item))
            {
                return;
            }

            SortUp(item);
            SortDown(item);
        }

        public bool Contains(T item)
        {
            if (item == null)
            {
                return false;
            }

            int index = item.HeapIndex;
            // A stale index, left from a removal or from another heap, fails either the range
            // check or the check that the slot holds this very item.
            return index >= 0 && index < currentItemCount && Equals(items[index], item);
        }

        public void ResetHeap(int maxHeapSize)
        {
            // Only used slots are cleared, and the array is replaced only for a larger size, so a
            // reused heap keeps its capacity.
            Array.Clear(items, 0, currentItemCount);
            currentItemCount = 0;
            if (maxHeapSize > items.Length)
            {
                items = new T[maxHeapSize];
            }
        }

        private void SortDown(T item)
        {
            while (true)
            {
                int childIndexLeft = item.HeapIndex * 2 + 1;
                int childIndexRight = item.HeapIndex * 2 + 2;
                if (childIndexLeft >= currentItemCount)
                {
                    return;
                }

                int swapIndex = childIndexLeft;
                // The item is compared against the higher-ranking child; with a single child, the
                // left one is used.
                if (childIndexRight < currentItemCount && items[childIndexLeft].CompareTo(items[childIndexRight]) < 0)
                {
                    swapIndex = childIndexRight;
                }

                if (item.CompareTo(items[swapIndex]) < 0)
                {
                    Swap(item, items[swapIndex]);
                }
                else
                {
                    return;
                }
            }
        }

        private void SortUp(T item)
        {
            while (item.HeapIndex > 0)
            {
                T parentItem = items[(item.HeapIndex - 1) / 2];
                // The item climbs only while it ranks strictly above its parent; a tie stops it.
                if (item.CompareTo(parentItem) > 0)
                {
                    Swap(item, parentItem);
                }
                else
                {
                    return;
                }
            }
        }

        private void Swap(T itemA, T itemB)
        {
            // The slots are exchanged using the old indices before the indices themselves are
            // swapped.
            items[itemA.HeapIndex] = itemB;
            items[itemB.HeapIndex] = itemA;
            int itemAIndex = itemA.HeapIndex;
            itemA.HeapIndex = itemB.HeapIndex;
            itemB.HeapIndex = itemAIndex;
        }
    }
}
