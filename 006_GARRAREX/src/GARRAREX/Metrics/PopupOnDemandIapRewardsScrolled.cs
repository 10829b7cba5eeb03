/*
 * Records the popup_on_demand_iap_rewards_scrolled metric event with one parameter,
 * "contentful_id". The value is set from the constructor argument and can be replaced through the
 * chained setter before sending.
 */
using System;
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Metrics
{
   public class PopupOnDemandIapRewardsScrolled : MetricEventContainer
   {

      private String ContentfulId;

      public PopupOnDemandIapRewardsScrolled SetContentfulId(string value)
      {
         this.ContentfulId = value;
         this.parameters["contentful_id"] = value;
         return this;
      }

      public PopupOnDemandIapRewardsScrolled(
         String ContentfulId) :
         base("popup_on_demand_iap_rewards_scrolled")
      {
         this.SetContentfulId(ContentfulId);
      }
   }
}
