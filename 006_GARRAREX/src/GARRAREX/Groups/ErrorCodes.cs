/*
 * Clan error code strings gathered as named constants, so that code can compare a received code
 * against a name instead of a bare literal.
 */
namespace GARRAREX.Groups
{
    /// <summary>
    /// Holds only const members, so each value is compiled into the assemblies that read it;
    /// changing a value needs those assemblies rebuilt.
    /// </summary>
    public static class ErrorCodes
    {
        /// <summary>
        /// All 26 codes share the CLN- prefix and have distinct four-digit numbers. The numbers
        /// have gaps, and no constant here matches a value in a gap.
        /// </summary>
        public const string CLAN_ALREADY_EXISTS = "CLN-1001";
        public const string CLAN_NOT_OPEN_FOR_JOINING = "CLN-1004";
        public const string CLAN_DATA_VERIFICATION_FAILED = "CLN-1005";
        public const string CLAN_IS_FULL = "CLN-1006";
        public const string INVITE_REVOKED = "CLN-1010";
        public const string USER_ALREADY_CLAN_MEMBER = "CLN-1012";
        public const string CLAN_NOT_SUPPORT_JOIN_REQUESTS = "CLN-1015";
        public const string USER_JOIN_REQUEST_LIMIT_REACHED = "CLN-1016";
        public const string CLAN_JOIN_REQUEST_LIMIT_REACHED = "CLN-1017";
        public const string CLAN_JOIN_REQUEST_STATUS_ALREADY_SET = "CLN-1019";
        public const string INVITE_LIMIT_REACHED = "CLN-1023";
        public const string FAILED_TO_DEBIT_ACCOUNT = "CLN-1025";
        public const string NOT_ALLOWED_TO_KICK_MEMBER = "CLN-1026";
        public const string CANNOT_TRANSFER_OWNERSHIP_TO_MEMBER = "CLN-1027";
        public const string CLAN_NAME_RESERVED = "CLN-1031";
        public const string CLAN_INVALID_AGE_VERIFICATION = "CLN-1032";
        public const string CLAN_LOCKED = "CLN-1034";
        public const string USER_IS_NOT_MEMBER = "CLN-1035";
        public const string CLAN_PRIVATE = "CLN-1037";
        public const string USER_ALREADY_CLAN_OWNER = "CLN-1038";
        public const string CLAN_NAME_IS_NOT_ALLOWED = "CLN-1039";
        public const string CLAN_NAME_IS_TAKEN = "CLN-1040";
        public const string CLAN_INVALID_PRIVACY_OPTION = "CLN-1041";
        public const string CLAN_INVALID_DESCRIPTION = "CLN-1042";
        public const string CLAN_INVALID_AGE_RESTRICTION = "CLN-1043";
        /// <summary>
        /// Entries run in ascending numeric order, so a new code goes in at its number.
        /// </summary>
        public const string CLAN_PRICE_MISMATCH = "CLN-1044";
    }
}
