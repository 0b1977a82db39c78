/*
 * Wires a fixed array of NavButtons into one group. Awake subscribes to every button's touch-ended
 * event and passes the touched button on through onButton. The group can also find a button by id
 * and mark buttons selected by id.
 */
using UnityEngine;
using System;

public class NavButtonGroup : MyMonoBehaviour
{
    public Action<NavButton> onButton;
    public NavButton[] navButtons;

    int _numButtons;

    protected override void Awake()
    {
        base.Awake();

        // The count is cached here, so GetButton and SetSelectedButton rely on Awake having run.
        _numButtons = navButtons.Length;
        for (int i = 0; i < _numButtons; ++i)
        {
            navButtons[i].onTouchEnded += OnButton;
        }
    }

    void Start()
    {
    }

    /// <summary>
    /// Returns the first button with a matching id, or null when none matches.
    /// </summary>
    public NavButton GetButton(UI.Id id)
    {
        for (int i = 0; i < _numButtons; ++i)
        {
            NavButton navButton = navButtons[i];
            if (navButton.id == id)
            {
                return navButton;
            }
        }
        return null;
    }

    public void SetSelectedButton(UI.Id id)
    {
        for (int i = 0; i < _numButtons; ++i)
        {
            NavButton navButton = navButtons[i];
            // Every button with the given id is selected and all others are cleared. An id that no
            // button has clears them all.
            navButton.isSelected = navButton.id == id;
        }
    }

    void OnButton(Button button, MyTouch touch)
    {
        NavButton navButton = button as NavButton;
        if (onButton != null)
        {
            onButton(navButton);
        }
    }
}
