/*
 * Builds PopupData descriptions for the game's popups: a size, a top (title) part, a body part and
 * a bottom (button) part, plus tweens, theme and the device back-press action. Most builders fill
 * one fresh PopupData and return it without showing it. GetPurchase and GetRewardItemsPanel
 * instead push a panel through UIManager and return null. Overloads that take an eButtonType or
 * LocalisationKey turn their arguments into plain strings, through GetButtonTextFromType or
 * Localise, and pass them to a string-based core builder. The dictionary-driven builders read
 * named entries with GetValidEntry and turn action keys into callbacks through ParseAction. Across
 * the builders the same rules hold: a decline button is inserted before the confirm button, and
 * when both buttons exist the back press runs the left callback.
 */
using System;
using System.Collections.Generic;
using GARRAREX;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using static GARRAREX.Services;
using UnityEngine;
using Brivator;
using StackTrace = System.Diagnostics.StackTrace;
using GARRAREX.Utils.Extensions;


public class PopupDataFactory
{
    /// <summary>
    /// Passed as-is to PopupBodyData_MessageWithIcon.Icon by GetMessageWithIcon; None is the
    /// default there.
    /// </summary>
    public enum IconType
    {
        None,
        Warning
    }

    /// <summary>
    /// Each value is mapped to a right and a left label by GetButtonTextFromType. NONE and
    /// TwoButtonCustom have no case there, so both sides come back as string.Empty and the core
    /// builders create no button for them.
    /// </summary>
    public enum eButtonType
    {
        NONE,
        OK,
        Confirm,
        Continue,
        Done,
        CancelOK,
        CancelRetry,
        NoYes,
        ConnectNowLater,
        BackAgree,
        BackContinue,
        StopContinue,
        Retry,
        TwoButtonCustom,
        CancelQuit       
    }
    
    /// <summary>
    /// Labels come from GetButtonTextFromType. For a single-button type such as OK only the right
    /// label is non-empty, so one button is built and its callback also becomes the back-press
    /// action. autoDismiss and dismissWithInputOrTimer both set AutoDismiss: the popup closes on a
    /// press.
    /// </summary>
    public static PopupData GetMessage(eButtonType buttonType, 
        string title = null, 
        string message = null, 
        Action rightButtonCallback = null,
        Action leftButtonCallback = null,
        bool coloredButton = false,
        bool autoDismiss = true,
        bool dismissWithInputOrTimer = false)
    {
        // Worked example: CancelOK gives right = localised Ok and left = localised Cancel. Both
        // are non-empty, so the core builder sets the back press to the right callback and then
        // overwrites it with the left one. centerTextReferences is not passed and keeps its
        // default of true.
        PopupData popupData = GetMessage(title, message, 
            GetButtonTextFromType(buttonType, true), rightButtonCallback, 
            GetButtonTextFromType(buttonType, false), leftButtonCallback,
            coloredButton);
        // This is set after the core builder returns, because the string overload never touches
        // AutoDismiss.
        popupData.AutoDismiss = autoDismiss || dismissWithInputOrTimer;
        return popupData;
    }
    
    /// <summary>
    /// Both keys are localised and passed to the eButtonType overload, so autoDismiss keeps its
    /// default of true here.
    /// </summary>
    public static PopupData GetMessage(eButtonType buttonType, 
        LocalisationKey titleLocaKey, 
        LocalisationKey bodyLocaKey,
        Action rightButtonCallback = null, 
        Action leftButtonCallback = null,
        bool coloredButton = false)
    {
        return GetMessage(buttonType, titleLocaKey.Localise(), bodyLocaKey.Localise(), rightButtonCallback, leftButtonCallback, coloredButton);
    }

    /// <summary>
    /// Core text popup at SmallSize. In the plain style, the tick and cross icons are set only for
    /// non-empty labels. In the coloured style, a button is created only when its text is non-null
    /// and non-empty. centerTextReferences is taken for the callers that ask for it: the message
    /// view lays out its text alone, so it changes nothing here.
    /// </summary>
    public static PopupData GetMessage(string title, 
        string body, 
        string rightButtonText, 
        Action rightButtonCallback = null,
        string leftButtonText = null,
        Action leftButtonCallback = null,
        bool coloredButton = false,
        bool centerTextReferences = true)
    {
        // SmallSize is a vector; its x and y become the preferred width and height.
        PopupData popupData = new PopupData();
        popupData.PreferedWidth = PopupData.SmallSize.x;
        popupData.PreferedHeight = PopupData.SmallSize.y;

        PopupTopData_Generic topData = new PopupTopData_Generic();
        topData.Title = title;

        PopupBodyData_Message bodyData = new PopupBodyData_Message();
        bodyData.Text = body;

        popupData.TopData = topData;
        popupData.BodyData = bodyData;
        // Only one of the two bottom layouts is ever assigned: a plain left/right button bar, or a
        // list of coloured buttons.
        if (!coloredButton)
        {
            // Labels and callbacks are copied even when a label is null or empty. The emptiness
            // checks below then decide only the icons and the back-press action.
            PopupBottomData_LeftRightButton bottomData = new PopupBottomData_LeftRightButton();
            bottomData.RightLabel = rightButtonText;
            bottomData.LeftLabel = leftButtonText;
            bottomData.OnBtnRightPressedCallback = rightButtonCallback;
            bottomData.OnBtnLeftPressedCallback = leftButtonCallback;

            // The right side is checked first so that the left check below can override the
            // back-press action. With labels "Ok" and "Cancel", the back press ends up running
            // leftButtonCallback.
            if (!string.IsNullOrEmpty(bottomData.RightLabel))
            {
                bottomData.RightIconKey = "tick";
                popupData.OnDeviceBackPressedEvent = rightButtonCallback;
            }

            // With only a right label, as with eButtonType.OK, this block is skipped and the back
            // press stays on the right callback. With neither label, OnDeviceBackPressedEvent is
            // never set.
            if (!string.IsNullOrEmpty(bottomData.LeftLabel))
            {
                bottomData.LeftIconKey = "cross";
                popupData.OnDeviceBackPressedEvent = leftButtonCallback;
            }
            
            popupData.BottomData = bottomData;
        }
        else
        {
            var coloredButtonBottomData = new PopupBottomData_ColoredButton();
            // The confirm entry is appended first. A decline entry is then inserted at index 0, so
            // the final list order is [decline, confirm] when both exist.
            if (!string.IsNullOrEmpty(rightButtonText)) // Confirm Button
            {
                // Unlike the other coloured confirm buttons in this method's neighbours, this one
                // passes a second true; its meaning is defined by ColoredButtonData.
                coloredButtonBottomData.ButtonDataList.Add(
                    new PopupBottomData_ColoredButton.ColoredButtonData(
                        rightButtonText, 
                        PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Confirm,
                        rightButtonCallback, 
                        true,
                        true));
                popupData.OnDeviceBackPressedEvent = rightButtonCallback;
            }

            if (!string.IsNullOrEmpty(leftButtonText)) // Decline Button
            {
                // Insert(0, …) places the decline button before any confirm button already added,
                // whatever order the checks run in.
                coloredButtonBottomData.ButtonDataList.Insert(0,
                    new PopupBottomData_ColoredButton.ColoredButtonData(
                        leftButtonText, 
                        PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Decline,
                        leftButtonCallback,
                        true));
                // Assigned after the confirm branch, so when both buttons exist the back press
                // runs the decline callback.
                popupData.OnDeviceBackPressedEvent = leftButtonCallback;
            }
            
            popupData.BottomData = coloredButtonBottomData;
        }
        
        return popupData;
    }

