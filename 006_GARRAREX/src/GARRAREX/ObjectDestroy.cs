using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// Destroys the objects made at runtime for its game object (a texture, a material) when the
	/// game object is destroyed, as nothing else owns them.
	/// </summary>
	public class ObjectDestroy : MonoBehaviour
	{
		private readonly List<Object> m_Objects = new List<Object>();

		public void Add(Object obj)
		{
			if (obj != null && !m_Objects.Contains(obj))
			{
				m_Objects.Add(obj);
			}
		}

		private void OnDestroy()
		{
			foreach (Object obj in m_Objects)
			{
				if (obj != null)
				{
					Destroy(obj);
				}
			}
			m_Objects.Clear();
		}
	}
}
