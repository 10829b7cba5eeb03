/// <summary>
/// A row of the friends list. It shows the person as the other person pickers do (name, picture,
/// online status, favourite, multi-selection); the friends list's template cells are this type.
/// </summary>
public class FriendBaseCell : SelectablePersonCell
{
}
