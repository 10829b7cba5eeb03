using GARRAREX;

/// <summary>
/// A row of the mail list: one mail and the template cell that shows it.
/// </summary>
public class MessageCellBaseData : BaseCellData
{
	public Brivator.Message Message { get; }

	public MessageCellBaseData(string id, Brivator.Message message, float cellSize, string cellIdentifier)
		: base(id, cellSize, cellIdentifier)
	{
		Message = message;
	}
}
