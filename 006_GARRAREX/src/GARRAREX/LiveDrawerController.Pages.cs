using Brivator.UI.Panels;
using Brivator.UI.Panels.Components;

namespace GARRAREX
{
	public partial class LiveDrawerController
	{
		private LiveDrawerState_Animation.StateData m_AnimationData;
		private global::LiveDrawerState_DanceItemPicker.StateData m_DanceItemPickerData;
		private LiveDrawerState_Alert.StateData m_AlertData;

		/// <summary>The animation page's data (selection, shop button, play callbacks), made once for this drawer.</summary>
		public LiveDrawerState_Animation.StateData AnimationData => m_AnimationData ??= Wire(new LiveDrawerState_Animation.StateData());

		/// <summary>The dance picker page's data (play callbacks), made once for this drawer.</summary>
		public global::LiveDrawerState_DanceItemPicker.StateData DanceItemPickerData => m_DanceItemPickerData ??= Wire(new global::LiveDrawerState_DanceItemPicker.StateData());

		/// <summary>The alert page's data (gift and interaction counts), made once for this drawer.</summary>
		public LiveDrawerState_Alert.StateData AlertData => m_AlertData ??= Wire(new LiveDrawerState_Alert.StateData());

		private T Wire<T>(T data) where T : StateData
		{
			data.ChangeContentViewEvent = ChangeContentView;
			data.ChangeIconViewEvent = ChangeIconView;
			return data;
		}
	}
}
