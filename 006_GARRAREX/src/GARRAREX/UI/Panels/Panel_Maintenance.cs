/*
 * Shows the maintenance message with either a fixed maintenance time or a refresh button, plus a
 * maintenance picture or a filler. Back, refresh and social-link taps are handed to callers or to
 * Hub. Setup receives the back and refresh callbacks, and outside code then drives the time text,
 * the refresh state and the image. OnDisable releases the current texture and removes the
 * hardware-back registration.
 */
using System;
using GARRAREX.Utils.Extensions;
using Brivator;
using GARRAREX.UI.Components;
using static GARRAREX.WebService.WebServices;
using static GARRAREX.Services;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
	public class Panel_Maintenance : Panel
	{
        [Header("Text")]
        [SerializeField] private GARRAREXTextMeshProUGUI m_MessageText        = default;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TimeText           = default;
        [SerializeField] private GARRAREXTextMeshProUGUI m_ExpiryText         = default;
        [SerializeField] private GARRAREXTextMeshProUGUI m_RefreshText        = default;
        [SerializeField] private GARRAREXTextMeshProUGUI m_PushRegisteredText = default;
        
        [Header("Buttons")]
        [SerializeField] private Button              m_ExitButton         = default;
        [SerializeField] private Button              m_RefreshButton      = default;

        [Header("Images")]
        [SerializeField] private Image               m_RefreshImage       = default;
        [SerializeField] private RawImage            m_MaintenanceImage   = default;
        [SerializeField] private Image               m_FillerImage        = default;
        
        [SerializeField] private WebPImageSO m_DefaultMaintenanceImage;
        
        private WebPImage m_CurrentImage;
        
        /// <summary>
        /// Supplied through Setup and invoked via AttemptInvoke, so a tap before Setup has nothing
        /// to call.
        /// </summary>
        private Action BackEventHandler;
        private Action RefreshEventHandler;
        
        public void Setup(AvailabilityData availabilityData, Action backAction, Action refreshAction, bool hideBackButton)
        {
            ApplyAvailabilityData(availabilityData);
            if (hideBackButton)
            {
	            m_ExitButton.gameObject.SetActive(false);
            }
            else
            {
	            // The hardware back key is only routed to this panel when the back button is
	            // visible. Otherwise back presses are not registered here at all.
	            Services.ApplicationBackHandler.RegisterBackDelegate(gameObject, OnBtnHardwareBack);
            }
            
            BackEventHandler = backAction;
            RefreshEventHandler = refreshAction;
            
            // The push-registered note starts hidden on every Setup and is shown only by
            // SetRegisteredForMaintenenace.
            m_PushRegisteredText.gameObject.SetActive(false);
        }

        private void OnDisable()
        {
	        if (m_CurrentImage != null)
	        {
		        m_CurrentImage.DisposeTexture();
	        }
	        
	        Services.ApplicationBackHandler.DeregisterBackDelegate(gameObject, false);
        }
        
        // Social
        public void OnTwitterButton()
        {
	        Hub.OpenTwitterPage();
        }

        public void OnDiscordButton()
        {
	        Hub.OpenDiscordPage();
        }

        public void OnStatusButton()
        {
	        Hub.OpenAvakinStatusPage();
        }
        
        // Built-in hardware stuff
        public void OnBtnHardwareBack()
        {
            BackEventHandler.AttemptInvoke();
        }
        
        // Button
        public void OnBtnRefresh()
        {
            // Greys out the button before calling the refresh handler, so repeated taps do nothing
            // until a caller turns it back on with SetRefreshButtonActiveState(true).
            SetRefreshButtonActiveState(false);
            RefreshEventHandler.AttemptInvoke();
        }

        // UI
        public void SetRefreshButtonActiveState(bool active)
        {
            m_RefreshButton.interactable = active;
            // The inactive state tints both the label and the icon to 25% grey. White is the
            // active state.
            m_RefreshText.color = active ? Color.white : new Color(0.25f, 0.25f, 0.25f);
            m_RefreshImage.color = active ? Color.white : new Color(0.25f, 0.25f, 0.25f);
        }
        
        public void SetRefreshText(string text)
        {
            m_RefreshText.text = text;
        }
        
        public void SetTimeText(string time)
        {
            m_TimeText.text = time;
        }
        
        public void ApplyAvailabilityData(AvailabilityData availabilityData)
        {
            m_MessageText.text = availabilityData.Message;
            
            // A value in TimeInMaintenance selects fixed-time mode, which shows the expiry and
            // time texts and hides refresh. With no value, the refresh button is shown but left
            // disabled until a caller enables it.
            bool isFixedTime = availabilityData.TimeInMaintenance.HasValue;
            m_ExpiryText.gameObject.SetActive(isFixedTime);
	        m_TimeText.gameObject.SetActive(isFixedTime);
	        m_RefreshButton.gameObject.SetActive(!isFixedTime);
	        
            if (!isFixedTime)
            {
	            SetRefreshButtonActiveState(false);
            }        
        }
        
        internal void SetDefaultMaintenanceImage()
        {
	        WebPImage image = new WebPImage(m_DefaultMaintenanceImage);
	        // Only a successful load reaches SetMaintenanceImage. A failed load leaves whatever
	        // picture or filler is already showing.
	        image.LoadImage((result, i) =>
	        {
		        if (result)
		        {
			        SetMaintenanceImage(i);
		        }
	        });
        }
        
        internal void SetMaintenanceImage(WebPImage image)
        {
	        // The previous texture is released before the new image's state is checked, so a
	        // not-ready image still clears the old picture and falls back to the filler.
	        if (m_CurrentImage != null)
	        {
		        m_CurrentImage.DisposeTexture();
	        }
	        
	        if(image.State == WebPImage.eState.READY)
	        {
		        m_CurrentImage = image;
		        m_MaintenanceImage.texture = image.Texture;
		        m_MaintenanceImage.gameObject.SetActive(true);
		        m_FillerImage.gameObject.SetActive(false);
		        return;
	        }
	        
	        m_MaintenanceImage.gameObject.SetActive(false);
	        m_FillerImage.gameObject.SetActive(true);
        }
        
        public void SetRegisteredForMaintenenace(bool registered)
        {
	        m_PushRegisteredText.gameObject.SetActive(registered);
        }
    }
}
