/*
 * Builds the moderation_overlapping_furniture metric event from an apartment and an overlap count,
 * adding the current user id, game session id, visit id and a timestamp. The constructor sets
 * CanSend to true, fills the basic details, then the area details. If the apartment's owner id
 * text is not an integer, CanSend is cleared and the parameters hold only the four basic keys.
 */
using Cysharp.Text;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService.Session;
using static GARRAREX.Services;

namespace GARRAREX.Metrics
{
    public class ModerationOverlappingFurniture : MetricEventContainer
    {
        /// <summary>
        /// The base Send never reads this flag, so it only has an effect where a caller checks it
        /// before sending.
        /// </summary>
        public bool CanSend;
        
        private string UserID;
        
        private string SessionID;
        
        private long Timestamp;

        private string VisitID;
        
        private string SceneAssetPath;

        private int AreaID;
        
        private string AptPermissions;

        private int OwnerID;

        private int OverlapCount;

        private bool NeedsAgeVerification;

        /// <summary>
        /// Public, so the basic keys can be refreshed. Each call reads UnixTime.Now again and
        /// overwrites all four entries.
        /// </summary>
        public void SetBasicDetails(
            string userID,
            string sessionID,
            string visitID)
        {
            UserID = userID;
            SessionID = sessionID;
            Timestamp = UnixTime.Now();
            VisitID = visitID;
            parameters["user_id"] = UserID;
            parameters["session_id"] = SessionID;
            parameters["timestamp"] = Timestamp;
            parameters["visit_id"] = VisitID;
        }

        private void SetAreaDetails(Apartment apartment, int overlapCount)
        {
            // The apartment name is what gets reported as the scene asset path.
            SceneAssetPath = apartment.ApartmentName;
            AreaID = apartment.AreaId;
            // The access level is sent as its ToString text, not as a number.
            AptPermissions = apartment.HeaderData.accessLevel.ToString();
            // int.TryParse fails on non-numeric text and on values outside the int range. For
            // example, "12345" parses to 12345, while "3000000000" fails and takes the error path.
            if (!int.TryParse(apartment.HeaderData.ownerId, out int parsedOwnerId))
            {
                LogService.LogError(
                    nameof(ModerationOverlappingFurniture),
                    ZString.Format("OwnerID could not be parsed as an integer. OwnerID: {0}",
                        apartment.HeaderData.ownerId));
                CanSend = false;
                // Returning here skips writing every area key, not only owner_id.
                return;
            }
            OwnerID = parsedOwnerId;
            OverlapCount = overlapCount;
            //if the value is null, we set it to false
            NeedsAgeVerification = apartment.HeaderData.Gating?.HasAgeGating ?? false;
            
            parameters["scene_asset_path"] = SceneAssetPath;
            parameters["area_id"] = AreaID;
            parameters["apt_permissions"] = AptPermissions;
            parameters["owner_id"] = OwnerID;
            parameters["overlap_count"] = OverlapCount;
            parameters["needs_age_verification"] = NeedsAgeVerification;
        }

        public ModerationOverlappingFurniture(
            Apartment apartment,
            int overlapCount)
            : base("moderation_overlapping_furniture")
        {
            // Set before the area details so the owner-id parse failure can turn it off.
            CanSend = true;
            SetBasicDetails(User.UserID.ToString(), SessionData.GameSessionID, Services.LifeClient.GetUserVar(User.SouqaID, "psv.room_visit_uuid", string.Empty));
            
            SetAreaDetails(apartment, overlapCount);
        }
    }
}
