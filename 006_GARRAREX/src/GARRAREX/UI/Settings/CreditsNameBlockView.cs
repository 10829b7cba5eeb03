/*
 * Shows a CreditsNameBlockData as a localised title and two name columns. It hides the title when
 * the key is null or empty, and hides both columns when the list is null or empty. Otherwise names
 * alternate between the left and right columns.
 */
using System.Text;
using GARRAREX.UI.Components;
using UnityEngine;


namespace GARRAREX.UI.Settings
{
    public class CreditsNameBlockView : MonoBehaviour
    {
        [SerializeField] private GARRAREXTextMeshProUGUI m_Title;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtLeft;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtRight;
        
        private StringBuilder sb_Left;
        private StringBuilder sb_Right;
        public void Initialize(CreditsNameBlockData data)
        {
            if (string.IsNullOrEmpty(data.TitleKey))
                m_Title.gameObject.SetActive(false);
            else
                m_Title.text = Brivator.Localisation.GetText(data.TitleKey);
            
            if (data.List_Names == null || data.List_Names.Count == 0)
            {
                m_TxtLeft.gameObject.SetActive(false);
                m_TxtRight.gameObject.SetActive(false);
                // Returning here leaves both columns hidden and their old text unchanged.
                return;
            }
            
            // Fresh builders each call, so text from an earlier Initialize is not carried over.
            sb_Left = new StringBuilder();
            sb_Right = new StringBuilder();
            for (int i = 0; i < data.List_Names.Count; i++)
            {
                var name = data.List_Names[i];
                // i=0 gives 1, odd, so left; i=1 gives 2, even, so right. Five names put three on
                // the left and two on the right.
                if ((i + 1) % 2 == 0)
                    sb_Right.AppendLine(name);
                else
                    sb_Left.AppendLine(name);
            }

            m_TxtLeft.text = sb_Left.ToString();
            m_TxtRight.text = sb_Right.ToString();
        }
    }
}
