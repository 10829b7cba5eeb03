namespace MovementSystem
{
	/// <summary>
	/// A fixed-rate ticker: Tick adds the frame's time and says whether a whole period has passed
	/// since the last tick, keeping the remainder so the rate stays exact over many frames.
	/// </summary>
	public class MovementUtilsAccurateTick
	{
		private readonly float m_Period;
		private float m_Accumulated;

		public MovementUtilsAccurateTick(float period)
		{
			m_Period = period;
		}

		public bool Tick(float deltaTime)
		{
			m_Accumulated += deltaTime;
			if (m_Accumulated < m_Period)
			{
				return false;
			}
			m_Accumulated -= m_Period;
			return true;
		}
	}
}
