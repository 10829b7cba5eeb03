namespace Brivator
{
	/// <summary>The signed-in player is a Person too: his ids and names are Person's.</summary>
	public partial class User : Person
	{
	}
}
