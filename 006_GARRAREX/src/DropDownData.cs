/// <summary>
/// The data of a drop-down cell: its id, its depth in the list, and the entries it opens.
/// </summary>
public class DropDownData<T>
{
	public string Id = string.Empty;
	public int Index;
	public T Data;
}
