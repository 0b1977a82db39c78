/*
 * A button that also shows the nut and spanner balances, counting the changed one up or down over
 * one second whenever Currency reports a change. It subscribes in Start and unsubscribes on
 * destroy; Refresh sets both texts at once without animation.
 */
using UnityEngine;
using System.Collections;

public class CurrencyButton : Button
{
    public SpriteMeshGlyphExt nuts;
    public SpriteMeshGlyphExt spanners;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        Currency.onBalanceChanged += OnBalanceChanged;
    }

    void OnDestroy()
    {
        Currency.onBalanceChanged -= OnBalanceChanged;
    }

    public void Refresh()
    {
        UIHelper.SetText(nuts, Toolbox.NumberHelper.Format(Currency.instance.nuts));
        UIHelper.SetText(spanners, Toolbox.NumberHelper.Format(Currency.instance.spanners));
    }

    void OnBalanceChanged(CurrencyType type, int fromBalance, int toBalance)
    {
        // Coroutines cannot start on an inactive object, so changes made while hidden are not
        // animated, and calling Refresh brings the texts up to date.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(AnimateBalanceCR(type, fromBalance, toBalance));
        }
    }

    System.Collections.IEnumerator AnimateBalanceCR(CurrencyType type, int fromBalance, int toBalance)
    {
        float start = fromBalance;
        float end = toBalance;
        float duration = 1;             // in sec
        float time = 0;
        while (time < duration)
        {
            float t = Mathf.Clamp01(time/duration);
            // The cast truncates toward zero; for example, 100 to 200 at t 0.5 shows 150.
            int val = (int)Mathf.Lerp(start, end, t);

            if (type == CurrencyType.Nuts)
            {
                nuts.text = Toolbox.NumberHelper.Format(val);
                nuts.ApplyChanges();
            }
            else if (type == CurrencyType.Spanners)
            {
                spanners.text = Toolbox.NumberHelper.Format(val);
                spanners.ApplyChanges();
            }

            time += Time.deltaTime;
            yield return null;
        }

        // The final text uses the live balance rather than toBalance, so when animations overlap
        // they all end on the current value.
        if (type == CurrencyType.Nuts)
        {
            nuts.text = Toolbox.NumberHelper.Format(Currency.instance.nuts);
            nuts.ApplyChanges();
        }
        else if (type == CurrencyType.Spanners)
        {
            spanners.text = Toolbox.NumberHelper.Format(Currency.instance.spanners);
            spanners.ApplyChanges();
        }
    }
}
