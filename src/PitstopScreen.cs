/*
 * Each show of the pitstop screen triggers the bank button's sale display. It also starts a
 * coroutine that shows one fixed hint once the player has gone more than 5 seconds without a
 * touch. The currency button is locked from Start onward, and this screen's currency-button
 * handler takes no action.
 */
using System.Collections;
using UnityEngine;

public class PitstopScreen : UIScreen
{
    public PitstopScreen()
    {
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();

        this._currencyButton.isLocked = true;
    }

    protected override void OnShow(UI.Id? tab)
    {
        base.OnShow(tab);

    _navButtonGroup.GetButton(UI.Id.Bank).sale.OnScreenShow();
        this.StartCoroutine(this.HintbarCR());
    }

    private IEnumerator HintbarCR()
    {
        while (true)
        {
            if (!HintBar.instance.isActive && MyInput.instance.timeSinceLastTouch > 5f)
            {
                var message = Text.Get("hintsbar_morenuts");
                var arrowLocation = HintBar.ArrowLocation.Location3of4;

                HintBar.instance.Show(message, arrowOn: true, arrowLocation: arrowLocation);

                break;
            }

            yield return null;
        }
    }

    protected override void OnCurrencyButton(Button button, MyTouch touch)
    {
    }
}