    /// <summary>
    /// Both keys are localised before delegating to the string overload; autoDismiss sets
    /// AutoDismiss.
    /// </summary>
    public static PopupData GetMessage(string title,
        string body,
        LocalisationKey rightButtonText,
        Action rightButtonCallback = null, 
        LocalisationKey leftButtonText = default,
        Action leftButtonCallback = null, 
        bool coloredButton = false,
        bool autoDismiss = true)
    {
        // A left key left at its default is still localised. The left button appears only if that
        // localisation yields non-empty text.
        PopupData popupData = GetMessage(title, body, rightButtonText.Localise(), rightButtonCallback, 
            leftButtonText.Localise(), leftButtonCallback, coloredButton);
        popupData.AutoDismiss = autoDismiss;
        return popupData;
    }

    /// <summary>
    /// Builds the same layout as the core string GetMessage, but with an icon in the body and
    /// per-button startup delays. The delays go to the LeftRightButton activation delays or to the
    /// last ColoredButtonData argument, depending on the style.
    /// </summary>
    public static PopupData GetMessageWithIcon(string title, 
        string body,
        string rightButtonText,
        Action rightButtonCallback = null,
        float rightButtonStartupDelay = 0f,
        string leftButtonText = null,
        Action leftButtonCallback = null,
        float leftButtonStartupDelay = 0f,
        bool coloredButton = false,
        IconType iconType = IconType.None) 
    {
        PopupData popupData = new PopupData();
        popupData.PreferedWidth = PopupData.SmallSize.x;
        popupData.PreferedHeight = PopupData.SmallSize.y;

        PopupTopData_Generic topData = new PopupTopData_Generic();
        topData.Title = title;

        // The body type differs from the plain message builder; Icon carries the IconType chosen
        // by the caller.
        PopupBodyData_MessageWithIcon bodyData = new PopupBodyData_MessageWithIcon();
        bodyData.Text = body;
        bodyData.Icon = iconType;

        popupData.TopData = topData;
        popupData.BodyData = bodyData;
        if (!coloredButton)
        {
            PopupBottomData_LeftRightButton bottomData = new PopupBottomData_LeftRightButton();
            bottomData.RightLabel = rightButtonText;
            bottomData.LeftLabel = leftButtonText;
            // Delays are copied even when the matching label is empty and no button is shown. A
            // default of 0f is passed through unchanged.
            bottomData.RightActivationDelay = rightButtonStartupDelay;
            bottomData.LeftActivationDelay = leftButtonStartupDelay;
            bottomData.OnBtnRightPressedCallback = rightButtonCallback;
            bottomData.OnBtnLeftPressedCallback = leftButtonCallback;

            if (!string.IsNullOrEmpty(bottomData.RightLabel))
            {
                bottomData.RightIconKey = "tick";
                popupData.OnDeviceBackPressedEvent = rightButtonCallback;
            }

            if (!string.IsNullOrEmpty(bottomData.LeftLabel))
            {
                bottomData.LeftIconKey = "cross";
                popupData.OnDeviceBackPressedEvent = leftButtonCallback;
            }
            
            popupData.BottomData = bottomData;
        }
        else
        {
            var coloredButtonBottomData = new PopupBottomData_ColoredButton();
            if (!string.IsNullOrEmpty(rightButtonText)) // Confirm Button
            {
                // The confirm entry passes true, true and its delay, while the decline entry below
                // passes true, false and its delay. The back-press rule is the same as in
                // GetMessage: left wins when both exist.
                coloredButtonBottomData.ButtonDataList.Add(
                    new PopupBottomData_ColoredButton.ColoredButtonData(
                        rightButtonText, 
                        PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Confirm,
                        rightButtonCallback, 
                        true,
                        true,
                        rightButtonStartupDelay));
                popupData.OnDeviceBackPressedEvent = rightButtonCallback;
            }

            if (!string.IsNullOrEmpty(leftButtonText)) // Decline Button
            {
                // Inserted at index 0 so the decline button comes before the confirm button, as in
                // the other coloured layouts.
                coloredButtonBottomData.ButtonDataList.Insert(0,
                    new PopupBottomData_ColoredButton.ColoredButtonData(
                        leftButtonText, 
                        PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Decline,
                        leftButtonCallback,
                        true,
                        false,
                        leftButtonStartupDelay));
                popupData.OnDeviceBackPressedEvent = leftButtonCallback;
            }
            
            popupData.BottomData = coloredButtonBottomData;
        }
        
        return popupData;
    }
    
    public static PopupData GetMessageWithIcon(string title, 
        string body, 
        LocalisationKey rightButtonText,
        Action rightButtonCallback = null,
        LocalisationKey leftButtonText = default,
        Action leftButtonCallback = null,
        bool coloredButton = false,
        IconType iconType = IconType.None)
    {
        // Both delays are fixed at 0f, so this overload never delays button activation.
        return GetMessageWithIcon(title, body, rightButtonText.Localise(), rightButtonCallback, 0f,
            leftButtonText.Localise(), leftButtonCallback, 0f, coloredButton, iconType);
    }
    
    /// <summary>
    /// Labels come from GetButtonTextFromType. For single-button types the left text is empty, so
    /// only a confirm button is built.
    /// </summary>
    public static PopupData GetPictureBase(eButtonType buttonType, 
        string title, 
        string topText,
        string bottomText,
        Action rightButtonCallback = null,
        Action leftButtonCallback = null)
    {
        return GetPictureBase(title, topText, bottomText, 
            GetButtonTextFromType(buttonType, true), rightButtonCallback, 
            GetButtonTextFromType(buttonType, false), leftButtonCallback);
    }
    
    /// <summary>
    /// Shared base for every GetPicture overload. It sets LargeSize, the title, the optional top
    /// and bottom labels and the buttons, but never sets an image source. The callers fill in
    /// ImageSourceType and the image afterwards.
    /// </summary>
    public static PopupData GetPictureBase(string title, 
        string topText,
        string bottomText,
        string rightButtonText = null, 
        Action rightButtonCallback = null,
        string leftButtonText = null,
        Action leftButtonCallback = null)
    {
        PopupData popupData = new PopupData();
        popupData.PreferedWidth = PopupData.LargeSize.x;
        popupData.PreferedHeight = PopupData.LargeSize.y;

        PopupTopData_Generic topData = new PopupTopData_Generic();
        topData.Title = title;
        popupData.TopData = topData;

        PopupBodyData_Picture bodyData = new PopupBodyData_Picture();
        // A label and its sizing are set only for non-empty text. Otherwise the body keeps
        // PopupBodyData_Picture's own defaults for that area.
        if (!string.IsNullOrEmpty(topText))
        {
            bodyData.TopLabel = topText;
            bodyData.TopAreaPreferredHeight = 80;
            bodyData.TopLabelMaxFontSize = 45;
        }
        
        if (!string.IsNullOrEmpty(bottomText))
        {
            bodyData.BottomLabel = bottomText;
            bodyData.BottomAreaPreferredHeight = 80;
            bodyData.BottomLabelMaxFontSize = 45;
        }
        
        popupData.BodyData = bodyData;

        // Buttons are always coloured here, with no plain style option. The coloured branch runs
        // if either text is non-empty; for example, only a right text gives a one-entry list with
        // a back press on the right callback.
        if (!string.IsNullOrEmpty(rightButtonText) || !string.IsNullOrEmpty(leftButtonText))
        {
            var coloredButtonBottomData = new PopupBottomData_ColoredButton();
            if (!string.IsNullOrEmpty(rightButtonText)) // Confirm Button
            {
                coloredButtonBottomData.ButtonDataList.Add(
                    new PopupBottomData_ColoredButton.ColoredButtonData(
                        rightButtonText, 
                        PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Confirm,
                        rightButtonCallback, 
                        true));
                popupData.OnDeviceBackPressedEvent = rightButtonCallback;
            }

            if (!string.IsNullOrEmpty(leftButtonText)) // Decline Button
            {
                coloredButtonBottomData.ButtonDataList.Insert(0,
                    new PopupBottomData_ColoredButton.ColoredButtonData(
                        leftButtonText, 
                        PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Decline,
                        leftButtonCallback,
                        true));
                popupData.OnDeviceBackPressedEvent = leftButtonCallback;
            }
            
            popupData.BottomData = coloredButtonBottomData;
        }
        else
        {
            // With no button text at all, an empty left/right bar is used as the bottom and no
            // back-press action is set.
            PopupBottomData_LeftRightButton buttonBottomData = new PopupBottomData_LeftRightButton();
            
            popupData.BottomData = buttonBottomData;
        }
        
        return popupData;
    }
    
