/*
 * Static LocalisationKey fields, each built once when the class is first used, from a string equal
 * to the field's name, so renaming a field alone leaves its key text unchanged.
 */
namespace GARRAREX
{
	public static partial class LocalisationKeys
	{
		// The group management screen's keys.
		public static readonly LocalisationKey GroupsReceivedEmptyTitle = new LocalisationKey("GroupsReceivedEmptyTitle");
		public static readonly LocalisationKey GroupsReceivedEmptySubtitle = new LocalisationKey("GroupsReceivedEmptySubtitle");
		/// <summary>
		/// The invite-sent keys mirror the received pair above: one title and one subtitle.
		/// </summary>
		public static readonly LocalisationKey GroupsInviteSentEmptyTitle = new LocalisationKey("GroupsInviteSentEmptyTitle");
		public static readonly LocalisationKey GroupsInviteSentEmptySubtitle = new LocalisationKey("GroupsInviteSentEmptySubtitle");
		public static readonly LocalisationKey GroupsPromoteFeedback = new LocalisationKey("GroupsPromoteFeedback");
		public static readonly LocalisationKey GroupsDemoteFeedback = new LocalisationKey("GroupsDemoteFeedback");
		/// <summary>
		/// Only leaving has a title key of its own; disband and transfer ownership have body keys
		/// alone.
		/// </summary>
		public static readonly LocalisationKey GroupsLeaveGroupTitle = new LocalisationKey("GroupsLeaveGroupTitle");
		public static readonly LocalisationKey GroupsLeaveGroupBody = new LocalisationKey("GroupsLeaveGroupBody");
		public static readonly LocalisationKey GroupsDisbandGroupBody = new LocalisationKey("GroupsDisbandGroupBody");
		public static readonly LocalisationKey GroupsTransferOwnershipBody = new LocalisationKey("GroupsTransferOwnershipBody");
		public static readonly LocalisationKey GroupsInviteLimitTooltip = new LocalisationKey("GroupsInviteLimitTooltip");
	}
}
