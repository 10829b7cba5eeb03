/*
 * Describes the popup_on_demand_iap_insufficient metric event. The result, contentful id and
 * signature are required by the constructor and written in that order. Status is an optional
 * fourth key, present only when its setter is called before sending.
 */
using System;
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Metrics
{
   public class PopupOnDemandIapInsufficient : MetricEventContainer
   {

      private Int64 Result;

      public PopupOnDemandIapInsufficient SetResult(long value)
      {
         this.Result = value;
         this.parameters["result"] = value;
         return this;
      }

      private String ContentfulId;

      public PopupOnDemandIapInsufficient SetContentfulId(string value)
      {
         this.ContentfulId = value;
         this.parameters["contentful_id"] = value;
         return this;
      }

      private String Signature;

      public PopupOnDemandIapInsufficient SetSignature(string value)
      {
         this.Signature = value;
         this.parameters["signature"] = value;
         return this;
      }

      private String Status;

      /// <summary>
      /// Unlike the other three values, status is never set by the constructor. An event sent
      /// straight after construction has no "status" entry.
      /// </summary>
      public PopupOnDemandIapInsufficient SetStatus(string value)
      {
         this.Status = value;
         this.parameters["status"] = value;
         return this;
      }

      public PopupOnDemandIapInsufficient(
         Int64 Result,
         String ContentfulId,
         String Signature) :
         base("popup_on_demand_iap_insufficient")
      {
         this.SetResult(Result);
         this.SetContentfulId(ContentfulId);
         this.SetSignature(Signature);
      }
   }
}