    /// <summary>
    /// ExtraSmallSize with the White theme. No TopData is assigned, so this popup has no title part
    /// from this builder.
    /// </summary>
    public static PopupData GetPurchasePrompt(string bodyText,
        ShopItem.Types.eCostType costType,
        int price, 
        string rightButtonText,
        Action rightButtonCallback,
        string leftButtonText,
        Action leftButtonCallback)
    {
        PopupData popupData = new PopupData();
        popupData.PreferedWidth = PopupData.ExtraSmallSize.x;
        popupData.PreferedHeight = PopupData.ExtraSmallSize.y;
        popupData.VisualStyle = PopupData.Style.eTheme.White;

        // The cost is described by an eCostType enum here; the overload below uses a currency
        // image string instead.
        PopupBodyData_Purchase bodyData = new PopupBodyData_Purchase();
        bodyData.BodyText = bodyText;
        bodyData.CostType = costType;
        bodyData.Price = price;

        popupData.BodyData = bodyData;

        // If both texts are empty, BottomData is left unassigned rather than given an empty button
        // bar as in GetPictureBase.
        if (!string.IsNullOrEmpty(rightButtonText) || !string.IsNullOrEmpty(leftButtonText))
        {
            var coloredButtonBottomData = new PopupBottomData_ColoredButton();
            if (!string.IsNullOrEmpty(rightButtonText)) // Confirm Button
            {
                coloredButtonBottomData.ButtonDataList.Add(
                    new PopupBottomData_ColoredButton.ColoredButtonData(
                        rightButtonText, 
                        PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Confirm,
                        rightButtonCallback, 
                        true));
                popupData.OnDeviceBackPressedEvent = rightButtonCallback;
            }

            if (!string.IsNullOrEmpty(leftButtonText)) // Decline Button
            {
                coloredButtonBottomData.ButtonDataList.Insert(0,
                    new PopupBottomData_ColoredButton.ColoredButtonData(
                        leftButtonText, 
                        PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Decline,
                        leftButtonCallback,
                        true));
                popupData.OnDeviceBackPressedEvent = leftButtonCallback;
            }
            
            popupData.BottomData = coloredButtonBottomData;
        }
        
        return popupData;
    }

    
    
    /// <summary>
    /// Same as the cost-type overload except that VisualStyle is not set and the body gets
    /// CurrencyIconUrl instead of a CostType.
    /// </summary>
    public static PopupData GetPurchasePrompt(string bodyText,
        string currencyImg,
        int price, 
        string rightButtonText,
        Action rightButtonCallback,
        string leftButtonText,
        Action leftButtonCallback)
    {
        PopupData popupData = new PopupData();
        popupData.PreferedWidth = PopupData.ExtraSmallSize.x;
        popupData.PreferedHeight = PopupData.ExtraSmallSize.y;

        PopupBodyData_Purchase bodyData = new PopupBodyData_Purchase();
        bodyData.BodyText = bodyText;
        // currencyImg is stored as given; nothing here checks or resolves it.
        bodyData.CurrencyIconUrl = currencyImg;
        bodyData.Price = price;

        popupData.BodyData = bodyData;

        if (!string.IsNullOrEmpty(rightButtonText) || !string.IsNullOrEmpty(leftButtonText))
        {
            var coloredButtonBottomData = new PopupBottomData_ColoredButton();
            if (!string.IsNullOrEmpty(rightButtonText)) // Confirm Button
            {
                coloredButtonBottomData.ButtonDataList.Add(
                    new PopupBottomData_ColoredButton.ColoredButtonData(
                        rightButtonText, 
                        PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Confirm,
                        rightButtonCallback, 
                        true));
                popupData.OnDeviceBackPressedEvent = rightButtonCallback;
            }

            if (!string.IsNullOrEmpty(leftButtonText)) // Decline Button
            {
                coloredButtonBottomData.ButtonDataList.Insert(0,
                    new PopupBottomData_ColoredButton.ColoredButtonData(
                        leftButtonText, 
                        PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Decline,
                        leftButtonCallback,
                        true));
                popupData.OnDeviceBackPressedEvent = leftButtonCallback;
            }
            
            popupData.BottomData = coloredButtonBottomData;
        }
        
        return popupData;
    }
    /// <summary>
    /// Builds a titled purchase popup with one confirm button. onCancel is used both for the
    /// title's close button and for the device back press, so both paths run the same action.
    /// </summary>
    public static PopupData GetPurchasePrompt(string title,
        string body,
        ShopItem item,
        ShopItem.Types.eCostType costType,
        int price, 
        string ButtonText,
        Action onConfirm,
        Action onCancel = null)
    {
        // The size is fixed at 1286×856, not taken from a PopupData size preset. GetItemReplace
        // uses the same figures.
        return new PopupData
        {
            VisualStyle = PopupData.Style.eTheme.White,
            PreferedWidth = 1286,
            PreferedHeight = 856,
            OnDeviceBackPressedEvent = onCancel,
            TopData = new PopupTopData_Generic
            {
                Title = title, 
                CloseButtonCallback = onCancel, 
                ShowCloseButton = true
            },
            BodyData = new PopupBodyData_Purchase()
            {
                Item = item,
                BodyText = body,
                CostType = costType,
                Price  =price,
            },
            BottomData = new PopupBottomData_ColoredButton
            {
                ButtonDataList = new List<PopupBottomData_ColoredButton.ColoredButtonData>
                {
                    new PopupBottomData_ColoredButton.ColoredButtonData(
                        ButtonText, PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Confirm,
                        onConfirm,
                        true,
                        false
                    )
                }
            }
        };
        
    }

    /// <summary>
    /// Both buttons are always created, whatever the key values. The keys are passed straight to
    /// ColoredButtonData, while bodyText is localised first.
    /// </summary>
    public static PopupData GetEquipPrompt(LocalisationKey bodyText, 
        LocalisationKey rightButtonText, 
        LocalisationKey leftButtonText, 
        Action rightButtonCallback, 
        Action leftButtonCallback = null)
    {
        // The width comes from ExtraSmallSize, but the height is fixed at 300.
        var popupData = new PopupData
        {
            PreferedWidth = PopupData.ExtraSmallSize.x,
            PreferedHeight = 300,
            VisualStyle = PopupData.Style.eTheme.White,
            BodyData = new PopupBodyData_EquipPrompt()
            {
                BodyText = bodyText.Localise()
            }            
        };
        
        // The collection initializer adds to the ButtonDataList that the object already has,
        // rather than replacing it.
        var bottomData = new PopupBottomData_ColoredButton
        {
            ButtonDataList =
            {
                new PopupBottomData_ColoredButton.ColoredButtonData(
                    rightButtonText, 
                    PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Confirm,
                    rightButtonCallback,
                    true,
                    false)
            }
        };
       
        popupData.OnDeviceBackPressedEvent = rightButtonCallback;
        

        // Inserted at index 0, so the final order is [decline, confirm].
        bottomData.ButtonDataList.Insert(0, 
            new PopupBottomData_ColoredButton.ColoredButtonData(
                leftButtonText, 
                PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Decline,
                leftButtonCallback,
                true,
                false));
        popupData.OnDeviceBackPressedEvent = leftButtonCallback;

        popupData.BottomData = bottomData;
        
        return popupData;
    }

