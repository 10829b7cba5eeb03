/*
 * Resolves template ids to downloaded and extracted template variants. On construction it starts a
 * lookup request to the Golem web service. It keeps only keys beginning with TemplateKeyPrefix,
 * mapping the rest of each key to a variant archive URL and a set archive URL. FetchTemplate waits
 * for that lookup and refreshes it when an id is unknown. It then downloads the variant zip and,
 * when not cached, the set zip the variant is extracted against, caching both by URL. Several
 * fetches can interleave across awaits, so the caches are rechecked after each download. Refreshes
 * are delayed by a cooldown that grows with the attempt count, and ids still missing after the
 * limit are recorded as failed.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.Containers;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using Ugc.Core;

namespace Ugc
{
	public class UgcTemplateController : IUgcTemplateController
	{
		/// <summary>
		/// When true, unknown ids return null at once instead of refetching the lookup.
		/// </summary>
		public static bool TemplateRefreshDisabled;

		/// <summary>
		/// A caller that finds InProgress waits for Finished instead of sending a second request.
		/// RefreshTemplateUrls resets Finished to Uninitialised to force a new fetch.
		/// </summary>
		private InitState _initState = InitState.Uninitialised;
		private enum InitState
		{
			Uninitialised,
			InProgress,
			Finished
		}

		/// <summary>
		/// Only lookup keys starting with this prefix are kept. For example, "avacraft/hat" becomes
		/// template id "hat": the prefix length 8 plus an offset of 1 gives a slice starting at
		/// index 9.
		/// </summary>
		public static string TemplateKeyPrefix = "avacraft";

		private readonly Dictionary<string, TemplateUrls> _templateUrlMap = new();

		/// <summary>
		/// Starts at the current time with a count of 1, so the first computed delay is (1 - 1) *
		/// 500 = 0 ms.
		/// </summary>
		private DateTime _lastRefreshAttempt = DateTime.Now;
		/// <summary>
		/// The delay before the next lookup fetch is (count - 1) * 500 ms after the last attempt.
		/// For example, a count of 3 waits 1000 ms. It resets to 1 only when a refresh finds the
		/// requested id.
		/// </summary>
		private int _attemptRefreshCount = 1;
		/// <summary>
		/// Ids that used up their attempts. RefreshTemplateUrls returns null for them during the
		/// cooldown, and they are pruned once a later lookup contains them.
		/// </summary>
		private readonly HashSet<string> _failedRefreshTemplates = new();

		private const int AttemptRefreshLimit = 3;
		private const int AttemptRefreshCooldown = 500; // ms

		/// <summary>
		/// Both caches are keyed by archive URL rather than template id, and they are capped at 64
		/// variants and 32 sets.
		/// </summary>
		private readonly LRUCache<string, TemplateVariant> _templateVariants = new(64);
		private readonly LRUCache<string, TemplateSet> _templateSets = new(32);

		private class TemplateUrls
		{
			public readonly string Variant;
			public readonly string Set;

			public TemplateUrls(string variant, string set)
			{
				Variant = variant;
				Set = set;
			}
		}

		public UgcTemplateController()
		{
			// DO NOT await the Init(). This causes a race condition for which await from the 3 calls
			// to Init gets resolved first. Instead fire and forget and await the _initState flag.
			Init().Forget();
		}

		private async UniTask Init()
		{
			switch (_initState)
			{
				case InitState.Finished:
					return;

				case InitState.InProgress:
					await UniTask.WaitUntil(() => _initState == InitState.Finished);
					break;

				default:
					_initState = InitState.InProgress;

					// The fetch and parse run on the thread pool. The state becomes Finished only
					// after switching back to the main thread, and this also happens on failure,
					// so waiters in the InProgress branch always resume.
					await UniTask.SwitchToThreadPool();

					// Applies the attempt-based cooldown measured from the previous completed
					// request.
					DateTime nextRefreshAttempt =
						_lastRefreshAttempt.AddMilliseconds((_attemptRefreshCount - 1) * AttemptRefreshCooldown);
					if (DateTime.Now < nextRefreshAttempt)
					{
						await UniTask.WaitUntil(() => DateTime.Now >= nextRefreshAttempt);
					}

					var request = TemplatesRequest();

					await request.UniTask;

					// Recorded after the response arrives, so the cooldown is measured from
					// completion, not from submission.
					_lastRefreshAttempt = DateTime.Now;

					// On failure the existing URL map is left unchanged.
					if (request.ResponseStatus != eResponseStatus.success)
					{
						LogService.LogError(
							ZString.Format(
								"UGC Template Controller - Failed to fetch template lookup from Golem with status '{0}', code '{1}' url '{2}' and error: '{3}'",
								request.ResponseStatus, request.StatusCode, request.API, request.ExtractResponseErrors()));
						await UniTask.SwitchToMainThread();
						_initState = InitState.Finished;
						break;
					}

					Dictionary<string, object> templates = request.ResponseData;
					// Without a trailing '/' on the prefix, one more character is skipped as the
					// separator. If the prefix already ends in '/', nothing extra is skipped.
					var templateKeyPrefixOffset = 1;
					if (TemplateKeyPrefix.EndsWith("/"))
					{
						templateKeyPrefixOffset--;
					}

					// Entries that are not dictionaries or lack "variant" or "set" are skipped.
					// Existing map entries can be overwritten but are never removed.
					foreach ((string id, object urls) in templates)
					{
						if (!id.StartsWith(TemplateKeyPrefix))
						{
							continue;
						}

						var templateId = id[(TemplateKeyPrefix.Length + templateKeyPrefixOffset)..];
						if (urls is not Dictionary<string, object> urlMap
						    || !urlMap.TryGetValue("variant", out object variantUrl)
						    || !urlMap.TryGetValue("set", out object setUrl))
						{
							continue;
						}

						_templateUrlMap[templateId] = new TemplateUrls(Convert.ToString(variantUrl),
							Convert.ToString(setUrl));
					}

					await UniTask.SwitchToMainThread();

					_initState = InitState.Finished;
					break;
			}
		}

		/// <summary>
		/// Submits on the Ugc channel and returns without waiting; Init awaits request.UniTask
		/// itself.
		/// </summary>
		private static IWebRequest TemplatesRequest()
		{
			(string url, eWebRequestType type) = WebServices.CreateGolemRequestDetails("glm/1/ugc_templates/1");

			var request = new WebRequest(url, (Dictionary<string, object>)null, type);
			WebServices.SubmitRequest(request, WebServices.eRequestChannel.Ugc);

			return request;
		}

		public void Destroy()
		{
			_templateVariants.Clear();
		}

		/// <summary>
		/// Returns null when the id stays unknown or a download or extraction fails. Otherwise it
		/// returns the variant, from cache when possible.
		/// </summary>
		public async UniTask<TemplateVariant> FetchTemplate(string templateId)
		{
			LogService.Log(ZString.Format("UGC Template Controller fetching template '{0}'", templateId));
			if (_initState != InitState.Finished)
			{
				await Init();
			}

			if (!_templateUrlMap.TryGetValue(templateId, out TemplateUrls templateUrls))
			{
				templateUrls = await RefreshTemplateUrls(templateId);
				if (templateUrls == null)
				{
					return null;
				}
			}

			// This could happen whilst we have been awaiting.
			if (_templateVariants.TryGetValue(templateUrls.Variant, out TemplateVariant templateVariant))
			{
				return templateVariant;
			}

			// Two overlapping fetches for the same URL can both download it. The recheck that
			// follows keeps the first cached result and disposes this archive.
			ZipArchive templateVariantArchive = await Core.Utils.GetZipArchive(templateUrls.Variant);
			if (templateVariantArchive == null)
			{
				LogService.LogError(
					ZString.Format(
						"UGC Template Controller - Failed to download template variant '{0}' from: '{1}'",
						templateId, templateUrls.Variant));
				return null;
			}

			// This could happen whilst we have been awaiting.
			if (_templateVariants.TryGetValue(templateUrls.Variant, out templateVariant))
			{
				templateVariantArchive.Dispose();
				return templateVariant;
			}

			// The set is downloaded only when not cached. From here on, the variant archive is
			// disposed on every exit path.
			if (!_templateSets.TryGetValue(templateUrls.Set, out TemplateSet templateSet))
			{
				ZipArchive templateSetArchive = await Core.Utils.GetZipArchive(templateUrls.Set);
				if (templateSetArchive == null)
				{
					LogService.LogError(
						ZString.Format("UGC Template Controller - Failed to download template set '{0}' from: '{1}'",
							templateId, templateUrls.Set));
					templateVariantArchive.Dispose();
					return null;
				}

				// These could happen whilst we have been awaiting.
				if (!_templateSets.TryGetValue(templateUrls.Set, out templateSet))
				{
					// The set is cached before the variant is extracted, so later variants
					// pointing at the same set URL skip its download.
					templateSet = TemplateSet.ExtractArchive(templateUrls.Set, templateSetArchive);
					_templateSets[templateUrls.Set] = templateSet;
				}

				templateSetArchive.Dispose();
			}

			// Extraction takes the set as input, which is why the set must be resolved first.
			templateVariant =
				TemplateVariant.ExtractArchive(templateId, templateUrls.Variant, templateVariantArchive, templateSet);
			templateVariantArchive.Dispose();

			if (templateVariant == null)
			{
				LogService.LogError(
					ZString.Format(
						"UGC Template Controller - Template '{0}' failed to extract template variant '{1}'",
						templateId, templateUrls.Variant));
				return null;
			}

			// Only successful extractions are cached, so a failed variant is downloaded again on
			// the next call.
			_templateVariants.Add(templateUrls.Variant, templateVariant);

			return templateVariant;
		}

		/// <summary>
		/// Each loop pass forces a new lookup fetch and checks for the id. Starting from a count of
		/// 1, fetches happen after 0, 500, 1000 and 1500 ms delays. After the fourth miss the count
		/// is 4, which exceeds the limit of 3, so the id is marked failed. The count stays at 4
		/// until some refresh succeeds.
		/// </summary>
		private async UniTask<TemplateUrls> RefreshTemplateUrls(string templateId)
		{
			if (TemplateRefreshDisabled)
			{
				return null;
			}

			// A failed id inside the cooldown window gets null without any request.
			if (_failedRefreshTemplates.Contains(templateId)
			    && DateTime.Now <
			    _lastRefreshAttempt.AddMilliseconds((_attemptRefreshCount - 1) * AttemptRefreshCooldown))
			{
				return null;
			}

			var hasLimited = false;
			do
			{
				// Resetting Finished makes Init fetch again. If another Init is already in
				// progress, this call waits for that one instead.
				if (_initState == InitState.Finished)
				{
					_initState = InitState.Uninitialised;
				}

				await Init();

				if (_templateUrlMap.TryGetValue(templateId, out TemplateUrls templateUrls))
				{
					_attemptRefreshCount = 1;
					_failedRefreshTemplates.RemoveWhere(id => _templateUrlMap.ContainsKey(id));

					return templateUrls;
				}

				// An id that had already failed gets exactly one new fetch once the cooldown has
				// passed, not a fresh series of attempts.
				if (_failedRefreshTemplates.Contains(templateId))
				{
					return null;
				}

				if (_attemptRefreshCount <= AttemptRefreshLimit)
				{
					_attemptRefreshCount++;
					LogService.LogWarning(
						ZString.Format(
							"UGC Template Controller - Failed to lookup template: '{0}'. Attempting '{1}' of '{2}' at '{3}'",
							templateId, _attemptRefreshCount, AttemptRefreshLimit, _lastRefreshAttempt));
				}
				else
				{
					LogService.LogError(
						ZString.Format(
							"UGC Template Controller - Failed to lookup template: '{0}' after '{1}' attempts",
							templateId, AttemptRefreshLimit));

					_failedRefreshTemplates.Add(templateId);
					hasLimited = true;
				}
			} while (!hasLimited);

			return null;
		}
	}
}
