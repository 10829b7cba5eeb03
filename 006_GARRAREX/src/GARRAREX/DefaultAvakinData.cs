using System.Collections.Generic;
using Brivator;

namespace GARRAREX
{
	/// <summary>
	/// The default avakins a new player picks from at sign-up, female and male apart.
	/// </summary>
	public partial class DefaultAvakinData
	{
		public List<DefaultAvakin> SignupFemaleAvakins { get; private set; } = new List<DefaultAvakin>();

		public List<DefaultAvakin> SignupMaleAvakins { get; private set; } = new List<DefaultAvakin>();

		/// <summary>
		/// Forgets the sign-up avakins, so that the next sign-up makes new ones.
		/// </summary>
		public void ClearSignupAvakins()
		{
			SignupFemaleAvakins.Clear();
			SignupMaleAvakins.Clear();
		}
	}
}
