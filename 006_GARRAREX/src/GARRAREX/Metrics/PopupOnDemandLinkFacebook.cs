/*
 * Describes the popup_on_demand_link_facebook metric event. A long result, a contentful id and a
 * signature are required at construction and land in the parameters dictionary. Status stays
 * absent unless SetStatus is called before sending.
 */
using System;
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Metrics
{
   public class PopupOnDemandLinkFacebook : MetricEventContainer
   {

      private Int64 Result;

      public PopupOnDemandLinkFacebook SetResult(long value)
      {
         this.Result = value;
         this.parameters["result"] = value;
         return this;
      }

      private String ContentfulId;

      public PopupOnDemandLinkFacebook SetContentfulId(string value)
      {
         this.ContentfulId = value;
         this.parameters["contentful_id"] = value;
         return this;
      }

      private String Signature;

      public PopupOnDemandLinkFacebook SetSignature(string value)
      {
         this.Signature = value;
         this.parameters["signature"] = value;
         return this;
      }

      private String Status;

      /// <summary>
      /// The only setter the constructor skips. Leaving it out sends the event with three keys;
      /// calling it adds "status" as a fourth.
      /// </summary>
      public PopupOnDemandLinkFacebook SetStatus(string value)
      {
         this.Status = value;
         this.parameters["status"] = value;
         return this;
      }

      public PopupOnDemandLinkFacebook(
         Int64 Result,
         String ContentfulId,
         String Signature) :
         base("popup_on_demand_link_facebook")
      {
         this.SetResult(Result);
         this.SetContentfulId(ContentfulId);
         this.SetSignature(Signature);
      }
   }
}
