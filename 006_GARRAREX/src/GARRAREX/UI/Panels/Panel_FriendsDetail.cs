/*
 * Popup that shows details for either one friend or a group of selected friends, plus a row of
 * action buttons. The single-friend Initialise loads the name, the badge (through a web profile
 * request), the picture, online status, favourite marker and activity. The list Initialise shows a
 * count, up to four names and as many pictures as there are slots, and hides the widgets that only
 * apply to one friend. Both paths end in GenerateButtons, which reuses pooled FriendCellButton
 * instances, sets a per-action state flag, matches font sizes and then calls FinaliseLayout.
 * Wherever both are set, m_Friend is checked before m_FriendList, so the single-friend path wins.
 * Refresh re-runs status, activity and the Join/Invite flags.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using GARRAREX.ConfigurationClasses;
using GARRAREX.UI.Components;
using GARRAREX.UI.Data;
using GARRAREX.UI.Emoji;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using Brivator;
using UnityEngine;
using UnityEngine.UI;
using Cysharp.Text;

namespace GARRAREX.UI.Panels
{
    public class Panel_FriendsDetail : Panel
    {
        /// <summary>
        /// Caps how many buttons GenerateButtons builds; any extra data entries are ignored.
        /// </summary>
        private const int MAX_ITEMS                       = 5;
        /// <summary>
        /// Caps how many names are joined into the multi-select status line.
        /// </summary>
        private const int MAX_NAMES                       = 4;
        /// <summary>
        /// Base left offset of the info area. Each extra profile picture adds INFO_OFFSET, so with
        /// 3 pictures UpdateInformationOffset sets it to 210 + 40 * 2 = 290.
        /// </summary>
        private const float INFO_BASE                     = 210f;
        private const float INFO_OFFSET                   = 40f;
        private const float PANEL_ANIMATE_IN              = 0.25f;
        private const float PANEL_ANIMATE_OUT             = 0.25f;
        private const float PROFILE_ANIMATE_TIME          = 0.25f;

        [Header("Button Prefab")]
        [SerializeField] private FriendCellButton         m_ButtonPrefab   = null;
        [Header("Button Layout Elements")]
        [SerializeField] private Transform                m_ButtonSingleParent = null;
        [SerializeField] private Transform                m_ButtonGroupParent = null;
        [SerializeField] private HorizontalLayoutGroup    m_GroupLayout = null;
        [SerializeField] private GameObject               m_GroupLine = null;

        [Header("UI Properties")]
        [SerializeField] private GARRAREXTextMeshProUGUI      m_TxtName = null;
        [SerializeField] private GARRAREXTextMeshProUGUI      m_TxtStatus = null;
        [SerializeField] private GameObject               m_Online = null;
        [SerializeField] private GARRAREXBadge                m_Badge  = null;
        [SerializeField] private RectTransform            m_InfoRect = null;
        
        [Header("Activity")]
        [SerializeField] private GARRAREXImage                m_ImgActivity = null;
        [SerializeField] private GARRAREXTextMeshProUGUI      m_TxtActivity = null;

        [Header("Profiles")]
        [SerializeField] private List<GARRAREXProfilePicture> m_ProfileList = null;
        [SerializeField] private GARRAREXButton               m_BtnProfile = null;

        [Header("Favourite")]
        [SerializeField] private GameObject               m_Favourite = null;
        [SerializeField] private GARRAREXImage                m_ImgFavourite = null;

        [Header("Animation")]
        [SerializeField] private Transform                m_AnimateTran  = null;
        [SerializeField] private CanvasGroup              m_AnimateGroup = null;

        [Header("Sprite Collection")]
        [SerializeField] private SpriteCollection         m_SpriteCollection = null;

        [Header("Font Matcher")]
        [SerializeField] private FontSizeMatch            m_FontMatch;
        
        private Friend                                    m_Friend = null;
        private List<Friend>                              m_FriendList = null;
        private List<FriendCellButton>                    m_Buttons = null;
        /// <summary>
        /// Non-null while a profile rotation is playing. OnBtnProfilePressed ignores presses until
        /// its OnComplete clears it.
        /// </summary>
        private Sequence                                  m_SwapSequence;
        /// <summary>
        /// Built once, on the first profile press, from the pictures active at that time. It is
        /// then rotated one step on each press.
        /// </summary>
        private List<GARRAREXProfilePicture>                  m_SwapList;
        /// <summary>
        /// Index in m_FriendList of the next friend to load into the picture that rotates to the
        /// back.
        /// </summary>
        private int                                       m_SwapIndex;

        /// <summary>
        /// These keys are added to the friend's UserEntry before the profile request, so the badge
        /// fields are part of the widgets the request fills.
        /// </summary>
        private static List<string> BadgeUserEntries = new List<string>( new string[] 
                                                       {
                                                           "badges"
                                                       }
                                                   );
        
        public Action                                     OnBackPressed;
        public Action                                     OnFavouritePressed;
        
        public SpriteCollection                           Sprites => m_SpriteCollection;
        public override eBackgroundFaderType              BackgroundFaderType => eBackgroundFaderType.Black;
        public override bool                              IsUnique => false;

        /// <summary>
        /// Stops every tween still aimed at this panel's objects. Killing by this also covers the
        /// swap sequence, because it was given this as its target.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            DOTween.Kill(m_ImgFavourite.transform);
            DOTween.Kill( m_SwapSequence );
            DOTween.Kill( m_AnimateTran );
            DOTween.Kill( m_AnimateGroup );
            DOTween.Kill( this );
        }

        /// <summary>
        /// Only an animated show resets scale and alpha. The content then grows from zero with an
        /// OutBack overshoot and fades in over PANEL_ANIMATE_IN seconds.
        /// </summary>
        protected override void OnBeforeShow(bool showAnimation)
        {
            if( showAnimation )
            {
                m_AnimateTran.localScale = Vector3.zero;
                m_AnimateTran.DOScale(Vector3.one, PANEL_ANIMATE_IN).SetEase(Ease.OutBack);

                m_AnimateGroup.alpha = 0f;
                m_AnimateGroup.DOFade(1f, PANEL_ANIMATE_IN);
            }
        }

        /// <summary>
        /// A null friend leaves the panel unchanged. SetFavourite(false) shows the favourite state
        /// without the pop-in tween.
        /// </summary>
        public void Initialise( Friend friend, List<FriendCellButton.Data> buttonData, bool allowResize )
        {
            if(friend != null)
            {
                m_Friend = friend;
                
                LoadUserName();
                LoadUserBadge();
                LoadProfilePictures();
                SetUserStatus();
                SetFavourite( false );
                SetUserActivity();    
                GenerateButtons( buttonData, allowResize );
            }
        }
        
        /// <summary>
        /// Does not set m_Friend, so the multi-user branches of LoadUserName and
        /// LoadProfilePictures only run while m_Friend is still null. With a null or empty list,
        /// only the list reference is stored. Resizing is always off for groups.
        /// </summary>
        public void Initialise(List<Friend> friendList, List<FriendCellButton.Data> buttonData)
        {
            m_FriendList = friendList;
            
            if((m_FriendList != null)
                && (m_FriendList.Count != 0))
            {
                LoadUserName();
                LoadProfilePictures();
            
                m_ImgActivity.gameObject.SetActive(false);
                m_TxtActivity.gameObject.SetActive(false);
                m_Favourite.SetActive(false);
                m_Online.SetActive(false);
                m_Badge.gameObject.SetActive(false);

                GenerateButtons(buttonData, false);
            }
        }

        /// <summary>
        /// m_Buttons is only created by GenerateButtons with non-empty data, so that must have run
        /// before Refresh is called.
        /// </summary>
        public void Refresh()
        {
            if(m_Friend != null)
            {
                SetUserStatus();
                SetUserActivity();
            }
            
            for(int i = 0; i < m_Buttons.Count; ++i)
            {
                RefreshButton(m_Buttons[i]);
            }
        }

        /// <summary>
        /// Returns null when no buttons exist yet. Otherwise it returns the first button with that
        /// action, or null if none matches; hidden pooled buttons are included in the search.
        /// </summary>
        public FriendCellButton GetButton(FriendCellButton.Data.eAction action)
        {
            if((m_Buttons == null)
                || (m_Buttons.Count == 0))
            {
                return null;
            }
            
            return m_Buttons.Find(friendCellButton => friendCellButton.ButtonData.Action == action);
        }


        private void UpdateInformationOffset( int count )
        {
            Vector2 offset = m_InfoRect.offsetMin;
            // Example: one picture gives 210 + 40 * 0 = 210. Only the left edge (offsetMin.x)
            // changes.
            offset.x = INFO_BASE + (INFO_OFFSET * (count - 1)) ;
            m_InfoRect.offsetMin = offset;
        }
        
        private void LoadUserName()
        {
            if(m_Friend != null)
            {
                // Placeholder until the nickname callback updates the text.
                m_TxtName.text = "...";
                m_Friend.GetNickname(UpdateUserName);
            }
            else if( m_FriendList != null && m_FriendList.Count > 0)
            {
                // With 7 friends this shows "7 Users Selected". The status line gets "..." until
                // UpdateMultiUserNames fills it.
                m_TxtName.text = ZString.Format("{0} Users Selected", m_FriendList.Count );
                m_TxtStatus.text = "...";

                var count = Math.Min(m_FriendList.Count, MAX_NAMES);
                // usernameTask is built with the number of nicknames requested and
                // UpdateMultiUserNames. Each nickname callback below increments it once.
                var usernameTask = new Task( count, UpdateMultiUserNames );
                
                for( int i = 0; i < count; i++ )
                {
                    m_FriendList[i].GetNickname( () =>      // Get Friends name
                    {
                        usernameTask.Increment();
                    });
                }
            }
        }

        private void UpdateUserName()
        {
            // Prefers the processed nickname and otherwise falls back to the plain Nickname.
            if( m_Friend.ProcessedNickname != null )
            {
                m_TxtName.SetProcessedText( m_Friend.ProcessedNickname, null, false, m_Friend.Nickname);
                return;
            }
            
            m_TxtName.text = m_Friend.Nickname;
        }

        /// <summary>
        /// Joins at most MAX_NAMES names, using each friend's processed nickname when it is
        /// non-empty. Example: 6 friends A to F gives "A, B, C, D ..."; 3 friends gives "A, B, C"
        /// with no trailer.
        /// </summary>
        private void UpdateMultiUserNames()
        {
            StringBuilder sb = new StringBuilder();
            int count = Math.Min( m_FriendList.Count, MAX_NAMES );
            for(int i = 0; i < count; i++)
            {
                sb.Append(!string.IsNullOrEmpty(m_FriendList[i].ProcessedNickname) ? m_FriendList[i].ProcessedNickname : m_FriendList[i].Nickname);
                sb.Append(i < count - 1 ? ", " : (m_FriendList.Count > MAX_NAMES) ? " ..." : string.Empty );
            }
            
            var data = ProcessedTextFactory.GetProcessedText(sb.ToString(), false, false);
            
            m_TxtStatus.SetProcessedText(data, null);
        }
        
        private void LoadProfilePictures()
        {
            // Starts at 1 for the single-friend case. It also stays 1 when neither a friend nor a
            // list is set, in which case slot 0 is left as it was.
            int count = 1;
            if( m_Friend != null )
            {
                m_BtnProfile.enabled = false;
                m_ProfileList[0].Load( m_Friend, ProfileImgData.eSize.x128 );
            }
            else if(m_FriendList != null && m_FriendList.Count > 0)
            {
                // Fills only as many slots as both the friends and the pictures allow. Example: 6
                // friends and 4 slots gives count 4 and m_SwapIndex 4, so the next rotation loads
                // the fifth friend.
                count = Mathf.Min( m_FriendList.Count, m_ProfileList.Count );
                for( int i = 0; i < count; i++ )
                {
                    m_ProfileList[i].Load( m_FriendList[i], ProfileImgData.eSize.x128 );
                }
                m_BtnProfile.enabled = true;
                m_SwapIndex = count;
            }
            
            // Slots beyond the ones filled are hidden. Nothing here turns them back on.
            for( int i = count; i < m_ProfileList.Count; i++ )
            {
                m_ProfileList[i].gameObject.SetActive( false );
            }
            
            this.UpdateInformationOffset( count );
        }

        private void LoadUserBadge()
        {
            // The id is captured before the asynchronous request so the callback can check the
            // panel still shows the same friend.
            string userId = m_Friend.SouqaID;
            m_Friend.UserEntry.AddKeys( BadgeUserEntries );
            
            // Request Profile
            WebServices.GetProfile( new WebServices.ProfileGetConfig()
                                    {
                                        SouqaId = m_Friend.UserID,
                                        Person = m_Friend,
                                        Widgets = new List<Brivator.Person.ProfileWidget>{ m_Friend.Exp, m_Friend.UserEntry },
                                        Callback = ( success ) =>
                                        {
                                            UpdateUserBadge( success, userId );
                                        }
                                    });     
        }

        private void UpdateUserBadge( bool success, string id )
        {
            // A failed request hides the badge.
            if( !success )
            {
                m_Badge.gameObject.SetActive( false );
                return;
            }
            // If m_Friend has changed since the request, for example after Initialise ran again,
            // the badge is hidden rather than showing another user's data.
            success = (m_Friend.SouqaID == id);
            m_Badge.gameObject.SetActive( success );
            
            if( success )
            {
                ShopItem badge = Services.Shop.GetItemSync(m_Friend.UserEntry.CurrentBadgeId);
                m_Badge.Initialise( badge, m_Friend.Exp.Level );
            }
        }
        
        private void SetUserStatus()
        {
            // Being in the same scene counts as online even when Online is false. Otherwise the
            // grey last-seen text is shown.
            if( m_Friend.Online || m_Friend.IsInSameScene )
            {
                m_TxtStatus.text = Brivator.Localisation.GetText( "Online" );
                m_TxtStatus.color = Color.white;
                m_Online.SetActive( true );
                return;
            }
            
            m_TxtStatus.text  = m_Friend.LastSeenString;
            m_TxtStatus.color = Color.grey;
            m_Online.SetActive( false );
        }

        public void SetFavourite( bool animate )
        {
            // Only confirmed friends get the favourite area. For any other state it is hidden.
            if( m_Friend.Friendship == Brivator.Friend.eState.friend )
            {
                m_Favourite.SetActive( true );

                bool isFavourite = Services.User.FavouriteFriends.Contains(m_Friend.SouqaID);
                m_ImgFavourite.gameObject.SetActive( isFavourite );
                // The pop-in only plays when animate is requested and the friend is a favourite.
                // Removing a favourite just hides the icon.
                if( animate && isFavourite )
                {
                    m_ImgFavourite.transform.localScale = Vector3.zero;
                    m_ImgFavourite.transform.DOScale( Vector3.one, PANEL_ANIMATE_IN ).SetEase(Ease.OutBack);
                }
                
                return;
            }
            
            m_Favourite.SetActive( false );
        }

        public void AllowFavouriteOption( bool isAllowed )
        {
            // Can only hide the favourite area. Passing true leaves it as it is.
            if( isAllowed == false )
            {
                m_Favourite.SetActive( false );
            }
        }
        public RectTransform GetFavouriteRect()
        {
            return m_Favourite.GetComponent<RectTransform>();
        }

        private void SetUserActivity()
        {
            // Confirmed friends get one of two icons depending on whether they are in the life
            // scene. Blocked, pending and request each have their own icon and text.
            switch(m_Friend.Friendship)
            {
                case Brivator.Friend.eState.friend:
                {
                    if( m_Friend.InLifeScene )
                    {
                        m_ImgActivity.overrideSprite = Sprites.GetSprite( "icon_inscene" );
                        m_TxtActivity.text = Brivator.Localisation.GetText( "Friends_InScene" );
                    }
                    else
                    {
                        m_ImgActivity.overrideSprite = Sprites.GetSprite( "icon_friend" );
                        m_TxtActivity.text = Brivator.Localisation.GetText( "Friends_StatusFriend" );
                    }

                    break;
                }
                case Brivator.Friend.eState.blocked:
                {
                    m_ImgActivity.overrideSprite = Sprites.GetSprite( "icon_blocked" );
                    m_TxtActivity.text = Brivator.Localisation.GetText( "Friends_StatusBlocked" );
                    break;
                }
                case Brivator.Friend.eState.pending:
                {
                    m_ImgActivity.overrideSprite = Sprites.GetSprite( "icon_pending" );
                    m_TxtActivity.text = Brivator.Localisation.GetText( "Friends_StatusPending" );
                    break;
                }
                case Brivator.Friend.eState.request:
                {
                    m_ImgActivity.overrideSprite = Sprites.GetSprite( "icon_request" );
                    m_TxtActivity.text = Brivator.Localisation.GetText( "Friends_StatusRequest" );
                    break;
                }
                default:
                {
                    // Unknown states hide both widgets and return before the shared re-enable
                    // below.
                    m_TxtActivity.gameObject.SetActive( false );
                    m_ImgActivity.gameObject.SetActive( false );
                    return;
                }
            }
            
            m_TxtActivity.gameObject.SetActive( true );
            m_ImgActivity.gameObject.SetActive( true );
        }
        
        /// <summary>
        /// Null or empty data returns early, leaving existing buttons exactly as they were.
        /// </summary>
        private void GenerateButtons(List<FriendCellButton.Data> data, bool allowResize)
        {
            if( data == null || data.Count == 0)
            {
                return;
            }
            
            if( m_Buttons == null )
            {
                m_Buttons = new List<FriendCellButton>(data.Count);    
            }
            else if( data.Count < m_Buttons.Count )
            {
                // When the new set is smaller, the surplus pooled buttons are hidden. Buttons
                // inside the range are turned on again in the loop.
                for( int i = 0; i < m_Buttons.Count; i++ )
                {
                    m_Buttons[i].gameObject.SetActive( i < data.Count );
                }
            }

            m_FontMatch.Clear();
            for( int i = 0; i < data.Count && i < MAX_ITEMS; i++ )
            {
                FriendCellButton btn = null;
                
                // are we reusing an existing button?
                if( i < m_Buttons.Count )
                {
                    btn = m_Buttons[i];
                    btn.gameObject.SetActive( true );
                    // A reused button may change between the primary and group parents.
                    // SetAsLastSibling keeps the order within each parent the same as the data
                    // order.
                    btn.transform.parent = GetButtonParent( data[i] );
                    btn.transform.SetAsLastSibling();
                }
                else // create the button
                {
                    btn = Instantiate(m_ButtonPrefab, GetButtonParent( data[i] ) );
                    m_Buttons.Add( btn );
                }
                
                // Clears any interactability left from the button's previous use before Initialise
                // sets its new state.
                btn.ToggleInteractability( true );
                switch( data[i].Action )
                {
                    case FriendCellButton.Data.eAction.Invite:
                    {
                        if( !Hub.AllowInvites )
                        {
                            btn.Initialise( data[i], true );
                        }
                        else
                        {
                            // Check state
                            bool enabled = true; 
                            // For one friend the flag passed to Initialise is IsInSameScene. For a
                            // group it is true only if every friend is in the same scene, and a
                            // single one outside makes it false.
                            if( m_Friend != null ) // for individual checks
                            {
                                enabled = m_Friend.IsInSameScene;                        
                            }
                            else  // multi select: all users must be in correct state
                            {
                                for( int x = 0; x < m_FriendList.Count; x++ )
                                {
                                    if( !m_FriendList[x].IsInSameScene )
                                    {
                                        enabled = false;
                                        break;
                                    }
                                }
                            }
                            
                            btn.Initialise( data[i], enabled );
                        }
                        break;
                    }
                    case FriendCellButton.Data.eAction.Message:     
                        // The flag is true when the message feature is turned off.
                        btn.Initialise( data[i], !Services.MessageManager.FeatureEnabled );
                        break;
                    case FriendCellButton.Data.eAction.Join:
                    {
                        if( m_Friend != null ) // individual checks
                        {
                            // The flag is true when the friend can't be joined or is already in
                            // the same scene.
                            btn.Initialise( data[i], !m_Friend.IsJoinable || m_Friend.IsInSameScene );
                        }
                        else // multi select
                        {                           
                            // For a group, this only logs, and Initialise is not called for this
                            // button in this pass.
                            LogService.LogError( "Error: Join option is not available for multiple users" );
                        }
                    }
                        break;
                    case FriendCellButton.Data.eAction.AddFriend:     
                        if( m_Friend != null ) // individual checks
                        {
                            // The flag is true when the friend's privacy setting allows friend
                            // requests from nobody.
                            btn.Initialise( data[i], m_Friend.UserEntry.FriendRequestFrom == PrivacySettings.eOptions.Nobody );
                        }
                        else // multi select
                        {
                            LogService.LogError( "Error: Add option is not available for multiple users" );
                        }
                        break;
                    default:
                        btn.Initialise( data[i] );
                        break;
                }
                
                // Each button's text is added to the font matcher, which was cleared before the
                // loop. Calculate then runs once over all of them.
                m_FontMatch.AddText(btn.Text);
                btn.OnActionPressed = OnBtnActionPressed;
            }
            
            if(m_Buttons.Count > 0)
            {
                m_FontMatch.enabled = true;
                m_FontMatch.Calculate();
            }

            FinaliseLayout(allowResize);
        }
        
        private Transform GetButtonParent( FriendCellButton.Data data )
        {
            // Primary buttons go in the single-button area; all other buttons go in the group row.
            return data.PrimaryButton ? m_ButtonSingleParent : m_ButtonGroupParent;
        }
        
        private void RefreshButton( FriendCellButton button )
        {
            // Only Join and Invite states are re-evaluated; buttons for other actions keep the
            // state Initialise gave them.
            switch( button.ButtonData.Action )
            {
                case FriendCellButton.Data.eAction.Join:
                {
                    if( m_Friend != null ) // individual checks
                    {
                        button.UpdateState( !m_Friend.IsJoinable || m_Friend.IsInSameScene );
                    }
                    else // multi select
                    {                           
                        LogService.LogError( "Error: Join option is not available for multiple users" );
                    }
                }
                    break;
                case FriendCellButton.Data.eAction.Invite:     
                    
                    // When invites are not allowed, UpdateState receives true. For one friend with
                    // invites allowed it receives IsInSameScene. For a group with invites allowed
                    // it receives false.
                    bool canInvite = Hub.AllowInvites;
                    if( m_Friend != null && canInvite ) // individual checks
                    {
                        canInvite = !m_Friend.IsInSameScene;
                    }
                    button.UpdateState( !canInvite );                     
                    break;
            }
        }

        private void FinaliseLayout(bool allowResize)
        {
            // childCount also counts inactive children, so a hidden pooled primary button still
            // takes the else branch.
            if( m_ButtonSingleParent.childCount == 0 )
            {
                m_ButtonSingleParent.gameObject.SetActive( false );
                m_GroupLine.SetActive( false );
                // Without a primary button, the group row is centred and its buttons stretch to
                // fill the width.
                m_GroupLayout.childAlignment = TextAnchor.MiddleCenter;
                m_GroupLayout.childForceExpandWidth = true;
            
                // Only the single-friend panel with allowResize is resized.
                if( !allowResize || m_Friend == null )
                {
                    return;
                }
                
                // Update panel size
                RectTransform container = m_AnimateTran.gameObject.GetComponent<RectTransform>();
                var size = container.sizeDelta;
                int count = 0;
                for( int i = 0; i < m_ButtonGroupParent.childCount; i++ )
                {
                    // activeInHierarchy leaves out pooled buttons hidden by GenerateButtons.
                    if (m_ButtonGroupParent.GetChild(i).gameObject.activeInHierarchy)
                    {
                        count++;
                    }
                }
            
                // One or two visible buttons give a width of 900, three give 1000, and any other
                // count, including zero, gives 1200. Only the width changes.
                switch( count )
                {
                    case 1:
                    case 2:
                        size.x = 900;
                        break;
                    case 3:
                        size.x = 1000;
                        break;
                    default:
                        size.x = 1200;
                        break;
                }
            
                container.sizeDelta = size;
            }
            else
            {
                m_ButtonSingleParent.gameObject.SetActive( true );
                m_GroupLine.SetActive( true );
                // With a primary button, the group row sits to the right of the divider line at
                // its natural width.
                m_GroupLayout.childAlignment = TextAnchor.MiddleRight;
                m_GroupLayout.childForceExpandWidth = false;
            }
        }
        
        #region UI Callbacks
        public void OnBtnClosedPressed()
        {
            OnBackPressed.AttemptInvoke();
        }

        public void OnBtnFavouritePressed()
        {
            OnFavouritePressed.AttemptInvoke();
        }
        
        public void OnBtnProfilePressed()
        {
            // Rotation only applies to groups, and it ignores presses while a rotation is still
            // animating.
            if( m_Friend != null || m_SwapSequence != null )
            {
                return;
            }

            if( m_SwapList == null )
            {
                m_SwapList = new List<GARRAREXProfilePicture>();
                
                for( int i = 0; i < m_ProfileList.Count; i++ )
                {
                    if( m_ProfileList[i].gameObject.activeInHierarchy )
                    {
                        m_SwapList.Add( m_ProfileList[i] );           
                    }
                }
            }

            // Moving the front picture to the first sibling makes it draw behind the others while
            // it slides to the back.
            m_SwapList[0].transform.SetAsFirstSibling();
            m_SwapSequence = DOTween.Sequence();
            m_SwapSequence.SetTarget( this );  
            
            // Each picture i moves to the x of picture (i + n - 1) % n. Example with n = 3:
            // picture 0 moves to picture 2's x, 1 to 0's and 2 to 1's. All target x values are
            // read before any tween starts.
            int index = m_SwapList.Count - 1;
            for( int i = 0; i < m_SwapList.Count; i++ )
            {
                m_SwapSequence.Join( m_ProfileList[i].transform.DOMoveX(m_ProfileList[index].transform.position.x, PROFILE_ANIMATE_TIME) );
                index = (index + 1) % m_SwapList.Count;
            }

            m_SwapSequence.OnComplete( () =>
            {
                m_SwapSequence = null;
            });
            
            // Rotates the list so the picture that moved to the back is last.
            GARRAREXProfilePicture profile = m_SwapList[0];
            m_SwapList.RemoveAt( 0 );
            m_SwapList.Add( profile );

            // update visible pictures
            if( m_FriendList.Count > m_ProfileList.Count  )
            {
                profile.Load( m_FriendList[m_SwapIndex], ProfileImgData.eSize.x128 );
                m_SwapIndex = (m_SwapIndex + 1) % m_FriendList.Count;
            }
        }
        #endregion
        
        #region Events
        private void OnBtnActionPressed( FriendCellButton button )
        {
            // Every generated button has this set as its OnActionPressed. A null button is
            // ignored; otherwise the button's own data runs its callback.
            if( button == null )
            {
                return;
            }
            
            button.ButtonData.TriggerCallback();
        }
        #endregion
    }
}
