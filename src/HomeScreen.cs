/*
 * Runs the home screen. Each show triggers the sale and alert displays on the pitstop nav button,
 * and keeps the nav button group hidden until the lifetime tutorial flag is set. After the
 * tutorial, OnShow starts a coroutine that waits for a quiet moment and then shows one hint. The
 * hint's text and arrow come from two parallel arrays, read at a persisted index that advances on
 * every hint.
 */
using System.Collections;
using UnityEngine;

public class HomeScreen : UIScreen
{
    private const int NumHints = 4;

    /// <summary>
    /// Paired by index with _hintArrowLocations. Both arrays need NumHints entries, because the
    /// persisted index reads both of them directly.
    /// </summary>
    private readonly string[] _hintMessageIds = new[]
    {
        "hintsbar_boostsandpowerups",
        "hintsbar_missions",
        "hintsbar_me",
        "hintsbar_mates"
    };

    private readonly HintBar.ArrowLocation[] _hintArrowLocations = new[]
    {
        HintBar.ArrowLocation.Location4of4,
        HintBar.ArrowLocation.Location1of4,
        HintBar.ArrowLocation.Location3of4,
        HintBar.ArrowLocation.Location2of4
    };

    protected override void Awake()
    {
        base.Awake();
    }

    public override void Show(UI.Id? tab, System.Action onCompleted)
    {
        base.Show(tab, onCompleted);

        _navButtonGroup.GetButton(UI.Id.Pitstop).sale.OnScreenShow();

        if (PersistentData.lifetime.completedTutorial)
        {
            _navButtonGroup.gameObject.SetActive(true);

            // show pitstop alert
            NavButtonAlert alert = _navButtonGroup.GetButton(UI.Id.Pitstop).alert;
            alert.OnScreenShow();
        }
        else
        {
            _navButtonGroup.gameObject.SetActive(false);
        }
    }

    protected override void OnShow(UI.Id? tab)
    {
        if (PersistentData.lifetime.completedTutorial) // no hints during tutorial
        {
            this.StartCoroutine(this.HintbarCR());
        }
    }

    private IEnumerator HintbarCR()
    {
        while (true)
        {
            // Checked every frame. A hint appears only when no other hint is on screen, the player
            // has not touched for more than 7 seconds, and more than 7 seconds have passed since
            // showTime.
            if (!HintBar.instance.isActive && MyInput.instance.timeSinceLastTouch > 7f &&
                Time.time > showTime + 7f)
            {
                var index = PersistentData.misc.nextHomeScreenHint;
                var id = this._hintMessageIds[index];
                var message = Text.Get(id);
                var arrowLocation = this._hintArrowLocations[index];

                HintBar.instance.Show(message, arrowOn: true, arrowLocation: arrowLocation);

                // for showing no.4 of hint on back to number 1
                if (index == NumHints - 1)
                {
                    PersistentData.misc.nextHomeScreenHint = 0;
                }
                else
                {
                    PersistentData.misc.nextHomeScreenHint += 1;
                }

                // Only one hint is shown per show, and the coroutine ends after it.
                break;
            }

            yield return null;
        }
    }
}
