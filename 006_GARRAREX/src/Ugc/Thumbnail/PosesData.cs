/*
 * Stores one female and one male pose string and returns the one matching a gender flag.
 */
namespace Ugc.Thumbnail
{
    public class PosesData
    {
        private string m_femalePose;
        private string m_malePose;

        public PosesData(string femalePose, string malePose)
        {
            m_femalePose = femalePose;
            m_malePose = malePose;
        }

        /// <summary>
        /// A false flag returns the male pose and a true flag returns the female pose.
        /// </summary>
        public string GetPose(bool isFemale)
        {
            if (isFemale == false)
                return m_malePose;
            else
                return m_femalePose;
        }
    }
}
