using System;

namespace GARRAREX.Fashion
{
	/// <summary>
	/// What a fashion state is pushed with: the action that leaves the fashion flow (Back) and
	/// the state's own data (a Contest, a FashionSubmissionData, …).
	/// </summary>
	public class FashionData
	{
		public Action Back { get; }
		public object Data { get; }

		public FashionData(Action back, object data)
		{
			Back = back;
			Data = data;
		}
	}
}
