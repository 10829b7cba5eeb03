using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// The scene's pool of objects made ahead of use: once the player is logged in, each entry's
	/// prefab is instantiated its count of times, inactive, under this object. Instance is null
	/// when the scene has none.
	/// </summary>
	public class PoolAssets : MonoBehaviour
	{
		[Serializable]
		public class PoolEntry
		{
			public GameObject Prefab;
			public int Count;
		}

		public static PoolAssets Instance { get; private set; }

		[SerializeField] private List<PoolEntry> m_Entries = new List<PoolEntry>();

		private bool m_Initialised;

		private void Awake()
		{
			Instance = this;
		}

		private void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
		}

		/// <summary>Makes the pooled objects; later calls do nothing.</summary>
		public void Initialise()
		{
			if (m_Initialised)
			{
				return;
			}
			m_Initialised = true;

			foreach (PoolEntry entry in m_Entries)
			{
				if (entry == null || entry.Prefab == null)
				{
					continue;
				}

				for (int i = 0; i < entry.Count; ++i)
				{
					GameObject instance = Instantiate(entry.Prefab, transform);
					instance.SetActive(false);
				}
			}
		}
	}
}
