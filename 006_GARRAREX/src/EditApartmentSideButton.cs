/*
 * Sets up one side-panel button from a CellData, covering its object name, visibility,
 * interactability, label, background colour and an icon looked up by id in an SVG collection.
 * Pressing the button passes its id to the data's callback, so one handler can serve several
 * buttons by checking the BTN_ID_ constants.
 */
using System;

using UnityEngine;

using Cysharp.Text;

using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;

public class EditApartmentSideButton : MonoBehaviour 
{
    #region Serialized fields
    [SerializeField]
    private GARRAREXButton m_Button = null;
	
    [SerializeField]
    private GARRAREXImage m_ImgBackground = null;

    [SerializeField]
    private GARRAREXImage m_ImgIcon = null;

    [SerializeField]
    private GARRAREXTextMeshProUGUI m_TxtLabel = null;

    [SerializeField]
    private SVGCollection m_SVGCollection = null;
    #endregion

	#region Members
	/// <summary>
	/// Each id also serves as the icon tag. Ids that start with "delete" all map to one "delete"
	/// tag.
	/// </summary>
	public const string BTN_ID_ORBIT = "orbit";
    public const string BTN_ID_PAN = "pan";
	public const string BTN_ID_TOUCH = "touch";
    public const string BTN_ID_THUMBSTICKS = "thumbsticks";
	public const string BTN_ID_NEXT_ROOM = "next_room";
	public const string BTN_ID_PAINT = "paint";
	public const string BTN_ID_EDIT = "edit";
	public const string BTN_ID_SAVE = "save";
    public const string BTN_ID_DELETE_ITEM = "delete_item";
    public const string BTN_ID_DELETE_ZONE = "delete_zone";
    public const string BTN_ID_DELETE_ALL = "delete_all";

    public static readonly Color s_ColorBlue = new Color(0f, 0.67f, 1f);
    public static readonly Color s_ColorRed = new Color(0.882f, 0f, 0.345f);
    public static readonly Color s_ColorPurple = new Color(0.348f, 0.1358f, 0.5154f);
    public static readonly Color s_ColorGreen = new Color(0f, 0.709f, 0.094f);
    
    public class CellData
    {
        public string m_Id = string.Empty;
        public bool m_Enabled = true;
        public bool m_Interactable = true;
        public string m_Label = string.Empty;
        public Color m_Color = default;
        public Action<string> m_OnPressedEvent = null;
    }

    private CellData m_Data = default;
    #endregion

    #region Methods
    public void Setup(CellData data)
    {
        m_Data = data;
        // Null data clears the stored reference, so OnPressed does nothing, but the button's
        // current look stays as it is.
        if (m_Data == null)
        {
            return;
		}

        gameObject.name = ZString.Format("EditApartmentSideButton_{0}", m_Data.m_Id);
		// A button that is not enabled deactivates its whole GameObject rather than only greying
		// out. m_Interactable controls greying out.
		gameObject.SetActive(m_Data.m_Enabled);
		m_Button.interactable = m_Data.m_Interactable;
		m_TxtLabel.text = m_Data.m_Label;
		m_ImgBackground.color = m_Data.m_Color;
        
        string svgTag = m_Data.m_Id;

        if (svgTag.StartsWith("delete"))
        {
            svgTag = "delete";
        }

        // Dispose runs before the lookup. When there is no collection, or no SVG for the tag, no
        // new SVG is set.
        m_ImgIcon.Dispose();

        if(m_SVGCollection != null)
        {
            var svg = m_SVGCollection.GetSVG(svgTag);
            if (svg != null)
            {
                m_ImgIcon.SetLocalSVG(svg);
            }
        }
    }

    public void OnPressed()
    {
        if (m_Data != null)
        {
            m_Data.m_OnPressedEvent.AttemptInvoke(m_Data.m_Id);
        }
    }
    #endregion
}
