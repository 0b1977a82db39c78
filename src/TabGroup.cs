using System;
using System.Collections;
using UnityEngine;

/*
 * Control transitions between tabs.
 * Automatically toggles their visibilities.
 */

public class TabGroup : MyMonoBehaviour
{
  /// <summary>
  /// Raised for every TabGroup's swap, so listeners can react without holding a reference to a
  /// particular group.
  /// </summary>
  public static Action<UITab, UITab> onSwapBegan;
  public static Action<UITab, UITab> onSwapEnded;

  /// <summary>
  /// Per-instance hooks, raised around the static pair: onSwapTabBegan before onSwapBegan,
  /// onSwapTabEnded after onSwapEnded.
  /// </summary>
  public Action<UITab, UITab> onSwapTabBegan;
  public Action<UITab, UITab> onSwapTabEnded;

  public UITab defaultTab;

  protected UITab[] _tabs;

  UITab _currentTab;
  int _numTabs;
  /// <summary>
  /// Local X used to park inactive tabs; Show and SwapTabCR move tabs here rather than hiding them.
  /// </summary>
  float _offscreenX = 2000;

  //--------------------------------------------------------------------------------
  // PROPERTIES

  public UITab currentTab { get { return _currentTab; } }

  public bool isTabSwapInProgress
  {
    // SwapTab() sets currentTab null when a swap begins.
    // It is not set back again until the swap has completed.
    // Therefore if currentTab is null, a swap is in progress.
    get { return _currentTab == null; }
  }

  //--------------------------------------------------------------------------------
  // PUBLIC

  protected override void Awake()
  {
    base.Awake();

    // Tabs are gathered once; tabs added to the hierarchy later are never swapped or shown.
    _tabs = GetComponentsInChildren<UITab>();
    _numTabs = _tabs.Length;

    //
    // Setup defaults.
    //

    // If there is only one tab, just show it; no swapping to do.
    if (_numTabs == 1)
    {
      // A single child tab overrides whatever defaultTab was set in the inspector.
      defaultTab = _tabs[0];
      defaultTab.DestroyFade();
    }

    // If defaultTab is unset and there are several tabs, currentTab starts null and
    // isTabSwapInProgress reports true until Show is given an id.
    _currentTab = defaultTab;
  }

  public void Back()
  {
    for (int i = 0; i < _numTabs; ++i)
    {
      UITab tab = _tabs[i];
      tab.Back();
    }
  }

  /// <summary>
  /// With no id, the current tab stays and the others are just moved offscreen again.
  /// </summary>
  public void Show(UI.Id? id = null)
  {
    if (id != null)
    {
      // An id not found among the tabs leaves currentTab null, which then reads as a swap in
      // progress.
      _currentTab = GetTab(id.Value);
    }
    Debug.Log("TAB numtabs " + _numTabs);
    for (int i = 0; i < _numTabs; ++i)
    {
      UITab tab = _tabs[i];

      if (tab == _currentTab)
      {
        // Use localPosition over localScale here, since you can only
        // show world canvases if they're at scale (1,1,1).
        tab.localPositionX = 0;

        tab.Show();
        Debug.Log("TAB " + i + " = y0");
      }
      else
      {
        tab.localPositionX = _offscreenX;
        Debug.Log("TAB " + i + " = y" + _offscreenX);
      }
    }
  }

  public UITab GetTab(UI.Id id)
  {
    for (int i = 0; i < _numTabs; ++i)
    {
      UITab tab = _tabs[i];
      if (tab.id == id) return tab;
    }
    return null;
  }

  public void SwapTo(UI.Id id)
  {
    // Swap requests made while another swap runs are dropped, not queued.
    if (_currentTab != null)
    {
      UITab masterTab = GetTab(id);
      // GetTab may return null for an unknown id; SwapTabCR would then fail on toTab.Show.
      SwapTab(masterTab);
    }
  }

  //--------------------------------------------------------------------------------
  // PRIVATE

  void SwapTab(UITab toTab)
  {
    UITab fromTab = _currentTab;

    // Set currentTab to null to indicate a swap is in progress.
    _currentTab = null;

    if (onSwapTabBegan != null)
      onSwapTabBegan(fromTab, toTab);

    if (onSwapBegan != null)
      onSwapBegan(fromTab, toTab);

    // Runs only after both the out and in animations finish; restoring currentTab here is what
    // ends isTabSwapInProgress.
    Action callback = delegate
    {
      _currentTab = toTab;

      if (onSwapEnded != null)
        onSwapEnded(fromTab, toTab);

      if (onSwapTabEnded != null)
        onSwapTabEnded(fromTab, toTab);
    };

    StartCoroutine(Toolbox.Coroutines.WaitForCoroutineThenDoAction(this, SwapTabCR(fromTab, toTab), callback));
  }

  IEnumerator SwapTabCR(UITab fromTab, UITab toTab)
  {
    // Ensure that the toTab is visible now.
    // We won't swap its visibility back on until after we've completed the animation.
    toTab.Show();

    // Anim the current main tab out to the left.
    yield return StartCoroutine(SwapTabOutCR(fromTab));

    // When the swap out has completed, the fromTab should be offscreen.
    // The swap in will move the toTab onscreen.
    fromTab.localPositionX = _offscreenX;
    // The from tab is moved off before the to tab comes on, so both are never at X 0 together.
    toTab.localPositionX = 0;

    yield return StartCoroutine(SwapTabInCR(toTab));
  }

  IEnumerator SwapTabOutCR(UITab tab)
  {
    // Anim the current main tab out to the left.
    bool done = false;
    // The wait relies on SwapOut always calling its callback; if it never does, the swap never
    // ends and later SwapTo calls are ignored.
    tab.SwapOut(delegate
    {
      done = true;
    });
    while (!done) yield return null;
  }

  IEnumerator SwapTabInCR(UITab tab)
  {
    // Anim the tab in.
    bool done = false;
    tab.SwapIn(delegate
    {
      done = true;
    });
    while (!done) yield return null;
  }
}