    /// <summary>
    /// The URL overload. The cast of BodyData succeeds because GetPictureBase always assigns a
    /// PopupBodyData_Picture.
    /// </summary>
    public static PopupData GetPicture(string title, 
        string topText,
        string bottomText, 
        string url, 
        string rightButtonText = null,
        Action rightButtonCallback = null,
        string leftButtonText = null,
        Action leftButtonCallback = null)
    {
        PopupData popupData = GetPictureBase(title, topText, bottomText, 
            rightButtonText, rightButtonCallback, leftButtonText, leftButtonCallback);

        PopupBodyData_Picture bodyData = popupData.BodyData as PopupBodyData_Picture;
        // Only the source type and Url are changed; the labels and buttons from GetPictureBase
        // stay as they were.
        bodyData.ImageSourceType = PopupBodyData_Picture.eImageSourceType.Url;
        bodyData.Url = url;

        return popupData;
    }
    
    /// <summary>
    /// topText is passed as null, so mainText becomes the bottom label and the top area keeps its
    /// defaults.
    /// </summary>
    public static PopupData GetPicture(eButtonType buttonType,     
        string title, 
        string mainText,
        string url, 
        Action rightButtonCallback = null,
        Action leftButtonCallback = null)
    {
        return GetPicture(title, null, mainText, url, 
            GetButtonTextFromType(buttonType, true), rightButtonCallback,
            GetButtonTextFromType(buttonType, false), leftButtonCallback);
    }

    /// <summary>
    /// The Texture2D overload. It sets the Texture source and stores the texture reference for the
    /// body to display.
    /// </summary>
    public static PopupData GetPicture(string title, 
        string topText,
        string bottomText, 
        Texture2D texture, 
        string rightButtonText = null,
        Action rightButtonCallback = null,
        string leftButtonText = null,
        Action leftButtonCallback = null)
    {
        PopupData popupData = GetPictureBase(title, topText, bottomText, 
            rightButtonText, rightButtonCallback, leftButtonText, leftButtonCallback);

        PopupBodyData_Picture bodyData = popupData.BodyData as PopupBodyData_Picture;
        bodyData.ImageSourceType = PopupBodyData_Picture.eImageSourceType.Texture;
        bodyData.Texture = texture;

        return popupData;
    }
    
    /// <summary>
    /// Like the URL short form: mainText goes to the bottom label and the labels come from the
    /// button type.
    /// </summary>
    public static PopupData GetPicture(eButtonType buttonType, 
        string title, 
        string mainText, 
        Texture2D texture, 
        Action rightButtonCallback = null,
        Action leftButtonCallback = null)
    {
        return GetPicture(title, null, mainText, texture, 
            GetButtonTextFromType(buttonType, true), rightButtonCallback,
            GetButtonTextFromType(buttonType, false), leftButtonCallback);
    }

    /// <summary>
    /// The local WebP overload. It stores the WebPImageSO in the body with the LocalWebPImage
    /// source type.
    /// </summary>
    public static PopupData GetPicture(string title, 
        string topText, 
        string bottomText, 
        WebPImageSO webPImage,
        string rightButtonText = null,
        Action rightButtonCallback = null, 
        string leftButtonText = null,
        Action leftButtonCallback = null)
    {
        PopupData popupData = GetPictureBase(title, topText, bottomText, 
            rightButtonText, rightButtonCallback, leftButtonText, leftButtonCallback);

        PopupBodyData_Picture bodyData = popupData.BodyData as PopupBodyData_Picture;
        bodyData.ImageSourceType = PopupBodyData_Picture.eImageSourceType.LocalWebPImage;
        bodyData.WebPImage = webPImage;

        return popupData;
    }
    
    /// <summary>
    /// Short form of the WebP overload, with topText left null.
    /// </summary>
    public static PopupData GetPicture(eButtonType buttonType, 
        string title, 
        string mainText, 
        WebPImageSO webPImage, 
        Action rightButtonCallback = null,
        Action leftButtonCallback = null)
    {
        return GetPicture(title, null, mainText, webPImage, 
            GetButtonTextFromType(buttonType, true), rightButtonCallback,
            GetButtonTextFromType(buttonType, false), leftButtonCallback);
    }
    
    /// <summary>
    /// The shop item overload. The image comes from the item, and ImageScale 0.75 shrinks it, as in
    /// the other shop item and reward bodies.
    /// </summary>
    public static PopupData GetPicture(string title, 
        string topText, 
        string bottomText, 
        ShopItem shopItem, 
        string rightButtonText = null,
        Action rightButtonCallback = null,
        string leftButtonText = null, 
        Action leftButtonCallback = null)
    {
        PopupData popupData = GetPictureBase(title, topText, bottomText, 
            rightButtonText, rightButtonCallback, leftButtonText, leftButtonCallback);

        PopupBodyData_Picture bodyData = popupData.BodyData as PopupBodyData_Picture;
        bodyData.ImageSourceType = PopupBodyData_Picture.eImageSourceType.ShopItem;
        bodyData.ShopItem = shopItem;
        bodyData.ImageScale = 0.75f;

        return popupData;
    }
    
    /// <summary>
    /// Short form of the shop item overload; labels come from GetButtonTextFromType.
    /// </summary>
    public static PopupData GetPicture(eButtonType buttonType, 
        string title, 
        string mainText,
        ShopItem shopItem, 
        Action rightButtonCallback = null,
        Action leftButtonCallback = null)
    {
        return GetPicture(title, null, mainText, shopItem, 
            GetButtonTextFromType(buttonType, true), rightButtonCallback,
            GetButtonTextFromType(buttonType, false), leftButtonCallback);
    }
    
    /// <summary>
    /// Turns a dictionary entry into a callback. The entry's key string is decoded once, when the
    /// popup is built, into a UnityAction, with the local event handler passed to the decoder.
    /// </summary>
    private static Action ParseAction( string bindingAddress, IDictionary<string, System.Object> data, Action<string, IDictionary<string, object>> lLocalEventHandler = null)
    {
        string leftActionKey;
        data.GetValidEntry(bindingAddress, out leftActionKey);
        // The as cast yields null when the decoder returns nothing or a different type, instead of
        // throwing.
        UnityEngine.Events.UnityAction unityAction =
            global::Experimental.DataConverterStore.Decode(typeof(UnityEngine.Events.UnityAction), leftActionKey, lLocalEventHandler)
                as UnityEngine.Events.UnityAction;
        // The wrapper is never null, even when decoding failed; invoking it then does nothing.
        // Callers that test the returned Action for null therefore always see a value.
        return () => { unityAction?.Invoke(); };
    }
    
