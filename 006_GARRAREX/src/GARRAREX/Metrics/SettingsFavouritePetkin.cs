/*
 * Records the settings_favourite_petkin metric event from an enabled flag and a string petkin id.
 * Both are written at construction as "enabled" and "petkin_id".
 */
using System;
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Metrics
{
   public class SettingsFavouritePetkin : MetricEventContainer
   {

      private Boolean Enabled;

      public SettingsFavouritePetkin SetEnabled(bool value)
      {
         this.Enabled = value;
         this.parameters["enabled"] = value;
         return this;
      }

      private String PetkinId;

      public SettingsFavouritePetkin SetPetkinId(string value)
      {
         // A null id is still stored as a key with a null value, because the indexer accepts null
         // values.
         this.PetkinId = value;
         this.parameters["petkin_id"] = value;
         return this;
      }

      public SettingsFavouritePetkin(
         Boolean Enabled,
         String PetkinId) :
         base("settings_favourite_petkin")
      {
         this.SetEnabled(Enabled);
         this.SetPetkinId(PetkinId);
      }
   }
}
