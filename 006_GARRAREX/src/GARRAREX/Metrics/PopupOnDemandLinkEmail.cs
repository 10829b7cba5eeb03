/*
 * Records the popup_on_demand_link_email metric event from a long result, a contentful id and a
 * signature, each written by its setter inside the constructor. The event includes "status" only
 * when SetStatus is chained on before it is sent.
 */
using System;
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Metrics
{
   public class PopupOnDemandLinkEmail : MetricEventContainer
   {

      private Int64 Result;

      public PopupOnDemandLinkEmail SetResult(long value)
      {
         this.Result = value;
         this.parameters["result"] = value;
         return this;
      }

      private String ContentfulId;

      public PopupOnDemandLinkEmail SetContentfulId(string value)
      {
         this.ContentfulId = value;
         this.parameters["contentful_id"] = value;
         return this;
      }

      private String Signature;

      public PopupOnDemandLinkEmail SetSignature(string value)
      {
         this.Signature = value;
         this.parameters["signature"] = value;
         return this;
      }

      private String Status;

      /// <summary>
      /// Returning this allows new PopupOnDemandLinkEmail(r, id, sig).SetStatus(s).Send() in one
      /// expression.
      /// </summary>
      public PopupOnDemandLinkEmail SetStatus(string value)
      {
         this.Status = value;
         this.parameters["status"] = value;
         return this;
      }

      public PopupOnDemandLinkEmail(
         Int64 Result,
         String ContentfulId,
         String Signature) :
         base("popup_on_demand_link_email")
      {
         this.SetResult(Result);
         this.SetContentfulId(ContentfulId);
         this.SetSignature(Signature);
      }
   }
}
