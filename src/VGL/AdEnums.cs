/*
 * Groups four independent ad-related enums; none assigns explicit values, so each numbers its
 * members from zero.
 */
namespace VGL
{
    public enum AdType
    {
        Normal,
        Incentivised,
        IncentivisedWithCloseButton
    }

    public enum AndroidAdOrientation
    {
        AutoRotate,
        MatchVideo
    }

    public enum Gender
    {
        /// <summary>
        /// Being zero, Unknown is the default for an unassigned Gender.
        /// </summary>
        Unknown,
        Male,
        Female
    }

    public enum IosAdOrientation
    {
        Portrait,
        LandscapeLeft,
        LandscapeRight,
        PortraitUpsideDown,
        Landscape,
        All,
        AllButUpsideDown
    }
}
