/*
 * Shows the screen that carries the tap-to-start button. Each show triggers the pitstop nav
 * button's sale and alert displays. A tap from Idle starts a run and forwards the UI to the HUD. A
 * coroutine then waits for more than 5 seconds without a touch and more than 5 seconds past
 * showTime, then shows one of three rotating hints taken from parallel arrays at a persisted
 * index.
 */
using System.Collections;
using UnityEngine;

public class ScoreScreen : UIScreen
{
    private const int NumHints = 3;

    public Button tapToStartButton;

    /// <summary>
    /// Paired by index with _hintArrowLocations. Both arrays need NumHints entries, because the
    /// persisted index reads both of them directly.
    /// </summary>
    private readonly string[] _hintMessageIds = new[]
    {
        "great_boosts_available",
        "change_your_car",
        "change_your_helmet"
    };

    private readonly HintBar.ArrowLocation[] _hintArrowLocations = new[]
    {
        HintBar.ArrowLocation.Location3of4,
        HintBar.ArrowLocation.Location2of4,
        HintBar.ArrowLocation.Location2of4
    };

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();

        this.tapToStartButton.onTouchEnded += this.OnTapToStartButton;
    }

    public override void Show(UI.Id? tab, System.Action onCompleted)
    {
        base.Show(tab, onCompleted);
        //Insert Sale handler
        _navButtonGroup.GetButton(UI.Id.Pitstop).sale.OnScreenShow();

        //Insert Alaert on button
        NavButtonAlert alert = _navButtonGroup.GetButton(UI.Id.Pitstop).alert;
        alert.OnScreenShow();
    }

    protected override void OnShow(UI.Id? tab)
    {
        this.StartCoroutine(this.HintbarCR());
    }

    private void OnTapToStartButton(Button button, MyTouch touch)
    {
        // Acts only from Idle; taps in any other state are ignored, so a double tap cannot start
        // two runs.
        if (GameStateManager.state == GameState.Idle)
        {
            GameStateManager.instance.ChangeState(GameState.Playing);

            UI.instance.Forward(UI.instance.hudScreen);
        }
    }

    private IEnumerator HintbarCR()
    {
        while (true)
        {
            if (!HintBar.instance.isActive && MyInput.instance.timeSinceLastTouch > 5f &&
                Time.time > showTime + 5f)
            {
                var index = PersistentData.misc.nextResultsScreenHint;
                var id = this._hintMessageIds[index];
                var message = Text.Get(id);
                var arrowLocation = this._hintArrowLocations[index];

                HintBar.instance.Show(message, arrowOn: true, arrowLocation: arrowLocation);

                // With NumHints at 3, index 2 wraps to 0, giving the cycle 0, 1, 2, 0 across
                // shows.
                if (index == NumHints - 1)
                {
                    PersistentData.misc.nextResultsScreenHint = 0;
                }
                else
                {
                    PersistentData.misc.nextResultsScreenHint += 1;
                }

                // Only one hint is shown per show.
                break;
            }

            yield return null;
        }
    }
}
