using GARRAREX.UI.Panels;

/// <summary>
/// What photo mode hands to the snapshot and portrait states: the kind of photo and the photo
/// mode panel, which they hide while they show their own and show again when they leave.
/// </summary>
public class PhotoModeData
{
	private readonly Panel m_Panel;

	public State_PhotoSnapshot.ePhotoState State { get; }

	public PhotoModeData(Panel panel, State_PhotoSnapshot.ePhotoState state)
	{
		m_Panel = panel;
		State = state;
	}

	public void HidePanel()
	{
		if (m_Panel != null)
		{
			m_Panel.Hide(false, false);
		}
	}

	public void ShowPanel()
	{
		if (m_Panel != null)
		{
			m_Panel.Show(false);
		}
	}
}
