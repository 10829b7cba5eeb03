using System.Collections.Generic;
using GARRAREX.Contests;

namespace GARRAREX.Fashion
{
	/// <summary>
	/// An outfit on its way into a contest: the contest, the items worn and the dressed avatar the
	/// photo is taken of.
	/// </summary>
	public class FashionSubmissionData
	{
		public Contest Contest;
		public List<string> Items;
		public EditableAvakin EditableAvakin;
	}
}
