/*
 * Captures a panel's bucket name, ID and data path, plus values derived once in the constructor: a
 * reference from Utils.CreatePanelRef and two flags.
 */
using Homebrew.Core;

namespace Homebrew.Data
{
    using Utils = Homebrew.Core.Utils;
    public class HomebrewPanelInfo
    {
        public readonly string DataBucketName;
        public readonly string PanelId;
        
        public readonly string PanelRef;
        public readonly string Datapath;
        
        public readonly bool IsValid;
        public readonly bool IsDatapath;
        
        public HomebrewPanelInfo(string dataBucketName, string panelId, string datapath)
        {
            DataBucketName = dataBucketName;
            PanelId = panelId;
            
            Datapath = datapath;
            
            PanelRef = Utils.CreatePanelRef(dataBucketName, panelId);

            // IsValid needs both names to differ from the empty string; IsDatapath is whatever
            // ValidDataPath returns for these flags.
            IsValid = DataBucketName != "" && PanelId != "";
            IsDatapath = Homebrew.Core.Utils.ValidDataPath(datapath, false, true);
        }
    }
}
