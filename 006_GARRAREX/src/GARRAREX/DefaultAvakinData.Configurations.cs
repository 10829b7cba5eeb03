using System;
using System.Collections.Generic;
using Brivator;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using GARRAREX.Utils.Extensions;

namespace GARRAREX
{
	/// <summary>
	/// Where the sign-up avakins come from: the "DefaultAvakins" configuration entry, a list
	/// ("avakins") of {"id", "config": the avakin's config}; the config's character tells female
	/// from male.
	/// </summary>
	public partial class DefaultAvakinData
	{
		private const string k_ConfigurationKey = "DefaultAvakins";

		private Dictionary<string, object>[] m_Configurations;

		/// <summary>
		/// Reads the configuration entry; the avakins are made from it by
		/// LoadNewConfigurationsAsync.
		/// </summary>
		public void LoadConfiguration()
		{
			if (!Services.Configuration.GetValue(k_ConfigurationKey, out Dictionary<string, object> entry) || !entry.GetValidEntry("avakins", out m_Configurations))
			{
				m_Configurations = null;
				LogService.LogWarning("DefaultAvakinData: no DefaultAvakins configuration");
			}
		}

		/// <summary>
		/// Makes the sign-up avakins afresh from the configuration (ordered by id when sort is set).
		/// Complete when both a female and a male avakin were made; otherwise the text says what was
		/// missing.
		/// </summary>
		public UniTask<(bool isComplete, string progress)> LoadNewConfigurationsAsync(bool sort)
		{
			if (m_Configurations == null)
			{
				LoadConfiguration();
			}

			ClearSignupAvakins();

			if (m_Configurations == null)
			{
				return UniTask.FromResult((false, "no DefaultAvakins configuration"));
			}

			foreach (Dictionary<string, object> entry in m_Configurations)
			{
				if (entry == null || !entry.GetValidEntry("id", out string id) || !entry.GetValidEntry("config", out Dictionary<string, object> json))
				{
					continue;
				}

				AvakinConfig config = new AvakinConfig(new AvakinConfigJson(json));
				DefaultAvakin avakin = new DefaultAvakin(id, new ConfigHolder(new RootConfig(config), new OutfitConfig(config)));
				(config.IsFemale ? SignupFemaleAvakins : SignupMaleAvakins).Add(avakin);
			}

			if (sort)
			{
				SignupFemaleAvakins.Sort((a, b) => string.CompareOrdinal(a.Id, b.Id));
				SignupMaleAvakins.Sort((a, b) => string.CompareOrdinal(a.Id, b.Id));
			}

			if (SignupFemaleAvakins.Count == 0 || SignupMaleAvakins.Count == 0)
			{
				return UniTask.FromResult((false, ZString.Format("{0} female and {1} male default avakins", SignupFemaleAvakins.Count, SignupMaleAvakins.Count)));
			}

			return UniTask.FromResult((true, string.Empty));
		}
	}
}
