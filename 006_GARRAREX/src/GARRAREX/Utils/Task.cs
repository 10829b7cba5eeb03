/*
 * Counts completions and invokes the callback on the Increment call that brings the total to
 * count, such as the third call for a count of 3. A count of 0 invokes the callback at once in the
 * constructor and stores nothing.
 */
using System;
using System.Threading.Tasks;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Utils
{
	public class Task
	{
		private Action m_Callback = null;
		private int m_Current = 0;
		private int m_Count = 0;

		public Task(int count, Action callback)
		{
			if(count == 0)
			{
				callback.AttemptInvoke();
				return;
			}

			m_Callback = callback;
			m_Count = count;
		}

		public void Increment()
		{
			m_Current = m_Current + 1;

			if(m_Current == m_Count)
			{
				m_Callback.AttemptInvoke();
			}
		}
	}
}
