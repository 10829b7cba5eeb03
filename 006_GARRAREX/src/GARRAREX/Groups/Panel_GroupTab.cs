/*
 * Builds a header row of tab buttons from a prefab, highlights the one matching a selection, and
 * sizes the tabs to share the header width. Initialise must run before GenerateTab, because it
 * creates the tab list. Each generated button reports its selection back through OnTabPressed, and
 * the close button reports through OnClosePressed. Header resizes from ScreenHeaderSizeAdjuster
 * move the row's left edge and recompute every tab's minimum width.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.Groups
{
    public class Panel_GroupTab : Panel
    {
        private const int BtnWidthMin = 240;
        private const int BtnWidthMax = 400;
        private const float BtnRectOffset = -33f;

        [Header("Tabs")]
        [SerializeField]
        private GroupSelectionButton m_BtnPrefab;

        [SerializeField]
        private RectTransform m_ButtonRect;

        [SerializeField]
        private ScreenHeaderSizeAdjuster m_HeaderAdjuster;

        [Header("Buttons")]
        [SerializeField]
        private CloseButtonController m_BtnClose;

        private List<GroupSelectionButton> m_BtnTabList;

        public Action<Enum> OnTabPressed;

        public Action OnClosePressed;

        public override bool IsUnique => false;

        protected override void Awake()
        {
            base.Awake();
            this.m_HeaderAdjuster.OnResized = OnHeaderResized;
        }

        /// <summary>
        /// Hiding has no tween: the callback runs one Update frame later.
        /// </summary>
        protected override void OnTweenHide(Action callback) => NextFrameWait(callback).Forget();

        private static async UniTask NextFrameWait(Action callback)
        {
            await UniTask.DelayFrame(1, PlayerLoopTiming.Update);
            callback.AttemptInvoke();
        }

        public void Initialise()
        {
            this.m_BtnClose.OnClosePressed = OnBtnClosed;
            // Replaces the list, so calling Initialise again forgets tabs generated earlier
            // without destroying them.
            this.m_BtnTabList = new List<GroupSelectionButton>(3);
        }

        public GARRAREXButton GenerateTab(string title, Enum selection)
        {
            // Parented under m_ButtonRect with worldPositionStays false, so the tab takes its
            // placement from the row's layout.
            GroupSelectionButton groupSelectionButton = Instantiate(this.m_BtnPrefab, this.m_ButtonRect, false);
            groupSelectionButton.Initialise(title, selection);
            groupSelectionButton.OnButtonAction = OnBtnPressed;
            this.m_BtnTabList.Add(groupSelectionButton);
            return groupSelectionButton.GetComponent<GARRAREXButton>();
        }

        public GARRAREXButton GenerateTab(LocalisationKey localisationKey, Enum selection) => this.GenerateTab(localisationKey.Localise(), selection);

        public void ToggleSelectionButtons(Enum selection)
        {
            foreach (GroupSelectionButton mBtnTab in this.m_BtnTabList)
              mBtnTab.ToggleHighlight(selection.Equals(mBtnTab.Selection));
        }

        /// <summary>
        /// index is the tab's creation order; the badge shows only for a count above zero.
        /// </summary>
        public void SetNotificationCount(int index, int count) => this.m_BtnTabList[index].SetNotification(count > 0, count.ToString());

        private void OnHeaderResized(float size)
        {
            Vector2 offsetMin = this.m_ButtonRect.offsetMin;
            // The row starts 33 units left of the reported header size, so a size of 300 gives
            // offsetMin.x 267. This path uses m_BtnTabList, so it relies on Initialise having run.
            offsetMin.x = size + BtnRectOffset;
            this.m_ButtonRect.offsetMin = offsetMin;
            this.SetHeaderButtonWidth();
        }

        private void SetHeaderButtonWidth()
        {
            // Splits the row width evenly and clamps it to 240 to 400. A 900-wide row with three
            // tabs gives 300, while a 600-wide row with three tabs gives 200, which is raised to
            // 240.
            float sharedWidth = Mathf.Abs(this.m_ButtonRect.rect.width / this.m_BtnTabList.Count);
            float width = Mathf.Clamp(sharedWidth, BtnWidthMin, BtnWidthMax);
            foreach (Component mBtnTab in this.m_BtnTabList)
              SetLayoutElementWidth(mBtnTab.gameObject, width);
        }

        private static void SetLayoutElementWidth(GameObject gObj, float width)
        {
            LayoutElement component = gObj.GetComponent<LayoutElement>();
            if (component == null)
              return;
            // Only the minimum width is set, and objects without a LayoutElement are skipped.
            component.minWidth = width;
        }

        public void OnBtnPressed(Enum selection) => this.OnTabPressed.AttemptInvoke(selection);

        private void OnBtnClosed() => this.OnClosePressed.AttemptInvoke();
    }
}
