/// <summary>
/// Holds the nut icon, spanner icon and amount text of one share reward badge.
/// </summary>
public class SocialBragReward : MyMonoBehaviour
{
    public SpriteMeshAtlasExt nut;
    public SpriteMeshAtlasExt spanner;
    public SpriteMeshGlyphExt text;

    protected override void Awake()
    {
        base.Awake();
    }
}
