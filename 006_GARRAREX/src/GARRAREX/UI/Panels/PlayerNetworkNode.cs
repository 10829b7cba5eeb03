using UnityEngine;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// One row of the friend options' list of players found on the local network. The panel
	/// hands each row and its index to m_CellSetup, whose owner fills it in.
	/// </summary>
	public class PlayerNetworkNode : MonoBehaviour
	{
	}
}
