/*
 * Wraps the Android alert prompt for text input. Show pushes a text entry input layer, enables the
 * component and opens the prompt. The plugin's finished or cancelled event calls Finished, which
 * pops the layer and reports the text, or null on cancel, first to onFinished and then to the
 * per-call action. Finished then disables the component.
 */
using System;
using UnityEngine;


public class TextEntry : MonoBehaviour
{
    static TextEntry m_Instance;

    public static TextEntry instance
    {
        get
        {
            return m_Instance;
        }
    }

    // MonoBehaviour methods

    void Awake()
    {
        // The most recently woken instance becomes the static instance.
        m_Instance = this;
    }

    // Properties

    public Action<string> onFinished;

    string m_Title = string.Empty;
    public string title
    {
        set
        {
            m_Title = value;
        }
    }

    string m_Message = string.Empty;
    public string message
    {
        set
        {
            m_Message = value;
        }
    }

    string m_Text = string.Empty;
    public string text
    {
        set
        {
            m_Text = value;
        }
    }

    Action<string> m_OnFinishedAction;


    // MonoBehaviour methods

    void Start()
    {
        // The component stays disabled until Show; the prompt events are subscribed here and
        // removed in OnDestroy.
        enabled = false;
        EtceteraAndroidManager.promptFinishedWithTextEvent += Done;
        EtceteraAndroidManager.promptCancelledEvent += Cancelled;
    }

    void OnDestroy()
    {
        EtceteraAndroidManager.promptFinishedWithTextEvent -= Done;
        EtceteraAndroidManager.promptCancelledEvent -= Cancelled;
    }


    public void Done(string text = null)
    {
        Finished(text);
    }

    public void Done(object text = null)
    {
        Finished((string)text);
    }

    void Cancelled()
    {
        Finished(null);
    }

    void Finished(string text)
    {
        MyInput.instance.PopInputLayer();
        if (onFinished != null)
        {
            onFinished(text);
        }
        if (m_OnFinishedAction != null)
        {
            m_OnFinishedAction(text);
        }
        enabled = false;
    }


    public void Show(string title, string message, string text, Action<string> onFinishedAction = null)
    {
        // These values persist, so a later Show(action) reuses the last title, message and text.
        this.title = title;
        this.message = message;
        this.text = text;
        Show(onFinishedAction);
    }

    public void Show(Action<string> onFinishedAction = null)
    {
        // Each Show should be matched by exactly one Finished, so that input layer pushes and pops
        // stay balanced.
        MyInput.instance.PushInputLayer(InputLayer.TextEntry);
        enabled = true;
        m_OnFinishedAction = onFinishedAction;
        EtceteraAndroid.showAlertPrompt(m_Title, m_Message, m_Text, string.Empty, "OK", "CANCEL");
    }
}
