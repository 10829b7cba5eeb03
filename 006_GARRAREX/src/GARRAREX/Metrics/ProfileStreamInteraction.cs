/*
 * Describes the profile_stream_interaction metric event. The constructor sets "type", while
 * "item_id" appears only when SetItemId is called before sending.
 */
using System;
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Metrics
{
   public class ProfileStreamInteraction : MetricEventContainer
   {

      private String Type;

      public ProfileStreamInteraction SetType(string value)
      {
         this.Type = value;
         this.parameters["type"] = value;
         return this;
      }

      private String ItemId;

      /// <summary>
      /// Optional; an event sent without this call has "type" as its only parameter.
      /// </summary>
      public ProfileStreamInteraction SetItemId(string value)
      {
         this.ItemId = value;
         this.parameters["item_id"] = value;
         return this;
      }

      public ProfileStreamInteraction(
         String Type) :
         base("profile_stream_interaction")
      {
         this.SetType(Type);
      }
   }
}
