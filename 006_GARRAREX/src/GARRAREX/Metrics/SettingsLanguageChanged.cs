/*
 * Records the settings_language_changed metric event with the previous and current language
 * strings. The constructor stores them as "prev_language" and "curr_language".
 */
using System;
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Metrics
{
   public class SettingsLanguageChanged : MetricEventContainer
   {

      private String PrevLanguage;

      public SettingsLanguageChanged SetPrevLanguage(string value)
      {
         this.PrevLanguage = value;
         this.parameters["prev_language"] = value;
         return this;
      }

      private String CurrLanguage;

      public SettingsLanguageChanged SetCurrLanguage(string value)
      {
         this.CurrLanguage = value;
         this.parameters["curr_language"] = value;
         return this;
      }

      /// <summary>
      /// The argument order is previous then current, so swapping them at a call site reverses the
      /// recorded change without any error.
      /// </summary>
      public SettingsLanguageChanged(
         String PrevLanguage,
         String CurrLanguage) :
         base("settings_language_changed")
      {
         this.SetPrevLanguage(PrevLanguage);
         this.SetCurrLanguage(CurrLanguage);
      }
   }
}
