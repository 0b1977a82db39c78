/*
 * Makes a set of RadioButtons act as one exclusive choice. The selected index is shown as the
 * single button that is on and locked, and every other button is off and unlocked. Selection set
 * from code through index does not raise onButton, while a tap that moves the selection does.
 */
using UnityEngine;
using System;

public class RadioButtonGroup : MyMonoBehaviour
{
    public Action<int> onButton;
    public RadioButton[] buttons;

    /// <summary>
    /// The index defaults to 0, so the first button is selected until something changes it.
    /// </summary>
    int _index;
    int _numButtons;

    public int index
    {
        get
        {
            return _index;
        }
        set
        {
            if (value != _index)
            {
                _index = value;
                Refresh();
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();

        _numButtons = buttons.Length;
    }

    void Start()
    {
        for (int i = 0; i < _numButtons; ++i)
        {
            // The copy gives each lambda its own index. Capturing i itself would make every lambda
            // read the loop variable's final value, _numButtons.
            int temp = i;
            buttons[i].onStateChanged += () => OnButton(temp);
        }
        Refresh();
    }

    void Refresh()
    {
        for (int i = 0; i < _numButtons; ++i)
        {
            RadioButton button = buttons[i];
            bool isSelected = i == _index;
            buttons[i].state = isSelected;
            button.isLocked = isSelected;
        }
    }

    /// <summary>
    /// For example, with index 0, a tap on button 2 first flips that button's own state. This
    /// method then selects 2, turns buttons 0 and 1 off and unlocks them, and passes 2 to onButton.
    /// </summary>
    void OnButton(int button)
    {
        if (_index != button)
        {
            _index = button;
            Refresh();
            if (onButton != null)
            {
                onButton(_index);
            }
        }
    }
}
