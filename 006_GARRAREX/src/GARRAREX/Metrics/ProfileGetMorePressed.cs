/*
 * Describes the profile_get_more_pressed metric event with one string parameter, "type". It is set
 * at construction and replaceable through the chained setter.
 */
using System;
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Metrics
{
   public class ProfileGetMorePressed : MetricEventContainer
   {

      private String Type;

      public ProfileGetMorePressed SetType(string value)
      {
         this.Type = value;
         this.parameters["type"] = value;
         return this;
      }

      public ProfileGetMorePressed(
         String Type) :
         base("profile_get_more_pressed")
      {
         this.SetType(Type);
      }
   }
}
