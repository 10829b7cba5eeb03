// Stand-in for the EnhancedScroller asset (EnhancedUI) where the game's copy lacks it: written from the game's calls, it lays cells
// out from its delegate, shows those in view and recycles the rest by cell identifier.
using System.Collections.Generic;

namespace EnhancedUI
{
	/// <summary>
	/// A growable list that keeps its backing array when cleared, so the scroller can fill it every
	/// reload without allocating. data holds the items; Count is how many are in use.
	/// </summary>
	public class SmallList<T>
	{
		public T[] data;

		public int Count = 0;

		public T this[int i]
		{
			get { return data[i]; }
			set { data[i] = value; }
		}

		public void Add(T item)
		{
			if (data == null || Count == data.Length)
			{
				ResizeArray();
			}

			data[Count] = item;
			Count++;
		}

		public void AddStart(T item)
		{
			Insert(item, 0);
		}

		public void Insert(T item, int index)
		{
			if (data == null || Count == data.Length)
			{
				ResizeArray();
			}

			for (int i = Count; i > index; i--)
			{
				data[i] = data[i - 1];
			}

			data[index] = item;
			Count++;
		}

		public T RemoveStart()
		{
			return RemoveAt(0);
		}

		public T RemoveAt(int index)
		{
			if (data != null && Count != 0)
			{
				T val = data[index];

				for (int i = index; i < Count - 1; i++)
				{
					data[i] = data[i + 1];
				}

				Count--;
				data[Count] = default(T);
				return val;
			}

			return default(T);
		}

		public T Remove(T item)
		{
			if (data != null && Count != 0)
			{
				for (int i = 0; i < Count; i++)
				{
					if (EqualityComparer<T>.Default.Equals(data[i], item))
					{
						return RemoveAt(i);
					}
				}
			}

			return default(T);
		}

		public T RemoveEnd()
		{
			if (data != null && Count != 0)
			{
				Count--;
				T val = data[Count];
				data[Count] = default(T);
				return val;
			}

			return default(T);
		}

		public bool Contains(T item)
		{
			if (data == null)
			{
				return false;
			}

			for (int i = 0; i < Count; i++)
			{
				if (EqualityComparer<T>.Default.Equals(data[i], item))
				{
					return true;
				}
			}

			return false;
		}

		public T First()
		{
			return (data == null || Count == 0) ? default(T) : data[0];
		}

		public T Last()
		{
			return (data == null || Count == 0) ? default(T) : data[Count - 1];
		}

		public void Clear()
		{
			Count = 0;
		}

		private void ResizeArray()
		{
			T[] newData = data != null ? new T[System.Math.Max(data.Length << 1, 4)] : new T[4];

			if (data != null && Count > 0)
			{
				data.CopyTo(newData, 0);
			}

			data = newData;
		}
	}
}
