namespace ChartboostSDK
{
    public enum CBClickError
    {
        UriInvalid,
        UriUnrecognized,
        AgeGateFailure,
        Internal
    }

    public enum CBLevelType
    {
        /// <summary>
        /// Starts at 1, so CURRENT_AREA is 2 and OTHER_NONSEQUENTIAL is 5.
        /// </summary>
        HIGHEST_LEVEL_REACHED = 1,
        CURRENT_AREA,
        CHARACTER_LEVEL,
        OTHER_SEQUENTIAL,
        OTHER_NONSEQUENTIAL
    }

    public enum CBPIDataUseConsent
    {
        /// <summary>
        /// Unknown is -1, so NoBehavioral is 0 and YesBehavioral is 1.
        /// </summary>
        Unknown = -1,
        // Personal information cannot be shared with third-parties
        NoBehavioral,
        // Personal information can be shared with third-parties
        YesBehavioral
    }

    public enum CBStatusBarBehavior
    {
        Ignore,
        RespectButtons,
        Respect
    }
}
