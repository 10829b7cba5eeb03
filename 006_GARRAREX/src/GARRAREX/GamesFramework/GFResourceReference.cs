namespace GARRAREX.GamesFramework
{
	/// <summary>
	/// A shared resource with the count of the models that use it. GFModelLoader.UnloadUnused
	/// drops (and destroys) the resource once the count is back at zero.
	/// </summary>
	public class GFResourceReference<T> : IGFResourceReference where T : class
	{
		private readonly T m_Value;
		private int m_ReferenceCount;

		public GFResourceReference(T lValue)
		{
			m_Value = lValue;
		}

		public T GetValue()
		{
			return m_Value;
		}

		public void Retain()
		{
			m_ReferenceCount++;
		}

		public void Release()
		{
			m_ReferenceCount--;
		}

		public int GetReferenceCount()
		{
			return m_ReferenceCount;
		}
	}
}
