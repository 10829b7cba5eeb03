/*
 * Records the profile_edit_profile_picture metric event, which adds no parameters.
 */
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Metrics
{
   public class ProfileEditProfilePicture : MetricEventContainer
   {

      public ProfileEditProfilePicture() :
         base("profile_edit_profile_picture")
      {
      }
   }
}