    /// <summary>
    /// The dictionary-driven counterpart of the core string GetMessage. It reads title, body,
    /// left_button_action, right_button_action, left_button_text, right_button_text and
    /// colored_button, then applies the same button and back-press rules.
    /// </summary>
    public static PopupData GetMessage(IDictionary<string, System.Object> popupParams, Action<string, IDictionary<string, object>> lLocalEventHandler = null)
    {
        PopupData popupData = new PopupData();
        popupData.PreferedWidth = PopupData.SmallSize.x;
        popupData.PreferedHeight = PopupData.SmallSize.y;

        PopupTopData_Generic topData = new PopupTopData_Generic();
        // GetValidEntry writes straight into the field through out, so the title stays whatever
        // the extension assigns when the entry is absent.
        popupParams.GetValidEntry("title", out topData.Title);

        PopupBodyData_Message bodyData = new PopupBodyData_Message();
        popupParams.GetValidEntry("body", out bodyData.Text);

        popupData.TopData = topData;
        popupData.BodyData = bodyData;
        
        // Both callbacks are decoded before the texts are read, and they are built even for
        // buttons that turn out to have no label.
        var leftButtonCallback = ParseAction("left_button_action", popupParams, lLocalEventHandler);
        var rightButtonCallback = ParseAction("right_button_action", popupParams, lLocalEventHandler);

        // The "" initialisers are always replaced, because an out argument must be assigned by
        // GetValidEntry.
        string leftButtonText = "";
        popupParams.GetValidEntry("left_button_text", out leftButtonText);
        string rightButtonText = "";
        popupParams.GetValidEntry("right_button_text", out rightButtonText);

        bool coloredButton = false;
        // When colored_button is present it chooses the coloured layout; otherwise the extension's
        // output decides.
        popupParams.GetValidEntry("colored_button", out coloredButton);
        if (!coloredButton)
        {
            PopupBottomData_LeftRightButton bottomData = new PopupBottomData_LeftRightButton();
            bottomData.RightLabel = rightButtonText;
            bottomData.LeftLabel = leftButtonText;
            bottomData.OnBtnRightPressedCallback = rightButtonCallback;
            bottomData.OnBtnLeftPressedCallback = leftButtonCallback;

            if (!string.IsNullOrEmpty(bottomData.RightLabel))
            {
                bottomData.RightIconKey = "tick";
                popupData.OnDeviceBackPressedEvent = rightButtonCallback;
            }

            // Because the ParseAction wrappers are never null, the back press always gets a
            // callable action once a label exists. It may do nothing if the key did not decode.
            if (!string.IsNullOrEmpty(bottomData.LeftLabel))
            {
                bottomData.LeftIconKey = "cross";
                popupData.OnDeviceBackPressedEvent = leftButtonCallback;
            }
            
            popupData.BottomData = bottomData;
        }
        else
        {
            var coloredButtonBottomData = new PopupBottomData_ColoredButton();
            if (!string.IsNullOrEmpty(rightButtonText)) // Confirm Button
            {
                coloredButtonBottomData.ButtonDataList.Add(
                    new PopupBottomData_ColoredButton.ColoredButtonData(
                        rightButtonText, 
                        PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Confirm,
                        rightButtonCallback, 
                        true));
                popupData.OnDeviceBackPressedEvent = rightButtonCallback;
            }

            if (!string.IsNullOrEmpty(leftButtonText)) // Decline Button
            {
                // Inserted at index 0, giving the same [decline, confirm] order as the typed
                // builders.
                coloredButtonBottomData.ButtonDataList.Insert(0,
                    new PopupBottomData_ColoredButton.ColoredButtonData(
                        leftButtonText, 
                        PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Decline,
                        leftButtonCallback,
                        true));
                popupData.OnDeviceBackPressedEvent = leftButtonCallback;
            }
            
            popupData.BottomData = coloredButtonBottomData;
        }
        
        return popupData;
    }

    /// <summary>
    /// Dictionary-driven picture popup. It reads title, top_text, bottom_text and image_type, plus
    /// an image entry chosen by image_type, and then the same button entries as GetMessage(dict).
    /// </summary>
    public static PopupData GetPicture(IDictionary<string, System.Object> popupParams, Action<string, IDictionary<string, object>> lLocalEventHandler = null)
    {
        PopupData popupData = new PopupData();
        popupData.PreferedWidth = PopupData.LargeSize.x;
        popupData.PreferedHeight = PopupData.LargeSize.y;

        PopupTopData_Generic topData = new PopupTopData_Generic();
        popupParams.GetValidEntry("title", out topData.Title);
        popupData.TopData = topData;

        PopupBodyData_Picture bodyData = new PopupBodyData_Picture();
        // The text labels follow the same rule as GetPictureBase: set with height 80 and max font
        // 45 only when non-empty.
        string topText = "";
        popupParams.GetValidEntry("top_text", out topText);
        if (!string.IsNullOrEmpty(topText))
        {
            bodyData.TopLabel = topText;
            bodyData.TopAreaPreferredHeight = 80;
            bodyData.TopLabelMaxFontSize = 45;
        }
        
        string bottomText = ""; 
        popupParams.GetValidEntry("bottom_text", out bottomText);
        if (!string.IsNullOrEmpty(bottomText))
        {
            bodyData.BottomLabel = bottomText;
            bodyData.BottomAreaPreferredHeight = 80;
            bodyData.BottomLabelMaxFontSize = 45;
        }
        
        // image_type must name an eImageSourceType member, because Enum.Parse throws
        // ArgumentException for empty or unknown text.
        string imageType = "";
        popupParams.GetValidEntry("image_type", out imageType);
        
        
        // A parsed value with no case below leaves ImageSourceType and the image fields at their
        // defaults.
        switch((PopupBodyData_Picture.eImageSourceType) System.Enum.Parse(typeof(PopupBodyData_Picture.eImageSourceType), imageType))
        {
            case PopupBodyData_Picture.eImageSourceType.Url:
                bodyData.ImageSourceType = PopupBodyData_Picture.eImageSourceType.Url;
                // In the Url case the address is read from the sprite_key entry.
                popupParams.GetValidEntry("sprite_key", out bodyData.Url);
                
                break;
            case PopupBodyData_Picture.eImageSourceType.Texture:
                bodyData.ImageSourceType = PopupBodyData_Picture.eImageSourceType.Texture;
                break;
            case PopupBodyData_Picture.eImageSourceType.LocalWebPImage:
                bodyData.ImageSourceType = PopupBodyData_Picture.eImageSourceType.Url;
                popupParams.GetValidEntry("webp_address", out bodyData.Url);

                break;
            // The shop item is looked up synchronously by shopitem_id, and the same 0.75 scale as
            // the typed shop item overload is applied.
            case PopupBodyData_Picture.eImageSourceType.ShopItem:
                bodyData.ImageSourceType = PopupBodyData_Picture.eImageSourceType.ShopItem;
                string shopItemId = "";
                popupParams.GetValidEntry("shopitem_id", out shopItemId);
                ShopItem shopItem = GARRAREX.Services.Shop.GetItemSync(shopItemId);
                bodyData.ShopItem = shopItem;
                bodyData.ImageScale = 0.75f;
                break;
        }
        
        popupData.BodyData = bodyData;

   
        // Both actions are decoded even if their buttons end up hidden.
        var leftButtonCallback =  ParseAction("left_button_action", popupParams, lLocalEventHandler);       
        var rightButtonCallback =  ParseAction("right_button_action", popupParams, lLocalEventHandler);       
        

        string leftButtonText = "";
        popupParams.GetValidEntry("left_button_text", out leftButtonText);
        string rightButtonText = "";
        popupParams.GetValidEntry("right_button_text", out rightButtonText);

        // Same rule as GetPictureBase: coloured buttons when either text is non-empty, otherwise
        // an empty left/right bar and no back-press action.
        if (!string.IsNullOrEmpty(rightButtonText) || !string.IsNullOrEmpty(leftButtonText))
        {
            var coloredButtonBottomData = new PopupBottomData_ColoredButton();
            if (!string.IsNullOrEmpty(rightButtonText)) // Confirm Button
            {
                coloredButtonBottomData.ButtonDataList.Add(
                    new PopupBottomData_ColoredButton.ColoredButtonData(
                        rightButtonText, 
                        PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Confirm,
                        rightButtonCallback, 
                        true));
                popupData.OnDeviceBackPressedEvent = rightButtonCallback;
            }

            if (!string.IsNullOrEmpty(leftButtonText)) // Decline Button
            {
                coloredButtonBottomData.ButtonDataList.Insert(0,
                    new PopupBottomData_ColoredButton.ColoredButtonData(
                        leftButtonText, 
                        PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Decline,
                        leftButtonCallback,
                        true));
                popupData.OnDeviceBackPressedEvent = leftButtonCallback;
            }
            
            popupData.BottomData = coloredButtonBottomData;
        }
        else
        {
            PopupBottomData_LeftRightButton buttonBottomData = new PopupBottomData_LeftRightButton();
            
            popupData.BottomData = buttonBottomData;
        }
        
        return popupData;
    }
    
