using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A chat group made of the seats (room nodes) around one spot: whoever sits on them talks in the
/// group. LifeClient.CreateNodeChatGroup registers it with the room by its ID and seat list.
/// </summary>
public class ChatGroup
{
	public string ID { get; private set; }

	private readonly List<string> m_SeatIDs = new List<string>();

	public ChatGroup(string id, IEnumerable<string> seatIDs = null)
	{
		ID = id;
		if (seatIDs != null)
		{
			m_SeatIDs.AddRange(seatIDs);
		}
	}

	/// <summary>The seat IDs as the server's "nds" list.</summary>
	public ArrayList SeatIDList()
	{
		return new ArrayList(m_SeatIDs);
	}
}
