/*
 * Maps a stored mail entry to LiteDB fields and turns it into a Message; it also escapes the
 * strings inside parsed JSON object trees. ToMessage parses JsonData and copies the read flag
 * inverted. SanitizeStringsInObject walks nested dictionaries and lists in place and passes each
 * string value through EscapeString.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Text;
using LiteDB;
using Brivator;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.Usermail;

public class UserMailRecord
{
	/// <summary>
	/// Persisted only as the int in TypeId, not as this enum.
	/// </summary>
	[BsonIgnore]
	public enum MailType
	{
		All = -1,
		Message = 0,
		Gift = 1,
		Invite = 2
	}

	/// <summary>
	/// autoId is false, so Id must be set by the caller before insertion.
	/// </summary>
	[BsonId(false)]
	[BsonField("_id")]
	public long Id { get; set; }

	[BsonField("mail_type")]
	public int TypeId { get; set; }

	[BsonField("user_id")]
	public long UserId { get; set; }

	[BsonField("read")]
	public bool IsRead { get; set; }

	[BsonField("auto")]
	public bool Auto { get; set; }

	[BsonField("data")]
	public string JsonData { get; set; }

	public UserMailRecord()
	{
	}

	public UserMailRecord(long id, int typeId, long userId, bool isRead, bool isAuto, string jsonData)
	{
		Id = id;
		TypeId = typeId;
		UserId = userId;
		IsRead = isRead;
		Auto = isAuto;
		JsonData = jsonData;
	}

	/// <summary>
	/// Returns null when JsonData does not parse into a dictionary; otherwise Unread is the inverse
	/// of IsRead.
	/// </summary>
	public static Message ToMessage(UserMailRecord mailRecord)
	{
		if (!mailRecord.JsonData.TryGetJsonData(out Dictionary<string, object> dataDict))
		{
			return null;
		}
		return new Message(dataDict)
		{
			Unread = !mailRecord.IsRead
		};
	}

	/// <summary>
	/// Null or empty input is returned unchanged; if escaping throws, the error is logged and an
	/// empty string replaces the input.
	/// </summary>
	public static string EscapeString(string input)
	{
		if (string.IsNullOrEmpty(input))
		{
			return input;
		}
		try
		{
			return LifeCompression.EscapeUTF16(input);
		}
		catch (Exception ex)
		{
			LogService.LogError(ZString.Format("Exception while escaping string: {0} - {1}", input, ex.Message), null, "C:\\Users\\DevUser\\Perforce\\LifeClient_2_23_0\\Assets\\Scripts\\Usermail\\UsermailLiteDB.cs");
		}
		return string.Empty;
	}

	/// <summary>
	/// Only string values are escaped, never keys; a non-container argument, including a bare
	/// string, is left as is because nothing holds it to write back.
	/// </summary>
	public static void SanitizeStringsInObject(object obj)
	{
		if (!(obj is Dictionary<string, object> dictionary))
		{
			if (!(obj is List<object> list))
			{
				return;
			}
			for (int i = 0; i < list.Count; i++)
			{
				if (!(list[i] is string input))
				{
					switch (list[i])
					{
					case Dictionary<string, object> childDict:
						SanitizeStringsInObject(childDict);
						break;
					case List<object> childList:
						SanitizeStringsInObject(childList);
						break;
					}
				}
				else
				{
					list[i] = EscapeString(input);
				}
			}
			return;
		}
		// The keys are copied first because assigning dictionary[item] while enumerating Keys
		// directly would invalidate the enumerator.
		foreach (string item in dictionary.Keys.ToList())
		{
			if (!(dictionary[item] is string text))
			{
				switch (dictionary[item])
				{
				case Dictionary<string, object> childDict:
					SanitizeStringsInObject(childDict);
					break;
				case List<object> childList:
					SanitizeStringsInObject(childList);
					break;
				}
			}
			else
			{
				dictionary[item] = EscapeString(text);
			}
		}
	}
}
