/*
 * Abstract base for the metric event classes in this namespace: each subclass passes an event name
 * and fills the parameters dictionary. Send forwards the name and dictionary to
 * MetricsManager.Lockwood. SendOnce does the same only when no stored key exists yet for that name
 * plus the parameters' JSON text.
 */
using System.Collections.Generic;
using GARRAREX.Utils.Extensions;
using Cysharp.Text;

namespace GARRAREX.Metrics
{
   public abstract class MetricEventContainer
   {
      private readonly string eventName;

      protected readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

      /// <summary>
      /// A dictionary passed here replaces the default one by reference. Later setters then write
      /// into the caller's object.
      /// </summary>
      protected MetricEventContainer(string eventName, Dictionary<string, object> parameters = null)
      {
         this.eventName = eventName;
         if (parameters != null)
            this.parameters = parameters;
      }

      public void Send()
      {
         MetricsManager.Lockwood(eventName, parameters);
      }

      public void SendOnce()
      {
         // The key joins the event name, an underscore and GetJsonString of the parameters. Events
         // with the same name but different parameter values therefore get separate keys.
         string metricName = ZString.Format("{0}_{1}",eventName, parameters.GetJsonString());
         LogService.Log("Metric name is " + metricName);
         if (!PlayerPrefManager.HasKey(metricName))
         {
            // Sending happens before the key is stored. A later SendOnce with identical name and
            // parameters then finds the key and skips.
            this.Send();
            PlayerPrefManager.Set(metricName, true, true);
            PlayerPrefManager.Save();
         }

      }
   }
}