     /// <summary>
     /// Does not build a PopupData. It pushes the purchase panel at once, wires its button
     /// callback, configures it and returns null, so callers must not expect a popup to show.
     /// </summary>
     public static PopupData GetPurchase(
        IDictionary<string, System.Object> popupParams,
        Action<string, IDictionary<string, object>> lLocalEventHandler = null)
        {
            // The panel is pushed before the handler and setup are attached. Both are applied to
            // the returned instance right after.
            GARRAREX.UI.Panels.Panel_PurchaseItem panelPurchase = UIManager.Push<GARRAREX.UI.Panels.Panel_PurchaseItem>(null, eShowType.SHOW, GARRAREX.UI.Panels.eLetterboxStyle.NONE, "");

            int price = 0;
            ShopItem.Types.eCostType costType = ShopItem.Types.eCostType.Free;
            // price starts at 0 and costType at Free. costType changes only if a cost_type entry
            // exists.
            popupParams.GetValidEntry("purchase_price", out price);

            // Both actions come from ParseAction, which never returns null, so the null checks in
            // the handler below always pass.
            var onPurchaseAction =  ParseAction("on_purchase_action", popupParams, lLocalEventHandler);
            var onCancelAction =  ParseAction("on_cancel_action", popupParams, lLocalEventHandler);
            
            
            // state true means purchase, false means cancel. Each branch runs its action first and
            // then pops Panel_PurchaseItem, so the action runs while the panel is still on the
            // stack.
            panelPurchase.buttonPressCallback += (state) =>
            {
                LogService.Log("state " + state);

                if (state)
                {
                    if (onPurchaseAction != null)
                    {
                        onPurchaseAction.Invoke();
                        UIManager.Pop<Panel_PurchaseItem>();
                    }
                }
                else if (onCancelAction != null)
                {
                    onCancelAction.Invoke();
                    UIManager.Pop<Panel_PurchaseItem>();
                }
                
            };

            // The entry is converted with ToString and parsed by name, so any value whose text is
            // not an eCostType member makes Enum.Parse throw.
            if (popupParams.ContainsKey("cost_type"))
            {
                costType = (ShopItem.Types.eCostType) Enum.Parse(typeof(ShopItem.Types.eCostType), popupParams["cost_type"].ToString());
            }
            
            // Setup runs last, with the localised confirmation text, the price read above and the
            // cost type.
            panelPurchase.Setup(Localisation.GetText("AreYouSurePurchase"), price, costType);
            

            // Callers get null; the pushed panel is the only result.
            return null;
        }

        /// <summary>
        /// Reward popup for daily gems with fixed localised texts and a local gem image. The only
        /// input used from popupParams is done_action.
        /// </summary>
        public static PopupData GetRewardGems(
        IDictionary<string, System.Object> popupParams,
        Action<string, IDictionary<string, object>> lLocalEventHandler = null)
    {
        PopupData popupData = new PopupData();
        popupData.PreferedWidth = PopupData.LargeSize.x;
        popupData.PreferedHeight = PopupData.LargeSize.y;
        // Scale tweens are used both for showing and hiding.
        popupData.ShowTween = PopupData.eShowTween.Scale;
        popupData.HideTween = PopupData.eHideTween.Scale;

        PopupTopData_Generic topData = new PopupTopData_Generic();
        topData.Title = Localisation.GetText("DailyGems");
        
        PopupBodyData_Picture bodyData = new PopupBodyData_Picture();
        bodyData.BottomLabel = Localisation.GetText("DailyGemRewardComplete");
        bodyData.BottomAreaPreferredHeight = 80;
        bodyData.BottomLabelMaxFontSize = 40;
        bodyData.ImageSourceType = PopupBodyData_Picture.eImageSourceType.Url;
        // The image comes from a fixed local path with the Url source type; ShowAura and the 500
        // image height are layout settings for the body.
        bodyData.Url = "local://Common/gem_pile";
        bodyData.ImageScale = 0.75f;
        bodyData.ImageAreaPreferredHeight = 500;
        bodyData.ShowAura = true;
        
        // Decoded by ParseAction, so the Done button and the back press always receive a non-null
        // action.
        var rightButtonCallback =  ParseAction("done_action", popupParams, lLocalEventHandler);

        PopupBottomData_LeftRightButton bottomData = new PopupBottomData_LeftRightButton();
        // SetupLabel is given eButtonType.Done; only the right-side button is wired, through
        // OnBtnRightPressedCallback.
        bottomData.SetupLabel(eButtonType.Done);
        bottomData.OnBtnRightPressedCallback = rightButtonCallback;
        // The back press runs the same action as Done.
        popupData.OnDeviceBackPressedEvent = rightButtonCallback;
        
        popupData.TopData = topData;
        popupData.BodyData = bodyData;
        popupData.BottomData = bottomData;

        return popupData;
    }
    
    /// <summary>
    /// Like GetPurchase, this pushes Panel_AwardItem directly, hands it the whole parameter
    /// dictionary and returns null. lLocalEventHandler is not used.
    /// </summary>
    public static PopupData GetRewardItemsPanel(
        IDictionary<string, System.Object> popupParams,
        Action<string, IDictionary<string, object>> lLocalEventHandler = null)
    {
        GARRAREX.UI.Panels.Panel_AwardItem panel = UIManager.Push<GARRAREX.UI.Panels.Panel_AwardItem>(null, eShowType.SHOW, GARRAREX.UI.Panels.eLetterboxStyle.NONE, "");
        panel.Initialise(popupParams);
        return null;
    }
    
    /// <summary>
    /// Small loading popup with a picture body in loading mode and the body text as its bottom
    /// label.
    /// </summary>
    public static PopupData GetLoading(string title, string body)
    {
        PopupData popupData = new PopupData();
        popupData.PreferedWidth = PopupData.SmallSize.x;
        popupData.PreferedHeight = PopupData.SmallSize.y;

        PopupTopData_Generic topData = new PopupTopData_Generic();
        topData.Title = title;
        
        PopupBodyData_Picture bodyData = new PopupBodyData_Picture();
        bodyData.ImageAreaPreferredHeight = 260;
        // IsLoadingPanel is set without any ImageSourceType, so the image area of 260 is left to
        // the loading display.
        bodyData.IsLoadingPanel = true;
        bodyData.BottomLabel = body;
        bodyData.BottomLabelMaxFontSize = 50;
        bodyData.BottomAreaPreferredHeight = 80;
        
        // The bottom part is an empty left/right bar with no labels or callbacks, and no
        // back-press action is set. Closing it is left to the caller.
        PopupBottomData_LeftRightButton bottomData = new PopupBottomData_LeftRightButton();
        
        popupData.TopData = topData;
        popupData.BodyData = bodyData;
        popupData.BottomData = bottomData;

        return popupData;
    }
    
