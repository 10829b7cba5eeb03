/*
 * Adds a journey-tag header to each request while it is being prepared, unless the request already
 * carries one, and otherwise behaves like the base request, to which every constructor forwards
 * its arguments. If the metrics source is not ready, no header is added, and a warning naming the
 * URI is logged only in staging or local environments.
 */
using System;
using BestHTTP;
using Cysharp.Text;
using GARRAREX.WebService;
using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// Custom implementation of <see cref="BestHTTP.HTTPRequest" />.
	/// Used to include Life's JourneyTag header in every request.
	/// </summary>
	public class LKWDHTTPRequest : BestHTTP.HTTPRequest
	{
		public LKWDHTTPRequest(Uri uri) : base(uri)
		{
		}

		public LKWDHTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : base(uri, callback)
		{
		}

		public LKWDHTTPRequest(Uri uri, bool isKeepAlive, OnRequestFinishedDelegate callback) : base(uri, isKeepAlive, callback)
		{
		}

		public LKWDHTTPRequest(Uri uri, bool isKeepAlive, bool disableCache, OnRequestFinishedDelegate callback) : base(uri, isKeepAlive, disableCache, callback)
		{
		}

		public LKWDHTTPRequest(Uri uri, HTTPMethods methodType) : base(uri, methodType)
		{
		}

		public LKWDHTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback) : base(uri, methodType, callback)
		{
		}

		public LKWDHTTPRequest(Uri uri, HTTPMethods methodType, bool isKeepAlive, OnRequestFinishedDelegate callback) : base(uri, methodType, isKeepAlive, callback)
		{
		}

		public LKWDHTTPRequest(Uri uri, HTTPMethods methodType, bool isKeepAlive, bool disableCache, OnRequestFinishedDelegate callback) : base(uri, methodType, isKeepAlive, disableCache, callback)
		{
		}

		public override void Prepare()
		{
			// This check keeps any header a caller set beforehand, and stops a second copy being
			// added if Prepare runs again on the same request.
			if (!this.HasHeader("X-Norravik-Journey-Seq"))
			{
				if (PerfMetrics.IsReady)
				{
					// The header name and value both come from the tag's Deconstruct, so the name
					// added is whatever the metrics source returns, while the check above looks
					// for one fixed name.
					PerfMetrics.GetJourneyTag().Deconstruct(out var key, out var value);
					AddHeader(key, value);
				}
				else
				{
					if (WebServices.Environment.EnvironmentType == eEnvironmentType.Staging ||
						WebServices.Environment.EnvironmentType == eEnvironmentType.Local)
					{
						LogService.LogWarning("Not ready to send " + Uri.ToString());
					}
				}
			}
		}
	}
}
