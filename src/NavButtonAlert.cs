/*
 * Draws a count badge on a navigation button. It is hidden at Start and refreshed by OnScreenShow.
 * For the Pitstop id it shows how many boosts the shop says can be afforded, and plays an
 * attention animation only when that count differs from the count at the last refresh.
 */
using UnityEngine;
using System.Collections;

public class NavButtonAlert : MonoBehaviour 
{
    public SpriteMeshGlyphExt label;
    public SpriteMeshAtlasExt icon;

    public UI.Id id;

    /// <summary>
    /// This field is static, so every alert instance shares one last-seen count.
    /// </summary>
    static int _numAffordableBoosts = 0;

    Animator _animator;

    void Awake() 
    { 
        _animator = GetComponentInChildren<Animator>();
    }

    void Start() 
    { 
        gameObject.SetActive(false); 
    }

    public void OnScreenShow()
    {
        if (id == UI.Id.Pitstop)
        {
            int numAffordableBoosts = Shop.instance.GetNumAffordableBoosts();
            if (numAffordableBoosts > 0)
            {
                gameObject.SetActive(true);
                UIHelper.SetText(label, numAffordableBoosts.ToString());
                // For example, if the last count was 2 and the new count is 3, the badge shows "3"
                // and plays "go". A later refresh that still finds 3 plays nothing. A count of 0
                // hides the badge and stores 0, so the next nonzero count animates again.
                if (numAffordableBoosts != _numAffordableBoosts)
                {
                    StartAnim();
                }
            }
            else
            {
                gameObject.SetActive(false);
            }
            _numAffordableBoosts = numAffordableBoosts;
        }
    }

    [ContextMenu("StartAnim")]
    void StartAnim() 
    { 
        StartCoroutine(SetTriggerCR("go")); 
    }

    [ContextMenu("StopAnim")]
    void StopAnim() 
    { 
        StartCoroutine(SetTriggerCR("stop")); 
    }

    IEnumerator SetTriggerCR(string trigger)
    {
        // WaitForSeconds follows Time.timeScale, so the trigger fires one scaled second after the
        // call.
        yield return new WaitForSeconds(1f);
        _animator.SetTrigger(trigger);
    }
}