    /// <summary>
    /// Trophy popup with a fixed trophy image from the content URL. The caller's action runs
    /// through OnDismissEvent rather than through the button.
    /// </summary>
    public static PopupData GetTrophy(string title, string body, Action onDismiss)
    {
        PopupData popupData = new PopupData();
        popupData.PreferedWidth = PopupData.LargeSize.x;
        popupData.PreferedHeight = PopupData.LargeSize.y;
        popupData.ShowTween = PopupData.eShowTween.Scale;
        popupData.HideTween = PopupData.eHideTween.Scale;
        // onDismiss is the only caller action; neither the OK button below nor the back press
        // receives it.
        popupData.OnDismissEvent = onDismiss;

        PopupTopData_Generic topData = new PopupTopData_Generic();
        topData.Title = title;
        
        PopupBodyData_Picture bodyData = new PopupBodyData_Picture();
        bodyData.BottomLabel = body;
        bodyData.BottomAreaPreferredHeight = 200;
        bodyData.BottomLabelMaxFontSize = 40;
        bodyData.ImageSourceType = PopupBodyData_Picture.eImageSourceType.Url;
        // The image address is built by Globals.ContentDataURL from a fixed relative path.
        bodyData.Url = Globals.ContentDataURL("popups/challenge_trophy.webp");
        bodyData.ImageScale = 0.85f;
        bodyData.ImageAreaPreferredHeight = 350;
        
        // One confirm button with a localised Ok label, a null callback, true, false and 0 as its
        // remaining arguments.
        PopupBottomData_ColoredButton bottomData = new PopupBottomData_ColoredButton();
        bottomData.ButtonDataList.Add(new PopupBottomData_ColoredButton.ColoredButtonData(
            LocalisationKeys.Ok.Localise(), 
            PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Confirm,
            null,
            true,
            false,
            0));

        popupData.TopData = topData;
        popupData.BodyData = bodyData;
        popupData.BottomData = bottomData;

        return popupData;
    }

    /// <summary>
    /// Same layout and texts as GetRewardGems, but the Done action is passed in directly instead of
    /// being decoded from a dictionary.
    /// </summary>
    public static PopupData GetRewardReceivedGems(Action onDonePressed = null)
    {
        PopupData popupData = new PopupData();
        popupData.PreferedWidth = PopupData.LargeSize.x;
        popupData.PreferedHeight = PopupData.LargeSize.y;
        popupData.ShowTween = PopupData.eShowTween.Scale;
        popupData.HideTween = PopupData.eHideTween.Scale;

        PopupTopData_Generic topData = new PopupTopData_Generic();
        topData.Title = Localisation.GetText("DailyGems");
        
        PopupBodyData_Picture bodyData = new PopupBodyData_Picture();
        bodyData.BottomLabel = Localisation.GetText("DailyGemRewardComplete");
        bodyData.BottomAreaPreferredHeight = 80;
        bodyData.BottomLabelMaxFontSize = 40;
        bodyData.ImageSourceType = PopupBodyData_Picture.eImageSourceType.Url;
        bodyData.Url = "local://Common/gem_pile";
        bodyData.ImageScale = 0.75f;
        bodyData.ImageAreaPreferredHeight = 500;
        bodyData.ShowAura = true;
        
        PopupBottomData_LeftRightButton bottomData = new PopupBottomData_LeftRightButton();
        bottomData.SetupLabel(eButtonType.Done);
        bottomData.OnBtnRightPressedCallback = onDonePressed;
        // onDonePressed may be null by default, in which case both the button and the back press
        // carry a null action.
        popupData.OnDeviceBackPressedEvent = onDonePressed;

        popupData.TopData = topData;
        popupData.BodyData = bodyData;
        popupData.BottomData = bottomData;

        return popupData;
    }

    /// <summary>
    /// Reward popup for a single shop item: the item supplies the picture and its Name the bottom
    /// label.
    /// </summary>
    public static PopupData GetRewardReceivedItem(ShopItem shopItem, Action OnDonePressed)
    {
        PopupData popupData = new PopupData();
        popupData.PreferedWidth = PopupData.LargeSize.x;
        popupData.PreferedHeight = PopupData.LargeSize.y;
        popupData.ShowTween = PopupData.eShowTween.Scale;
        popupData.HideTween = PopupData.eHideTween.Scale;

        PopupTopData_Generic topData = new PopupTopData_Generic();
        topData.Title = Localisation.GetText("RewardItemFound");
        
        PopupBodyData_Picture bodyData = new PopupBodyData_Picture();
        // shopItem must be non-null, or reading Name throws NullReferenceException before the
        // popup is built.
        bodyData.BottomLabel = shopItem.Name;
        bodyData.BottomAreaPreferredHeight = 80;
        bodyData.BottomLabelMaxFontSize = 40;
        bodyData.ImageSourceType = PopupBodyData_Picture.eImageSourceType.ShopItem;
        bodyData.ShopItem = shopItem;
        bodyData.ImageScale = 0.75f;
        bodyData.ImageAreaPreferredHeight = 500;
        bodyData.ShowAura = true;
        
        PopupBottomData_LeftRightButton bottomData = new PopupBottomData_LeftRightButton();
        bottomData.SetupLabel(eButtonType.Done);
        bottomData.OnBtnRightPressedCallback = OnDonePressed;
        popupData.OnDeviceBackPressedEvent = OnDonePressed;

        popupData.TopData = topData;
        popupData.BodyData = bodyData;
        popupData.BottomData = bottomData;

        return popupData;
    }
    
    /// <summary>
    /// Gift popup with a body that carries the Message, a single Continue button and bounce-in,
    /// scale-out tweens.
    /// </summary>
    public static PopupData GetGiftReceived(Message message, Action OnContinuePressed = null)
    {
        PopupData popupData = new PopupData();
        popupData.PreferedWidth = PopupData.LargeSize.x;
        // The width uses LargeSize, but the height is fixed at 812.
        popupData.PreferedHeight = 812;
        popupData.ShowTween = PopupData.eShowTween.Bounce;
        popupData.HideTween = PopupData.eHideTween.Scale;

        PopupTopData_Generic topData = new PopupTopData_Generic();
        topData.Title = Localisation.GetText("GiftReceivedTitle");
        
        PopupBodyData_GiftReceived bodyData = new PopupBodyData_GiftReceived();
        bodyData.Message = message;
        
        PopupBottomData_LeftRightButton bottomData = new PopupBottomData_LeftRightButton();
        // SetupLabel is given Continue; OnContinuePressed serves both the button and the back
        // press.
        bottomData.SetupLabel(eButtonType.Continue);
        bottomData.OnBtnRightPressedCallback = OnContinuePressed;
        popupData.OnDeviceBackPressedEvent = OnContinuePressed;
        
        popupData.TopData = topData;
        popupData.BodyData = bodyData;
        popupData.BottomData = bottomData;

        return popupData;
    }
    
