/*
 * Gives each navigation button a localised label chosen by its id, and keeps handles to the
 * optional alert and sale badges that sit under it. Awake looks up the first NavButtonAlert and
 * the first NavButtonSale in the button's children and exposes them read-only. Start turns the id
 * into a text key and applies the text to the label glyph mesh.
 */
using UnityEngine;

public class NavButton : Button
{
    public UIScreen targetScreen;
    public UI.Id id;
    public SpriteMeshGlyphExt label;
    public SpriteMeshAtlasExt icon;

    public NavButtonAlert alert { get; private set; }
    public NavButtonSale sale { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        // GetComponentInChildren returns null when no such child exists, so callers must be ready
        // for a button with no alert or no sale badge.
        alert = GetComponentInChildren<NavButtonAlert>();
        sale = GetComponentInChildren<NavButtonSale>();
    }

    protected override void Start()
    {
        base.Start();

        string textId = null;
        switch (id)
        {
            case UI.Id.Ok:          textId = "ok"; break;
            case UI.Id.Back:        textId = "back"; break;
            case UI.Id.Cancel:      textId = "cancel"; break;
            case UI.Id.Next:        textId = "next"; break;
            case UI.Id.Home:        textId = "home"; break;
            case UI.Id.Challenges:  textId = "challenges"; break;
            case UI.Id.Mates:       textId = "mates"; break;
            case UI.Id.Me:          textId = "me"; break;
            case UI.Id.Pitstop:     textId = "pitstop"; break;
            case UI.Id.Missions:    textId = "missions"; break;
            case UI.Id.Daily:       textId = "daily"; break;
            case UI.Id.Weekly:      textId = "weekly"; break;
            case UI.Id.Settings:    textId = "settings"; break;
            case UI.Id.Stats:       textId = "stats"; break;
            case UI.Id.Garage:      textId = "garage"; break;
            case UI.Id.Boosts:      textId = "boosts"; break;
            case UI.Id.Bank:        textId = "bank"; break;
            case UI.Id.Free:        textId = "free"; break;
            case UI.Id.Collection:  textId = "collection"; break;
            default:                textId = "fixme"; break;
        }
        if (textId != null)
        {
            label.text = Text.Get(textId);
            // The glyph mesh is rebuilt only after ApplyChanges, so setting the text alone would
            // not change what is drawn.
            label.ApplyChanges();
        }
    }
}
