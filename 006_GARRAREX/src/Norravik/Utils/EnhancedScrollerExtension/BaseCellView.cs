using EnhancedUI.EnhancedScroller;

namespace Norravik.Utils.EnhancedScrollerExtension
{
	/// <summary>
	/// A cell of an EnhancedScrollerDataProvider: Setup fills it from its item of the data model.
	/// </summary>
	public abstract class BaseCellView<T> : EnhancedScrollerCellView
	{
		public abstract void Setup(T cellData);
	}
}
