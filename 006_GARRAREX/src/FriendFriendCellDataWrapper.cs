using Brivator;

/// <summary>
/// A row of the friends list: one person of the friends, requests or blocked list.
/// </summary>
public class FriendFriendCellDataWrapper : SelectablePersonScrollData
{
	private const float CellHeight = 128f;
	private const string CellId = "FriendPerson";

	public FriendFriendCellDataWrapper(string id, Friend person) : base(id, person, CellHeight, CellId)
	{
	}
}
