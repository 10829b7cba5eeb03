using System;
using System.Collections.Generic;
using Brivator;

namespace GARRAREX.WebService
{
	public static partial class WebServices
	{
		/// <summary>
		/// What a profile request asks for: whose profile (DratavanId, or SouqaId), the parts
		/// (Widgets) to read from the answer, and who hears whether it came (Callback).
		/// </summary>
		public class ProfileGetConfig
		{
			public long DratavanId;
			public long SouqaId;
			public Person Person;
			public Action<bool> Callback;
			public List<Person.ProfileWidget> Widgets = new List<Person.ProfileWidget>();
		}

		/// <summary>
		/// Reads a person's profile (profile/1/profile/1/get, "widgets": the parts' names, "keys": the
		/// user entries a user entries widget asks for); each widget takes its part of the answer
		/// before the callback is told.
		/// </summary>
		public static IWebRequest GetProfile(ProfileGetConfig config)
		{
			long id = config.DratavanId != 0 ? config.DratavanId : config.SouqaId;
			var widgetNames = new List<string>();
			var keys = new List<string>();
			foreach (Person.ProfileWidget widget in config.Widgets)
			{
				if (widget != null)
				{
					widgetNames.Add(widget.WidgetName);
				}
				if (widget is UserEntries entries)
				{
					keys.AddRange(entries.Keys);
				}
			}
			var parameters = new Dictionary<string, object>
			{
				{ "ignore_cache", false },
				{ "widgets", widgetNames.ToArray() },
				{ "keys", keys.ToArray() },
			};
			if (id != 0)
			{
				parameters["user_id"] = id.ToString();
			}
			return Submit("profile/1/profile/1/get", parameters, request =>
			{
				bool success = request.IsSuccess && request.ResponseData != null;
				if (success)
				{
					foreach (Person.ProfileWidget widget in config.Widgets)
					{
						widget?.Load(request.ResponseData);
					}
				}
				config.Callback?.Invoke(success);
			});
		}
	}
}
