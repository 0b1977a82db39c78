namespace CB
{
    /// <summary>
    /// How a shown Chartboost interstitial or more-apps page ended, as the Android plugin reports it
    /// ("close" or "click").
    /// </summary>
    public enum FinishType
    {
        Close,
        Click
    }
}
