/*
 * A singleton popup that announces a collection reward. Show moves the graphics on screen, pushes
 * a reward input layer and runs ShowCR, which fills in the text and icon, plays the fanfare,
 * scales the icon in and waits for a tap. When ShowCR ends, the completion action pops the input
 * layer, stops all coroutines including the endless spins, hides the popup, returns it to its
 * starting position and calls onClosed. Tweak attributes mark methods that show each listed reward
 * type or play the fanfare directly.
 */
using UnityEngine;
using Common.Support;
using System.Collections;

public class CollectionReward : MySingletonMonoBehaviour<CollectionReward>
{
    public GameObject gfxRoot;
    public SpriteMeshGlyphExt mainText;
    public SpriteMeshGlyphExt rewardText;
    public SpriteMeshAtlasExt background;
    public SpriteMeshAtlasExt rewardIcon;
    public SpriteMeshAtlasExt sunburst;
    public TouchBox touchBox;
    Vector3 _offscreenPos;
    bool _touched;

    protected override void Awake()
    {
        addTweaker = true;
        base.Awake();
    }

    void Start()
    {
        // The position set in the scene serves as the hidden position that Show's completion
        // action restores.
        _offscreenPos = localPosition;
        touchBox.onTouchEnded += OnTouchEnded;
        gfxRoot.SetActive(false);
        Initialised();
    }

    public void Show(Collection.RewardType rewardType, System.Action onClosed=null)
    {
        gfxRoot.SetActive(true);
        // The origin is the on-screen position.
        localPosition = new Vector3(0, 0, 0);
        // The spin coroutines run until the popup closes, when the completion action stops them.
        StartCoroutine(SpinCR(background, 60f));
        MyInput.instance.PushInputLayer(InputLayer.Reward);
        StartCoroutine(Toolbox.Coroutines.WaitForCoroutineThenDoAction(this, ShowCR(rewardType),
            () => 
            {
                MyInput.instance.PopInputLayer();
                // This also ends the sunburst spin that ShowCR started, since neither spin
                // finishes on its own.
                StopAllCoroutines();
                gfxRoot.SetActive(false);
                localPosition = _offscreenPos;

                if (onClosed != null)
                {
                    onClosed();
                }
            }
        ));
    }

    [Tweak(Collection.RewardType.IncrementMultiplierBy1)]
    [Tweak(Collection.RewardType.IncrementMultiplierBy5)]
    [Tweak(Collection.RewardType.Spannersx3)]
    [Tweak(Collection.RewardType.IncrementMultiplierBy3)]
    [Tweak(Collection.RewardType.IndestructiblePickupsx3)]
    [Tweak(Collection.RewardType.IndestructiblePickupsx10)]
    [Tweak(Collection.RewardType.Spannersx5)]
    void _Show(Collection.RewardType rewardType)
    {
        Show(rewardType);
    }

    [Tweak()]
    void _PlayFanfare()
    {
        PlaySfx();
    }

    IEnumerator ShowCR(Collection.RewardType rewardType)
    {
        // Cleared first, so a tap from before this show cannot end it at once.
        _touched = false;
        mainText.visible = false;
        UIHelper.SetText(rewardText, Collection.instance.GetTextForReward(rewardType));
        StartCoroutine(SpinCR(sunburst, -30f));
        string elementName = Collection.instance.GetGfxElementNameForReward(rewardType);
        UIHelper.SetElement(rewardIcon, elementName);

        // Play fanfare
        PlaySfx();

        // Scale in
        yield return StartCoroutine(Toolbox.Coroutines.RepeatActionForDuration(0.25f,
            t => rewardIcon.transform.localScale = new Vector3(t, t, t)));
            
        // Delay
        yield return new WaitForSeconds(1f);
        // The prompt appears only after the scale-in and a one-second pause, but a tap during that
        // time is still recorded and ends the wait on the next frame.
        mainText.visible = true;
        UIHelper.SetText(mainText, Text.Get("tap_to_continue"));        

        // Wait for user to touch, then close UI
        while (!_touched)
        {
            yield return null;
        }
        _touched = false;
    }

    void PlaySfx()
    {
        SfxController.instance.PlayOneShot(AudioClipId.CollectionReward);
    }

    void OnTouchEnded(TouchBox touchBox, MyTouch touch)
    {
        _touched = true;
    }

    /// <summary>
    /// Rotates forever at speed degrees per second, with the angle decreasing when speed is
    /// positive; wrapping keeps the angle within about ±360.
    /// </summary>
    IEnumerator SpinCR(SpriteMeshAtlasExt sprite, float speed)
    {
        float zRot = 0;
        while (true)
        {
            sprite.transform.localEulerAngles = new Vector3(0, 0, zRot);
            zRot -= (Time.deltaTime*speed);
            if (zRot < -360f)
            {
                zRot += 360f;
            }
            else if (zRot > 360f)
            {
                zRot -= 360f;
            }            
            yield return null;
        }
    }
}
