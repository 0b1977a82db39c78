/*
 * Keeps the last awakened instance as a global handle and shows native Android alert dialogs,
 * formatting message arguments first.
 */
using UnityEngine;

public class Alert : MonoBehaviour {
    static Alert _instance;
    public static Alert instance { get { return _instance; } }

    void Awake() { _instance = this; }

    public void Show(string title, string message, string button = "OK") {
        EtceteraAndroid.showAlert(title, message, button);
    }

    public void ShowInfo(string title, string message, params object[] args) {
        message = string.Format(message, args);
        Show(title, message, "OK");
    }
}
