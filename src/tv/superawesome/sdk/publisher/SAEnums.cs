namespace tv.superawesome.sdk.publisher
{
    /**
     * Enum stating the possible banner positions (for banner ads)
     */
    public enum SABannerPosition
    {
        /// <summary>
        /// TOP is 0 and BOTTOM is 1.
        /// </summary>
        TOP,
        BOTTOM
    };

    /**
     * Enum stating the possible configuration types
     */
    public enum SAConfiguration
    {
        PRODUCTION,
        STAGING
    };

    /** 
     * Enum with all the available events.
     */
    public enum SAEvent
    {
        /// <summary>
        /// No explicit values: adLoaded is 0 and adClosed is 8, so reordering changes every number.
        /// </summary>
        adLoaded,
        adEmpty,
        adFailedToLoad,
        adAlreadyLoaded,
        adShown,
        adFailedToShow,
        adClicked,
        adEnded,
        adClosed
    };

    /**
     * Enum stating the possible screen orientations for the displayed ad
     */
    public enum SAOrientation
    {
        /// <summary>
        /// ANY is 0, the value an unset field of this type holds.
        /// </summary>
        ANY,
        PORTRAIT,
        LANDSCAPE
    };
}
