/*
 * Shows one background image loaded from a URL, and checks in Awake that its image reference is
 * assigned.
 */
using GARRAREX.UI.Components;
using GARRAREX.UI.CustomAdvert;
using UnityEngine;
using Cysharp.Text;
using GARRAREX.UI.Panels;

namespace GARRAREX.UI.Panels
{  
  public class Panel_CustomBackground : Panel
  {
    #region Privates
    [SerializeField] private GARRAREXImage m_ImageBackground;
    #endregion
    
    /// <summary>
    /// Hands the URL to the image component, which does the loading. No callback is passed, so
    /// callers are not told when the load finishes.
    /// </summary>
    public void Initialise(string backgroundImageUrl)
    {
      m_ImageBackground.LoadImage(backgroundImageUrl, null, new GARRAREXImage.ImageSettings(true, true, 0));
    }
  
    #region MonoBehaviour Messages  
    protected override void Awake()
    {
      base.Awake();

      Brivator.Generic.VerifyObjects(
        ZString.Format("Not all objects are present within {0} ({1})!", name, typeof(Panel_CustomBackground)),
        m_ImageBackground
      );
    }
    #endregion
  }
}
