/*
 * Preview panel that fills two scrollers, for sub-models and animations, from caller-supplied
 * lists, and passes the user's choices back out through public Action fields. The caller stores
 * the lists with SetScrollerData and sets which parents are active, then calls
 * InitialiseScrollers; only scrollers whose parent is active are reloaded. Each cell looks up its
 * entry by index when it is shown and forwards presses to SubModelEventHandler or
 * AnimationEventHandler. A file dialog button passes any chosen path to LoadFileEventHandler.
 */
using UnityEngine;
using GARRAREX.UI.Components;
using ZString = Cysharp.Text.ZString;
using System;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.UI.Panels
{
	public class Panel_GolemPreview : Panel
	{
		[SerializeField]
		private CanvasGroup		                m_CanvasGroup;

		[SerializeField]
		private GARRAREXTextMeshProUGUI				m_HelpText;

		[Header("Sub Models Scroller")]
		[SerializeField]
		private GameObject                      m_SubModelsParent;
		[SerializeField]
		private GARRAREXEnhancedScroller            m_SubModelsScroller;

		[Header("Animations Scroller")]
		[SerializeField]
		private GameObject						m_AnimationCellsParent;
		[SerializeField]
		private GARRAREXEnhancedScroller			m_AnimationScroller;

		private List<SubModelButtonCellData>	m_SubModelCells			= new List<SubModelButtonCellData>();
		private List<ItemPreviewAnimationData>	m_AnimationCells		= new List<ItemPreviewAnimationData>();

		public Action<string>					LoadFileEventHandler;

		public Action<SubModelButtonCellData>	SubModelEventHandler;
		public Action<ItemPreviewAnimationData>	AnimationEventHandler;

		/// <summary>
		/// Both lists are kept by reference and only read when InitialiseScrollers reloads, so a
		/// change in size needs another call to InitialiseScrollers.
		/// </summary>
		public void SetScrollerData(List<SubModelButtonCellData> subModelData, List<ItemPreviewAnimationData> animationData)
		{
			m_SubModelCells		= subModelData;
			m_AnimationCells	= animationData;
		}

		public void SetSubModelsActive(bool state)
		{
			m_SubModelsParent.SetActive(state);
		}

		public void SetAnimationsActive(bool state)
		{
			m_AnimationCellsParent.SetActive(state);
		}

		public void SetHelpText(string text)
		{
			m_HelpText.text = text;
		}

		public void SetCanvasGroupEnabled(bool enabled)
		{
			m_CanvasGroup.interactable = enabled;
			// When disabled, the panel is fully transparent and not interactable.
			m_CanvasGroup.alpha = enabled ? 1 : 0;
		}

		public void LoadFilePressed()
		{
			string path = string.Empty;
			path = FileDialogWindows.OpenFile("Select lkwdbundle or fbx file", "");
            // A cancelled dialog returns an empty path, and no load event is raised.
            if (!string.IsNullOrEmpty(path))
                LoadFileEventHandler.AttemptInvoke(path);
		}

        private void OnSubModelCellSelected(SubModelButtonCellData data)
        {
            SubModelEventHandler.AttemptInvoke(data);
        }

        private void OnAnimationCellSelected(ItemPreviewAnimationData data)
        {
            AnimationEventHandler.AttemptInvoke(data);
        }

		public void InitialiseScrollers()
		{
			// activeInHierarchy also requires every ancestor to be active, so SetSubModelsActive
			// and SetAnimationsActive must be called before this.
			if(m_SubModelsParent.activeInHierarchy)
			{
				m_SubModelsScroller.CellHandling	= GetSubModelCellView;
				m_SubModelsScroller.Reload(m_SubModelCells.Count);
			}

			if (m_AnimationCellsParent.activeInHierarchy)
			{
				m_AnimationScroller.CellHandling		= GetAnimationCellView;
				m_AnimationScroller.Reload(m_AnimationCells.Count);
			}
		}
		
		public void GetSubModelCellView(EnhancedScrollerCellView cell, int dataIndex)
		{
			// The as-cast assumes the scroller's cell prefab is a SubModelButtonCell.
			var cellView		= cell as SubModelButtonCell;
			var cellData		= m_SubModelCells[dataIndex];
			cellView.Setup(cellData);
			cellView.PressedEventHandler	= OnSubModelCellSelected;
		}

        public void GetAnimationCellView(EnhancedScrollerCellView cell, int dataIndex)
        {
            var cellView	= cell as ItemPreviewButtonCell;
			var cellData	= m_AnimationCells[dataIndex];
            cellView.Setup(cellData.Index, cellData.Name);
			// A new closure captures this cell's data each time a recycled cell is filled, so a
			// press always reports the entry that cell is currently showing.
			cellView.OnSelectedEvent = (a) => { OnAnimationCellSelected(cellData); };
		}
	}
}
