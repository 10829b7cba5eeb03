namespace Homebrew
{
	/// <summary>
	/// An object a pool hands out and takes back: Recycle returns it to its pool.
	/// </summary>
	public interface IPoolMember
	{
		void Recycle();
	}
}