    /// <summary>
    /// Invite-friends popup with a slide tween, fast fade-out, no title icon and no divider lines.
    /// It has two buttons in one shared custom colour.
    /// </summary>
    public static PopupData GetInviteFacebookFriends(Action OnInvitePressed, Action OnNoThanksPressed)
    {
        PopupData popupData = new PopupData();
        popupData.PreferedWidth = PopupData.LargeSize.x;
        popupData.PreferedHeight = 480;
        popupData.ShowTween = PopupData.eShowTween.Slide;
        popupData.HideTween = PopupData.eHideTween.Slide;
        popupData.FadeOut = PopupData.eFadeOut.Fast;
        
        PopupTopData_Generic topData = new PopupTopData_Generic();
        topData.Title = Localisation.GetText("InviteFriendTitle");
        topData.IconKey = string.Empty;
        topData.ShowLine = false;

        PopupBodyData_Message bodyData = new PopupBodyData_Message();
        bodyData.Text = Localisation.GetText("InviteFriendMessage");
        
        PopupBottomData_ColoredButton bottomData = new PopupBottomData_ColoredButton();
        bottomData.ShowLine = false;

        // One Color instance is shared by both buttons, so both render alike instead of using the
        // Confirm/Decline presets.
        Color buttonColor = new Color(0.317f, 0.432f, 0.713f);
        
        
        // Both entries are appended with Add, so the invite button comes first and the no-thanks
        // button second.
        bottomData.ButtonDataList.Add(
            new PopupBottomData_ColoredButton.ColoredButtonData(
                Localisation.GetText("InviteFriends"),
                buttonColor,
                OnInvitePressed));
        bottomData.ButtonDataList.Add(
            new PopupBottomData_ColoredButton.ColoredButtonData(
                Localisation.GetText("AppRateNoThanks"),
                buttonColor,
                OnNoThanksPressed));
        
        // The back press behaves like "No thanks", not like invite.
        popupData.OnDeviceBackPressedEvent = OnNoThanksPressed;
        
        popupData.TopData = topData;
        popupData.BodyData = bodyData;
        popupData.BottomData = bottomData;
        // AutoDismiss is set explicitly here, unlike GetAgeConfirmation, which clears it.
        popupData.AutoDismiss = true;
        return popupData;
    }

    /// <summary>
    /// Age entry popup. The body reports date changes through OnAgeUpdated, and Cancel and OK are
    /// plain coloured buttons.
    /// </summary>
    public static PopupData GetAgeConfirmation(string title, string topText, string bottomText, 
        Action<int> OnAgeUpdated, Action OnOKPressed, Action OnCancelPressed)
    {
        PopupData popupData = new PopupData();
        popupData.VisualStyle = PopupData.Style.eTheme.Default;
        // SetSizeToLarge is used instead of copying LargeSize by hand as the other large builders
        // do.
        popupData.SetSizeToLarge();
        
        PopupTopData_Generic topData = new PopupTopData_Generic();
        topData.Title = title;

        PopupBodyData_AgeConfirmation bodyData = new PopupBodyData_AgeConfirmation();
        bodyData.TopText = topText;
        bodyData.BottomText = bottomText;
        bodyData.OnDateUpdatedEvent = OnAgeUpdated;

        var coloredButtonBottomData = new PopupBottomData_ColoredButton();
        // Cancel uses the constructor with only label, preset and callback; OK passes an extra
        // false.
        var buttonCancel = new PopupBottomData_ColoredButton.ColoredButtonData(
            LocalisationKeys.Cancel.Localise(), 
            PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Decline, OnCancelPressed);
        var buttonOk = new PopupBottomData_ColoredButton.ColoredButtonData(
            LocalisationKeys.Ok.Localise(), 
            PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Confirm, OnOKPressed, false);
        // Both are appended with Add, so Cancel comes first and OK second, the same visible order
        // as the Insert(0) pattern elsewhere.
        coloredButtonBottomData.ButtonDataList.Add(buttonCancel);
        coloredButtonBottomData.ButtonDataList.Add(buttonOk);

        popupData.TopData = topData;
        popupData.BodyData = bodyData;
        popupData.BottomData = coloredButtonBottomData;
        // AutoDismiss is cleared, and no back-press action is set for this popup.
        popupData.AutoDismiss = false;
        return popupData;
    }
    
    /// <summary>
    /// Replace-confirmation popup showing the old and new items with description, cost type and
    /// price. It has one confirm button and a close button in the title.
    /// </summary>
    public static PopupData GetItemReplace(string title, string description,
        string buttonText, ShopItem.Types.eCostType costType, int price, 
        ShopItem oldItem, ShopItem newItem,
        Action OnConfirm, Action OnClose)
    {
        PopupData popupData = new PopupData();
        popupData.VisualStyle = PopupData.Style.eTheme.White;
        // The background is turned off; the size is the same fixed 1286×856 as the titled purchase
        // prompt.
        popupData.UseBackground = false;
        popupData.PreferedWidth = 1286;
        popupData.PreferedHeight = 856;
        
        PopupTopData_Generic topData = new PopupTopData_Generic();
        topData.Title = title;
        topData.ShowCloseButton = true;
        // OnClose is wired only to the title close button; no back-press action is assigned.
        topData.CloseButtonCallback = OnClose;

        PopupBodyData_ReplaceConfirmation bodyData = new PopupBodyData_ReplaceConfirmation();
        bodyData.OldItem = oldItem;
        bodyData.NewItem = newItem;
        bodyData.DescriptionText = description;
        bodyData.CostType = costType;
        bodyData.Price  = price;
        
        var bottomData = new PopupBottomData_ColoredButton
        {
            ButtonDataList = new List<PopupBottomData_ColoredButton.ColoredButtonData>
            {
                new PopupBottomData_ColoredButton.ColoredButtonData(
                    buttonText, PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Confirm,
                    OnConfirm,
                    true,
                    false
                )
            }
        };
        
        popupData.TopData = topData;
        popupData.BodyData = bodyData;
        popupData.BottomData = bottomData;  
        return popupData;
    }
    
    /// <summary>
    /// Returns the label for one side of a button type; right defaults to false, which means the
    /// left side. Single-button types (OK, Confirm, Continue, Done, Retry) return string.Empty for
    /// the left side, which the builders read as "no left button". Labels come either from
    /// LocalisationKeys or from Localisation.GetText with a text key.
    /// </summary>
    public static string GetButtonTextFromType(eButtonType buttonType, bool right = false)
    {
        switch (buttonType)
        {
            // Example: OK with right = true gives the localised Ok text; with right = false it
            // gives string.Empty, so only one button is built.
            case eButtonType.OK:
                if (right) { return LocalisationKeys.Ok.Localise(); }
                return string.Empty;
            case eButtonType.Confirm:
                if (right) { return Localisation.GetText("ConfirmButton"); }
                return string.Empty;
            case eButtonType.Continue:
                if (right) { return LocalisationKeys.ContinueButton.Localise(); }
                return string.Empty;
            case eButtonType.Done:
                if (right) { return Localisation.GetText("Done"); }
                return string.Empty;
            case eButtonType.CancelOK:
                if (right) { return LocalisationKeys.Ok.Localise(); }
                return LocalisationKeys.Cancel.Localise();
            // CancelRetry shares its right-side text with the single Retry type below and its
            // left-side text with CancelOK.
            case eButtonType.CancelRetry:
                if (right) { return Localisation.GetText("Retry"); }
                return LocalisationKeys.Cancel.Localise();                
            case eButtonType.NoYes:
                if (right) { return LocalisationKeys.Yes.Localise(); }
                return Localisation.GetText("No");
            case eButtonType.ConnectNowLater:
                if (right) { return Localisation.GetText("ConnectNow"); }
                return Localisation.GetText("Later");
            case eButtonType.Retry:
                if (right) {  return Localisation.GetText("Retry"); ; }
                return string.Empty;
            case eButtonType.CancelQuit:
                if (right) { return LocalisationKeys.Quit.Localise(); }
                return LocalisationKeys.Cancel.Localise(); 
            case eButtonType.BackAgree:
                if (right) { return LocalisationKeys.Agree.Localise(); }
                return LocalisationKeys.Back.Localise(); 
            // BackContinue and StopContinue both use LocalisationKeys.Continue on the right. This
            // is a different key from ContinueButton, which the single Continue type uses.
            case eButtonType.BackContinue:
                if (right) { return LocalisationKeys.Continue.Localise(); }
                return LocalisationKeys.Back.Localise(); 
            case eButtonType.StopContinue:
                if (right) { return LocalisationKeys.Continue.Localise(); }
                return LocalisationKeys.Stop.Localise(); 
        }
        // Reached for NONE and TwoButtonCustom, which have no case above, on either side.
        return string.Empty;
    }
} // End of class
