/*
 * Posts a batch of performance events to an ingestion endpoint and reports back through
 * OnCompleted once the batch has succeeded, failed for good or run out of retries. Send submits
 * the request, and the finish handler retries only 5xx responses, and only after WithRetryPolicy
 * has been called, waiting on a timer whose delay doubles per attempt up to a cap. On a 500 the
 * server's reply is parsed and the payload is cut down to the events it lists as failed before
 * resending. Dispose stops any pending timer and drops the data and the callback.
 */
using System;
using System.Collections.Generic;
using JsonFx.Json;
using GARRAREX.WebService;
using Brivator;
using GARRAREX.Utils.Extensions;
using Cysharp.Text;
using UnityEngine;
using System.Text;

namespace GARRAREX.Data.Analytics.Performance
{
	public class IngestionRequest : IDisposable
	{
		private const string GO_NAME = "LivePerformanceMetrics";
		private const eWebRequestType MetricRequestType = eWebRequestType.RawJSONContent | eWebRequestType.NonCritical;

		private string m_Id = "";
		/// <summary>
		/// False until WithRetryPolicy runs, so by default every failure completes at once.
		/// </summary>
		private bool m_RetryPolicy;
		private int m_MaxAttempts = 20;
		private int m_MaxInterval = 90;
		/// <summary>
		/// Counts sends starting at 1, and feeds both the attempt limit and the backoff exponent.
		/// </summary>
		private int m_RetryAttempt = 1;
		private int m_RetryInterval = 1;
		
		private MetricData 		m_Data;
		private string 			m_Endpoint;
		private string 			m_SecretToken;
		private Timer 			m_Timer;

		public Action<IngestionRequest> OnCompleted;

		public IngestionRequest(MetricData data, string endpoint, string token)
		{
			m_Id = Guid.NewGuid().ToString();
			
			m_Data = data;
			m_Endpoint = endpoint;
			m_SecretToken = token;
			m_RetryAttempt = 1;
			m_RetryInterval = 1;
		}

		public void WithRetryPolicy(int maxAttempts, int maxInterval)
		{
			m_RetryPolicy = true;
			m_MaxAttempts = maxAttempts;
			m_MaxInterval = maxInterval;
		}
		
		public void Send()
		{
			IWebRequest submitRequest = WebServices.CreateRequest(
								m_Endpoint + "/submit",
								m_Data, 
								eWebRequestType.RawJSONContent | eWebRequestType.NonCritical,
								eHTTPMethod.POST);

			submitRequest.AddHeader("GARRAREX-Ingestion-Token", m_SecretToken);
			submitRequest.OnFinished += OnSubmitMetricFinished;

			WebServices.SubmitRequest(submitRequest, WebServices.eRequestChannel.MetricLogs);
		}
		
		private void OnSubmitMetricFinished(IWebRequest request)
		{
			if (request == null)
			{
				LogError("missing request");
				return;
			}

			if (request.ResponseStatus == eWebRequestStatus.Success)
			{
				Log(ZString.Format("SUCCESS {0} - {1}", m_Id, request.StatusCode));
				OnCompleted.AttemptInvoke(this);
				return;
			}

			LogError(ZString.Format("ERROR {0} - {1}", m_Id, request.StatusCode));

			// Integer division keeps the status class, so 503 gives 5 and is retried, while 404
			// gives 4 and completes with no retry.
			int statusCode = request.StatusCode / 100;
			if (statusCode == 5)
			{
				RetryFailedRequest(request);
				return;
			}
			
			OnCompleted.AttemptInvoke(this);
		}
		
		private void RetryFailedRequest(IWebRequest request)
		{
			// With a limit of 20 the request is sent at most 20 times, because attempts start at 1
			// and each retry raises the count.
			if (m_RetryPolicy && m_RetryAttempt < m_MaxAttempts)
			{
				ClientPerfRespose response = ReadResponse(request.ResponseBytes);
			
				// Only a 500 trims the payload, so other 5xx codes resend the same events.
				if (request.StatusCode == 500)
				{
					LogUnrecoverableErrors(response);
					m_Data.Events = GetFailedEvents(m_Data, response);
					
					// A reply that could not be read or that has no failed IDs ends the request
					// instead of resending.
					if (m_Data.Events == null)
					{
						OnCompleted.AttemptInvoke(this);
						return;
					}
				}
				
				WaitForRetry();
				return;
			}

			OnCompleted.AttemptInvoke(this);
		}

		private ClientPerfRespose ReadResponse(byte[] response)
		{
			try
			{
				var jsonString = Encoding.UTF8.GetString(response);
				return JsonReader.Deserialize<ClientPerfRespose>(jsonString);
			}
			catch (Exception)
			{
				// Any decoding or parsing failure yields null, which both callers treat as having
				// no error details.
				return null;
			}
		}
		
		private void LogUnrecoverableErrors(ClientPerfRespose response)
		{
			if (response == null || response.m_ErrorData.m_Errors == null)
				return;

			var builder = new StringBuilder();
			
			foreach (var kvp in response.m_ErrorData.m_Errors)
			{
				// Each error value must be a list of strings, or the cast throws.
				foreach (var v in (IList<string>)kvp.Value)
				{
					builder.AppendFormat("{0} - {1}", kvp.Key, v);
				}
			}
			
			LogError(builder.ToString());
		}
		
		private List<ClientPerfEvent> GetFailedEvents(MetricData data, ClientPerfRespose response)
		{
			if (response == null)
			    return null;
			
			if (response.m_ErrorData.m_FailedIds == null)
				return null;

			var failedEvents = new List<ClientPerfEvent>();
			List<string> failedIds = response.m_ErrorData.m_FailedIds;
			
			foreach (var item in data.Events)
			{
				if (failedIds.Contains(item.m_Id))
				{
					failedEvents.Add(item);
				}
			}

			return failedEvents;
		}
		
		private void WaitForRetry()
		{
			m_Timer?.Stop();
			m_Timer = null;
			
			Log(ZString.Format("Retry {0}", m_Id));
			
			// The delay is ceil(2^attempt), capped at m_MaxInterval. With a cap of 90, attempts 1
			// to 6 wait 2, 4, 8, 16, 32 and 64, attempt 7 reaches 90, and later attempts keep 90
			// because this check stops recalculating.
			if (m_RetryInterval < m_MaxInterval)
			{
				int interval = (int)Math.Ceiling(Math.Pow(2, m_RetryAttempt));
				m_RetryInterval = Math.Min(m_MaxInterval, interval);
			}
			
			m_Timer = new Timer(m_RetryInterval, OnTimeElapsed, Timer.eMode.TimeDelta);
		}
		
		private void OnTimeElapsed(Timer timer)
		{
			m_Timer?.Stop();
			m_Timer = null;
			// The count rises before resending, so the next failure backs off longer and moves
			// closer to the limit.
			m_RetryAttempt++;

			Send();
		}

		public void Dispose()
		{
			// Clearing the policy means a response that arrives after disposal cannot schedule
			// another retry.
			m_RetryPolicy = false;
			
			m_Timer?.Remove();
			m_Timer = null;
			
			m_Data = null;
			OnCompleted = null;
		}

		private string GetJsonString()
		{
			return JsonWriter.Serialize(m_Data);
		}
		
		private void Log(string msg)
		{
			LogService.Log("Metrix", $"{GO_NAME}::"+msg, Color.green);
		}

		private void LogWarning(string msg)
		{
			LogService.LogWarning("Metrix", $"{GO_NAME}::"+msg);
		}

		private void LogError(string msg)
		{
			LogService.LogError("Metrix", $"{GO_NAME}::"+msg);
		}
	}
}
