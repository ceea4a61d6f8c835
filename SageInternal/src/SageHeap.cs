/*
 * Keeps the items in a list laid out as a binary tree, with the children of index i at 2i+1 and
 * 2i+2 and no child smaller than its parent, so index 0 holds the smallest item.
 */
using System.Collections.Generic;

namespace SageInternal
{
	/// <summary>
	/// Binary min-heap: Pop and Peek give the smallest item by the comparer.
	/// </summary>
	public class SageHeap<T>
	{
		private List<T> m_oItems;
		private IComparer<T> m_oComparer;

		public SageHeap(int capacity, IComparer<T> comparer)
		{
			m_oItems = new List<T>(capacity);
			m_oComparer = comparer;
		}

		public int Count
		{
			get { return m_oItems.Count; }
		}

		public void Add(T item)
		{
			m_oItems.Add(item);
			int i = m_oItems.Count - 1;
			while (i > 0)
			{
				// Sift up: the new item swaps with its parent while it compares smaller, and an
				// equal parent stops it. For example, 3 added as the child of 5 at index 0 moves
				// to the root.
				int parent = (i - 1) / 2;
				if (m_oComparer.Compare(m_oItems[i], m_oItems[parent]) >= 0)
					break;
				Swap(i, parent);
				i = parent;
			}
		}

		public T Peek()
		{
			return m_oItems[0];
		}

		public T Pop()
		{
			// The last item takes the root and sinks toward its smaller child. With one item the
			// list ends up empty and the loop stops at once. Peek and Pop on an empty heap throw
			// from the list index.
			T top = m_oItems[0];
			int last = m_oItems.Count - 1;
			m_oItems[0] = m_oItems[last];
			m_oItems.RemoveAt(last);
			int i = 0;
			while (true)
			{
				int smallest = i;
				int left = 2 * i + 1;
				int right = left + 1;
				if (left < m_oItems.Count && m_oComparer.Compare(m_oItems[left], m_oItems[smallest]) < 0)
					smallest = left;
				if (right < m_oItems.Count && m_oComparer.Compare(m_oItems[right], m_oItems[smallest]) < 0)
					smallest = right;
				if (smallest == i)
					break;
				Swap(i, smallest);
				i = smallest;
			}
			return top;
		}

		private void Swap(int a, int b)
		{
			T item = m_oItems[a];
			m_oItems[a] = m_oItems[b];
			m_oItems[b] = item;
		}
	}
}
