/*
 * Records the profile_edit_pressed metric event, which has no parameters.
 */
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Metrics
{
   public class ProfileEditPressed : MetricEventContainer
   {

      public ProfileEditPressed() :
         base("profile_edit_pressed")
      {
      }
   }
}
