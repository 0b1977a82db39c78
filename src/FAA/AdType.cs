namespace FAA
{
    /// <summary>
    /// Kind of ad fetched for a Flurry ad space.
    /// </summary>
    public enum AdType
    {
        Fullscreen
    }
}
