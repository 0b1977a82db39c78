/*
 * Displays the current score, nuts and multiplier as text. Score and nuts follow CurrentGame
 * metric events, but only when isOnHud is set. The multiplier text follows every Multiplier event.
 * Any instance refreshes all three values from the singletons when it receives UITab_Message_Show.
 * On the HUD, a rising multiplier plays the text's animation, and a tutorial restart triggers a
 * full refresh.
 */
using UnityEngine;

public class ScoreNutsMultiplier : MyMonoBehaviour
{
    public bool isOnHud = false;
    public SpriteMeshGlyphExt scoreText;
    public SpriteMeshGlyphExt nutsText;
    public SpriteMeshGlyphExt multiplierText;
    /// <summary>
    /// Cached in Awake from the multiplier text's object; used for both playing and stopping the
    /// animation.
    /// </summary>
    private Animation multiplierTextAnimation;

    protected override void Awake()
    {
        base.Awake();
        this.multiplierTextAnimation = this.multiplierText.animation;

        CurrentGame.onMetricChanged += this.OnMetricChanged;
        Multiplier.onChanged += this.OnMultiplierChanged;
    }

    void Start()
    {
        // Subscribed after every Awake, so CurrentGame has reset the run when this refreshes.
        GameStateManager.onGameStateTransition += this.OnGameStateTransition;
    }

    void OnDestroy()
    {
        CurrentGame.onMetricChanged -= this.OnMetricChanged;
        Multiplier.onChanged -= this.OnMultiplierChanged;
        GameStateManager.onGameStateTransition -= this.OnGameStateTransition;
    }

    void Refresh()
    {
        SetScore( CurrentGame.instance.points );
        SetNuts( CurrentGame.instance.nuts );
        SetMultiplier( Multiplier.instance.GetCurrent() );
    }

    /// <summary>
    /// Only Points and Nuts are handled; any other metric matches no case and is ignored.
    /// </summary>
    void OnMetricChanged(CurrentGameMetric metric, int fromValue, int toValue, object context = null)
    {
        if ( isOnHud )
        {
            switch ( metric )
            {
                case CurrentGameMetric.Points:
                    this.SetScore( toValue );
                    break;
                case CurrentGameMetric.Nuts:
                    this.SetNuts( toValue );
                    break;
            }
        }
    }

    void OnGameStateTransition(GameStateTransition transition)
    {
        // A tutorial restart resets the run's figures without a metric change.
        if ( isOnHud && transition == GameStateTransition.RestartingTutorial_To_Playing )
        {
            this.Refresh();
        }
    }

    /// <summary>
    /// The text updates on every instance. The animation plays only on the HUD and only on an
    /// increase: for example, 2 to 3 plays it, but 3 to 1 does not.
    /// </summary>
    void OnMultiplierChanged(int fromValue, int toValue)
    {
        if ( isOnHud )
        {
            if ( toValue > fromValue )
            {
                this.multiplierTextAnimation.Play();
            }
        }

        SetMultiplier( toValue );
    }

    void SetScore(int val)
    {
        string score = val.ToString();
        UIHelper.SetText( this.scoreText, score );
    }

    void SetNuts(int val)
    {
        string nuts = val.ToString();
        UIHelper.SetText( this.nutsText, nuts );
    }

    void SetMultiplier(int val)
    {
        // For example, a value of 3 is shown as x3.
        string multi = string.Format("x{0}", val);
        UIHelper.SetText( this.multiplierText, multi );
    }

    void UITab_Message_Show()
    {
        this.Refresh();
    }

    /// <summary>
    /// Stops the multiplier animation if it is playing; a LoopMessage that arrives while it is
    /// stopped does nothing.
    /// </summary>
    void LoopMessage(GameObject sender)
    {
        if ( this.multiplierTextAnimation.isPlaying )
        {
            this.multiplierTextAnimation.Stop();
        }
    }
}
