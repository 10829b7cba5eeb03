using Brivator;
using GARRAREX.UI.Data;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
    /// <summary>
    /// Panel that displays the null indicator to the user.
    /// </summary>
    public class Panel_NullIndicator : Panel 
    {
        #region Constants

        /// <summary>
        /// Seconds the indicator stays visible after each tap.
        /// </summary>
        private const float NULL_INDICATOR_TIME = 0.4f;	//!< Length of time to display the null indicator

        #endregion

        #region Editor Fields

        [SerializeField] private RectTransform m_NullIndicator;	//!< The actual null indicator widget

        #endregion
		
        #region Private Fields

        private Timer m_NullIndicatorTimer;	//!< The timer that will hide the null indicator when time out

        #endregion

        #region Properties

        /// The camera used for the UI
        private Camera UICamera
        {
            get
            {
                // Every call reads the UI manager's current UI camera. It is not cached.
                return Services.UIManager.UICamera;
            }
        }

        /// <summary>
        /// Defines the location of this panel in the layers
        /// </summary>
        public override ePanelLocation PanelLocation
        {
            get
            {
                return ePanelLocation.Game;
            }
        }

        #endregion
        
        #region Public Methods

        /// <summary>
        /// Display the null indicator at the last position of the mouse
        /// </summary>
        public void DisplayNullIndicator()
        {
            var lMousePosition = Input.mousePosition;

            // The origin of the ray through the cursor gives its world position under the UI
            // camera. That position is then scaled component-wise by Vector3IgnoreZ.
            Vector3 lWorldPosition = Vector3.Scale(UICamera.ScreenPointToRay(lMousePosition).origin, VectorExtension.Vector3IgnoreZ);

            DisplayNullIndicator(lWorldPosition);
        }

        /// <summary>
        /// Display the null indicator the the provided world position
        /// </summary>
        /// <param name="worldPosition">Where to put the null indicator in world position</param>
        public void DisplayNullIndicator(Vector3 worldPosition)
        {
            m_NullIndicator.position = worldPosition;
            m_NullIndicator.gameObject.SetActive(true);

            // Replacing the field makes any timer still pending fail the identity check in
            // OnNullIndicatorTimer. Only the latest tap hides the indicator, 0.4 s after it
            // happened.
            m_NullIndicatorTimer = new Timer(NULL_INDICATOR_TIME, OnNullIndicatorTimer, Timer.eMode.TimeDelta);
        }

        #endregion
		
        #region Private Methods

        /// <summary>
        /// Called when the null indicator timer elapsed.
        /// Remove the timer and hide the null indicator.
        /// </summary>
        /// <param name="lTimer">Instance of the timer that trigger the end of the timer</param>
        private void OnNullIndicatorTimer(Timer lTimer)
        {
            // Affirm that was indeed our timer
            if (m_NullIndicatorTimer == lTimer)
            {
                // Removed the timer
                m_NullIndicatorTimer.Remove();
                // Clearing the field means a later callback from this same timer can't match
                // again.
                m_NullIndicatorTimer = null;

                // Hide the null indicator
                m_NullIndicator.gameObject.SetActive(false);
            }
        }
        
        #endregion
    }
}
