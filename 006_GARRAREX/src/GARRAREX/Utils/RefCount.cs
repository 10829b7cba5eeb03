namespace GARRAREX.Utils
{
	/// <summary>
	/// A value with a count of the holders that use it; the count starts at zero and never goes
	/// below it.
	/// </summary>
	public class RefCount<T>
	{
		private readonly T m_Value;
		private uint m_Count;

		public RefCount(T lValue)
		{
			m_Value = lValue;
		}

		public T GetValue()
		{
			return m_Value;
		}

		public uint GetRefCount()
		{
			return m_Count;
		}

		public void AddRef(uint lCount = 1)
		{
			m_Count += lCount;
		}

		public void ReleaseRef()
		{
			if (m_Count > 0)
			{
				m_Count--;
			}
		}
	}
}
