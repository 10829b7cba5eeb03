using Brivator;
using GARRAREX.UI;

/// <summary>ActionController's avatar parts: its name tag, its Avakin and its animations.</summary>
public partial class ActionController
{
	public NameTag NameTag { get; set; }
	public AvakinController AvakinController { get; set; }
	public AnimationController AnimationController { get; set; }

	/// <summary>Sets the name tag up again with the current names (after a name or badge change).</summary>
	public void ReInitializeNameTag()
	{
		if (NameTag != null)
			NameTag.Setup(SouqaId, NickName, transform, false, ProcessedNickName);
	}
}
