using UnityEngine;

namespace GARRAREX.UI
{
	/// <summary>
	/// Where each panel's prefab is under Resources: two parallel lists, a panel's name and its
	/// path at the same index.
	/// </summary>
	public class PanelPathsSO : ScriptableObject
	{
		public string[] m_PanelNames = new string[0];
		public string[] m_PanelPaths = new string[0];
	}
}
