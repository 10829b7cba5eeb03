using System;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine;
using static GARRAREX.Services;

public class SelectableScrollCell<T> : EnhancedScrollerCellView
{
    private static readonly Color SelectedColour = new Color(0, 1, 0.588235450f);
    private static readonly Color UnSelectedColour = new Color(0.623529434f, 0.623529434f, 0.623529434f);

    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtName;
    [SerializeField] private GARRAREXImage m_ImgPicture;
    
    [SerializeField] protected GARRAREXTextMeshProUGUI m_TxtContent;

    [SerializeField] private GameObject m_SelectSpacer;
    [SerializeField] private GameObject m_Select;

    [Header("Multi-Select")]
    [SerializeField] private GARRAREXImage m_ImgMultiRing;
    [SerializeField] protected GameObject m_MultiSelect;

    /// <summary>
    /// Empty means no profile picture registration is currently held.
    /// </summary>
    private string m_CurrentSouqaId = string.Empty;

    protected T m_Data;
    
    public Action<T> OnPressed;
    public Action<T> OnSelectionPressed;
    
    private void OnDestroy()
    {
        Cleanup();
    }

    public virtual void Initialise(string username, string sprite, string content, object data)
    {
        // Data of the wrong type leaves the cell unchanged.
        if (data is not T t) return;
        
        m_Data = t;
        
        if (m_Data == null) return;

        if (username.Contains("user://"))
        {
            GetUsername();
        }
        else
        {
            SetName(username);
        }
        
        if (sprite.Contains("user://"))
        {
            sprite = sprite.Replace("user://", string.Empty);
            // When a recycled cell shows the same user again, the current picture and registration
            // are kept and nothing is reloaded.
            if (sprite != m_CurrentSouqaId)
            {
                RemoveProfilePicture();

                m_CurrentSouqaId = sprite;
                m_ImgPicture.gameObject.SetActive(false);
                
                // When Load returns true, the default picture is shown immediately through the
                // same callback.
                if (GARRAREX.Services.ProfileImgManager.Load(this, m_CurrentSouqaId, OnProfilePictureDownloadedCallback, ProfileImgData.eSize.x128))
                {
                    OnProfilePictureDownloadedCallback(m_CurrentSouqaId, GARRAREX.Services.ProfileImgManager.GetDefaultPicture());
                }
            }
        }
        else
        {
            // Any earlier registration is released before a plain image path is loaded.
            RemoveProfilePicture();
            
            m_ImgPicture.LoadImage(sprite);
            m_ImgPicture.gameObject.SetActive(true);
        }
        
        SetDetails();
        
        if (m_TxtContent != null)
        {
            // Unescape turns escape sequences in the content, such as "\n", into real characters.
            m_TxtContent.text = System.Text.RegularExpressions.Regex.Unescape(content);
        }
    }

    protected void SetName(string username, string processedName = null)
    {
        if (processedName != null)
        {
            m_TxtName.SetProcessedText(processedName, unprocessedText: username);
        }
        else
        {
            m_TxtName.text = username;
        }
    }

    protected virtual void GetUsername()
    {

    }

    protected virtual void SetDetails()
    {
        
    }
    
    /// <summary>
    /// A null texture always shows the default picture. A real texture is applied only if it
    /// belongs to the id currently shown, so a late download for a user the cell has since been
    /// recycled away from is ignored.
    /// </summary>
    private void OnProfilePictureDownloadedCallback(string userId, Texture2D texture)
    {
        if (texture == null)
        {
            m_ImgPicture.SetTexture(GARRAREX.Services.ProfileImgManager.GetDefaultPicture());
            m_ImgPicture.gameObject.SetActive(true);
            return;
        }

        if (!string.IsNullOrEmpty(m_CurrentSouqaId) && userId == m_CurrentSouqaId)
        {
            m_ImgPicture.SetTexture(texture);
            m_ImgPicture.gameObject.SetActive(true);
        }
    }

    private void RemoveProfilePicture()
    {
        if (m_ImgPicture != null)
        {
            if (!string.IsNullOrEmpty(m_CurrentSouqaId))
            {
                // Unload is passed the same owner and callback that were given to Load, so this
                // cell's registration is the one released.
                GARRAREX.Services.ProfileImgManager.Unload(this, m_CurrentSouqaId, OnProfilePictureDownloadedCallback);
                m_CurrentSouqaId = string.Empty;
            }

            m_ImgPicture.SetTexture(null);
            m_ImgPicture.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The spacer and the select marker are toggled in opposite directions; either one can be left
    /// unassigned.
    /// </summary>
    public virtual void SetSelected(bool state)
    {
        if (m_SelectSpacer != null)
        {
            m_SelectSpacer.SetActive(!state);
        }

        if (m_Select != null)
        {
            m_Select.SetActive(state);
        }
    }

    public virtual void SetMultiSelected(bool state)
    {
        m_ImgMultiRing.color = state ? SelectedColour : UnSelectedColour;
        m_MultiSelect.SetActive(state);
    }

    /// <summary>
    /// Runs from OnDestroy so a destroyed cell releases its profile picture registration.
    /// </summary>
    protected virtual void Cleanup()
    {
        RemoveProfilePicture();
    }

    public void OnBtnPressed() => OnPressed.AttemptInvoke(m_Data);
    public void OnBtnSelection() => OnSelectionPressed.AttemptInvoke(m_Data);
}
