using System;
using System.Collections.Generic;
using GARRAREX.Utils.Extensions;
using UnityEngine;

/// <summary>
/// An event of the events feed: its title, text and banner, when it runs, the level it needs and
/// where it leads (a deep link in the game or an outside page).
/// </summary>
public class EventData : BaseFeedData
{
	public enum State
	{
		Upcoming,
		InProgress,
		Ended,
		Active = InProgress,
	}

	public string Title { get; }
	public string Description { get; }
	public Color BannerColour { get; } = Color.black;
	public string BannerUrl { get; }
	/// <summary>UTC, as the server's time.</summary>
	public DateTime StartDate { get; }
	public DateTime EndDate { get; }
	public int MinLevel { get; }
	public string DeepLink { get; }
	public string ExternalURL { get; }

	public bool HasDeepLink => !string.IsNullOrEmpty(DeepLink);
	public bool HasExternalLink => !string.IsNullOrEmpty(ExternalURL);

	/// <summary>Reads an event entry: id, title, description, banner_colour (hex), banner_url, start and end (unix seconds), min_level, deep_link, external_url.</summary>
	public EventData(Dictionary<string, object> data)
	{
		data.GetValidEntry("id", out string id, string.Empty);
		Id = id;
		data.GetValidEntry("title", out string title, string.Empty);
		Title = title;
		data.GetValidEntry("description", out string description, string.Empty);
		Description = description;
		if (data.GetValidEntry("banner_colour", out string colour) && !string.IsNullOrEmpty(colour))
		{
			BannerColour = colour.ParseColor();
		}
		data.GetValidEntry("banner_url", out string bannerUrl, string.Empty);
		BannerUrl = bannerUrl;
		data.GetValidEntry("start", out long start, 0L);
		data.GetValidEntry("end", out long end, 0L);
		StartDate = DateTimeOffset.FromUnixTimeSeconds(start).UtcDateTime;
		EndDate = DateTimeOffset.FromUnixTimeSeconds(end).UtcDateTime;
		data.GetValidEntry("min_level", out int minLevel, 0);
		MinLevel = minLevel;
		data.GetValidEntry("deep_link", out string deepLink, string.Empty);
		DeepLink = deepLink;
		data.GetValidEntry("external_url", out string externalUrl, string.Empty);
		ExternalURL = externalUrl;
	}

	public State GetState(DateTime now)
	{
		if (now < StartDate)
		{
			return State.Upcoming;
		}
		return now < EndDate ? State.InProgress : State.Ended;
	}
}
