/*
 * Records the nativeecom_ingame_checkout metric event from a caller-built parameters dictionary,
 * which becomes the event's own. A null argument leaves the base's empty dictionary in place.
 */
using System;
using System.Collections.Generic;
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Metrics
{
   public class NativeEComIngameCheckout : MetricEventContainer
   {

      public NativeEComIngameCheckout SetAction(string value)
      {
         // Writes into that same dictionary, so the caller's object also gains "action".
         this.parameters["action"] = value;
         return this;
      }

      public NativeEComIngameCheckout(
         Dictionary<String, Object> parameters) :
         base("nativeecom_ingame_checkout", parameters)
      {
      }
   }
}
