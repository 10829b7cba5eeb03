using System;
using System.Collections.Generic;
using GARRAREX.Async;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;

namespace GARRAREX
{
	/// <summary>
	/// Looks up players' names by user id: from the names already met (CachedNameStore), else from
	/// the player's profile on the server, which is then kept. Each look-up is a Future that the
	/// callback is handed when it settles.
	/// </summary>
	[ServiceImplementation]
	public class UsernameService
	{
		/// <summary>A looked-up name, in the shape of the username answers (WebServices.UsernameData).</summary>
		public class UsernameData : WebServices.UsernameData
		{
		}

		public Future<UsernameData> LookUp(string userId, Action<Future<UsernameData>> callback = null)
		{
			Future<UsernameData> future = Future<UsernameData>.Create(callback);
			if (string.IsNullOrEmpty(userId))
			{
				future.Reject(new ArgumentException("no user id"));
				return future;
			}
			if (Services.Ref.CachedNameStore.Exists && Services.CachedNameStore.TryGet(userId, out string nickname, out string processed))
			{
				future.Resolve(new UsernameData { Username = nickname, ProcessedName = processed });
				return future;
			}
			WebServices.ProfileGet(userId).OnFinished += request =>
			{
				if (request.IsSuccess && request.ResponseData != null && request.ResponseData.GetValidEntry("username", out string username))
				{
					request.ResponseData.GetValidEntry("processed_name", out string processedName, username);
					if (Services.Ref.CachedNameStore.Exists)
					{
						Services.CachedNameStore.Store(userId, username, processedName);
					}
					future.Resolve(new UsernameData { Username = username, ProcessedName = processedName });
				}
				else
				{
					future.Reject(new Exception($"no name for user {userId} ({request.StatusCode})"));
				}
			};
			return future;
		}
	}
}
