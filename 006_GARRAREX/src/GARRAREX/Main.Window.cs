using UnityEngine;
using UnityEngine.Events;

namespace GARRAREX
{
	/// <summary>
	/// Main's watch on the game window: WindowSizeChangedEventHandler is raised with the new width
	/// and height on the frame the window's size is seen to change.
	/// </summary>
	public partial class Main
	{
		public static readonly UnityEvent<int, int> WindowSizeChangedEventHandler = new UnityEvent<int, int>();

		private int m_WindowWidth;
		private int m_WindowHeight;

		private void CheckWindowSize()
		{
			int width = Screen.width;
			int height = Screen.height;
			if (width == m_WindowWidth && height == m_WindowHeight)
			{
				return;
			}

			m_WindowWidth = width;
			m_WindowHeight = height;
			WindowSizeChangedEventHandler.Invoke(width, height);
		}
	}
}
