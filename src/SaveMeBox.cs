/*
 * Runs the timed save-me offer. Show starts a coroutine that fills in the cost, the player's
 * spanner count and an optional extra message, then shrinks a time bar over the duration. If the
 * box is still open when the time runs out, the offer counts as refused. Buying spends spanners,
 * saves persistent data and raises onSaveMeActivated. With too few spanners, a purchase popup
 * opens instead, and its result chooses between activation and refusal. A refusal, whether by
 * timeout, skip touch box or popup, sets the game state to Ended and raises onSaveMeRefused.
 */
using System.Collections;
using Prime31;
using UnityEngine;

public class SaveMeBox : MySingletonMonoBehaviour<SaveMeBox>
{
    public static System.Action<bool> onShown;
    public static System.Action onSaveMeActivated;
    public static System.Action onSaveMeRefused;

    public float duration = 2.5f;
    public GameObject uiRoot;
    public SpriteMeshAtlasExt saveMeTimeBar;
    public Button saveMeButton;
    public SpriteMeshGlyphExt saveMeCostText;
    public SpriteMeshGlyphExt youHaveText;
    public GameObject skipSaveMeTouchBoxesRoot;

    public GameObject extraRoot;
    public SpriteMeshGlyphExt[] extraText;
    public SpriteMesh matePic;
    public Texture2D defaultMatePicTexture;

    /// <summary>
    /// The time for the current show: the value of duration, doubled when the extra message is
    /// visible.
    /// </summary>
    private float _duration;

    /// <summary>
    /// Set only by _Init. It enables the Show tweak and disables the Init tweak.
    /// </summary>
    private bool  _canShow;

    protected override void Awake()
    {
        base.Awake();
        // Set the camera on all the TouchBoxes
        Camera uiTouchCamera = GameObject.FindGameObjectWithTag("UI_STD_CAMERA").GetComponent<Camera>();
        UIHelper.SetCameraOnAllTouchBoxes(this.gameObject, uiTouchCamera);
    }

    private void Start()
    {
        saveMeButton.onTouchEnded += this.OnSaveMeButton;

        TouchBox[] touchBoxes = skipSaveMeTouchBoxesRoot.GetComponentsInChildren<TouchBox>();
        for (int i = 0, count = touchBoxes.Length; i < count; ++i)
        {
            touchBoxes[ i ].onTouchEnded += this.OnSkipSaveMe;
        }

        // Hidden once the handlers are attached. From then on, whether uiRoot is active tells
        // whether the offer is still open.
        uiRoot.SetActive( false );
    }

    #region API

    public void Show()
    {
        this.StartCoroutine( this.ShowCR() );
    }

    #endregion

    #region Private

    private IEnumerator ShowCR()
    {
        uiRoot.SetActive( true );
        RefreshExtra();

        if (onShown != null)
        {
            // Listeners receive whether the extra message is showing; RefreshExtra has just set
            // extraRoot active or inactive.
            onShown( extraRoot.activeInHierarchy ); 
        }

        // For example, the default duration of 2.5 gives 5 seconds when the extra message is
        // visible.
        _duration = extraRoot.activeInHierarchy ? this.duration * 2.0f : duration;

        int saveMeCost = SaveMe.instance.cost;
        UIHelper.SetText( saveMeCostText, saveMeCost.ToString() );
        UIHelper.SetText( youHaveText, Text.Get("you_have_x", PersistentData.currency.spanners) );

        // The repeat keeps running after a button closes the box. The activeInHierarchy check then
        // stops the bar updates. Scaling by 1 - t takes the bar from full to empty as t grows.
        yield return this.StartCoroutine( Toolbox.Coroutines.RepeatActionForDuration( _duration, (t) =>
        {
            if ( uiRoot.activeInHierarchy )
            {
                this.saveMeTimeBar.transform.SetLocalScaleX( 1.0f - t );
            }
        }));

        // Only a box still open at the end of the wait counts as a timeout. Buying or skipping has
        // already hidden uiRoot and handled the outcome, so no second refusal happens.
        if ( uiRoot.activeInHierarchy )
        {
            uiRoot.SetActive( false );
            yield return null; // This is to allow anything that was listening to this event, e.g. CurrentGame, to process the event BEFORE we change the state

            this.SaveMeRefused();
        }
    }

