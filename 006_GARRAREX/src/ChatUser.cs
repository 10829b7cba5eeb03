/// <summary>
/// A user of the room chat as the chat screens show them: id, name (and its processed form for
/// right-to-left and emoji text), and how many private lines from them wait unread.
/// </summary>
public class ChatUser
{
	public string userID;
	public string userName;
	public string processedUserName;
	public int privateMessage;

	public ChatUser(string lUserID, string lUserName, string lProcessedUserName = null)
	{
		userID = lUserID;
		userName = lUserName;
		processedUserName = lProcessedUserName;
	}
}