    private void RefreshExtra()
    {
        bool showMateMessage = false;

        int points = CurrentGame.instance.points;
        // First choice is the mate message. It needs the next higher score entry to be social and
        // the run to exceed 75% of that entry's score. For example, a target of 10000 with 7501
        // points shows "only 2499 to beat".
        ScoreTable.TableEntry scoreEntry = ScoreTable.instance.FindNextHigherScore( points );
        if ( scoreEntry != null )
        {
            if ( scoreEntry.social )
            {
                int targetScore = scoreEntry.score;
                string name = scoreEntry.name;
                if ( points > targetScore * 0.75f )
                {
                    SetMatePic( scoreEntry.socialId );
                    int diff = targetScore - points;
                    UIHelper.SetText( extraText[ 0 ], Text.Get("only_X_to_beat", Helper.FormatNumber(diff)  ) );
                    UIHelper.SetText( extraText[ 1 ], name );
                    UIHelper.SetText( extraText[ 2 ], Helper.FormatNumber(targetScore) );
                    this.matePic.meshRenderer.enabled = true;
                    extraText[ 0 ].visible = true;
                    extraText[ 1 ].visible = true;
                    extraText[ 2 ].visible = true;
                    // The mate layout sits higher than the text-only layouts, which use 220.
                    extraRoot.transform.SetLocalPositionY( 520.0f );
                    showMateMessage = true;
                }
            }
        }
        if ( !showMateMessage )
        {
            int highScore = PersistentData.lifetime.maxScore;
            // Second choice, used only when the run is not a new high score. For example, a stored
            // max of 8000 with 6100 points passes the 6000 threshold and shows 1900 to go.
            if ( !CurrentGame.instance.highScore )
            {
                if ( points > highScore * 0.75f )
                {
                    int diff = highScore - points;
                    UIHelper.SetText( extraText[ 0 ], Text.Get("only_X_high_score",  Helper.FormatNumber(diff)) );

                    this.matePic.meshRenderer.enabled = false;
                    extraText[ 0 ].visible = true;
                    extraText[ 1 ].visible = false;
                    extraText[ 2 ].visible = false;
                    extraRoot.transform.SetLocalPositionY( 220.0f );
                    showMateMessage = true;
                }
            }
        }
        if ( !showMateMessage )
        {
            // Last choice, for a new high score. If none of the three cases apply, the whole extra
            // area is hidden.
            if ( CurrentGame.instance.highScore )
            {
                UIHelper.SetText( extraText[ 0 ], Text.Get( "highest_ever" ) );

                this.matePic.meshRenderer.enabled = false;
                extraText[ 0 ].visible = true;
                extraText[ 1 ].visible = false;
                extraText[ 2 ].visible = false;
                extraRoot.transform.SetLocalPositionY( 220.0f );
                showMateMessage = true;
            }
        }

        extraRoot.SetActive( showMateMessage );
    }

    private void SetMatePic( string socialId )
    {
        // A null socialId, or a picture missing from the cache, falls back to the default texture.
        ProfilePictureCache.CachedPicture cps = socialId != null ? ProfilePictureCache.instance.FindCachedPicture( socialId ) : null;
        if ( cps == null )
        {
            this.matePic.meshRenderer.material.mainTexture = this.defaultMatePicTexture;
        }
        else
        {
            this.matePic.meshRenderer.material.mainTexture = cps.texture;
        }
    }

    private void OnSaveMeButton(Button _, MyTouch __)
    {
        // Ignored outside the SaveMe state, so a tap that arrives after a timeout or skip has
        // ended the offer does nothing.
        if (GameStateManager.state == GameState.SaveMe)
        {
            uiRoot.SetActive(false);
            int saveMeCost = SaveMe.instance.cost;
            // The spanners are deducted and the data saved before listeners hear about the
            // activation.
            if (Currency.instance.spanners >= saveMeCost)
            {
                Currency.instance.DecreaseBy(CurrencyType.Spanners, saveMeCost);
                PersistentData.instance.Save(true);

                this.ActivateSaveMe();
            }
            else
            {
                this.SaveMeCallToAction(saveMeCost);
            }
        }
    }

    /// <summary>
    /// Any touch box under skipSaveMeTouchBoxesRoot refuses at once. The running timer then finds
    /// uiRoot hidden and does not refuse again.
    /// </summary>
    private void OnSkipSaveMe(TouchBox _, MyTouch __)
    {
        uiRoot.SetActive(false);
        this.SaveMeRefused();
    }

    private void SaveMeCallToAction(int cost)
    {
        IAPHelper.NotEnoughCurrencyCTAPopup(CurrencyType.Spanners, cost, (result) =>
        {
            if ( result )
            {
                this.ActivateSaveMe();
            }
            else
            {
                this.SaveMeRefused();
            }
        } );  
    }

    private void SaveMeRefused()
    {
        // The state becomes Ended before the refusal listeners run.
        GameStateManager.instance.ChangeState(GameState.Ended);

        if (onSaveMeRefused != null)
        {
            onSaveMeRefused();
        }
    }

    private void ActivateSaveMe()
    {
        if (onSaveMeActivated != null)
        {
            onSaveMeActivated();
        }
    }

    #endregion

    #region Tweak

    /// <summary>
    /// Available only while UI.instance is null and before it has run once. It moves the state from
    /// Idle to Playing so that SaveMe can be entered.
    /// </summary>
    [Common.Support.Tweak(Label="Init", IsEnabled="_CanInit")]
    private void _Init()
    {
        // In the situation this is launched directly from editor, all states are at the initial state
        PersistentData.instance.Load();
        MyInput.instance.PushInputLayer(InputLayer.UI);
        GameStateManager.instance.ChangeState(GameState.Idle);

        // Start game playing
        GameStateManager.instance.ChangeState(GameState.Playing);

        duration = 5.0f;

        _canShow = true;
    }

    [Common.Support.Tweak(Label="Show", IsEnabled="_CanShow")]
    private void _Show()
    {
        // Make it believe save me is being displayed the first time (i.e. in game)
        if (GameStateManager.state == GameState.Ended )
        {
            // reset the game state
            GameStateManager.instance.ChangeState(GameState.Idle);
            GameStateManager.instance.ChangeState(GameState.Playing);
        }
        GameStateManager.instance.ChangeState(GameState.SaveMe);

        Show();
    }

    private bool _CanInit()
    {
        return UI.instance == null && !_canShow;
    }

    private bool _CanShow()
    {
        return _canShow;
    }

    #endregion

    #region Watch

    [Common.Support.Watch]
    private GameState gameState
    {
        get
        {
            return GameStateManager.state;
        }
    }

    [Common.Support.Watch]
    private int spanners
    {
        get
        {
            return Currency.instance.spanners;
        }
    }
    #endregion

}
