/*
 * Maps the Escape key, which Unity reports for the Android back button, to one action per press.
 * It tries these in priority order: close an open popup and clear the sign-in error, go back on a
 * screen with a back button, pause a running game, resume a paused one, and when idle, quit from
 * the home screen or return home from the score screen.
 */
using UnityEngine;
	
public class AndroidQuit : MonoBehaviour {
    void Start () {
    }

    void Update () {
        if(Input.GetKeyDown(KeyCode.Escape))  {
        	Debug.Log("SIGN ESCAPE pressed " + Popup.instance.gameObject.activeInHierarchy);
            if (Popup.instance.gameObject.activeInHierarchy) {
                Popup.instance.ForceClose();
                GooglePlayHelper.signInError = false;
                GooglePlayHelper.signInErrorStr = string.Empty;
                return;
            }
            if (UI.instance != null && UI.instance.currentScreen != null && UI.instance.currentScreen.HasBackButton()) {
                UI.instance.Back();
                return;
            }
            // Changes the game state before showing the matching screen.
            if (GameStateManager.state == GameState.Playing) {
                GameStateManager.instance.ChangeState(GameState.Paused);
                UI.instance.Forward(UI.instance.pauseScreen);
                return;
            }
            if (GameStateManager.state == GameState.Paused) {
                GameStateManager.instance.ChangeState(GameState.Resuming);
                UI.instance.Forward(UI.instance.hudScreen);
                return;
            }
            if (GameStateManager.state == GameState.Idle && UI.instance.currentScreen != null) {
                if (UI.instance.currentScreen == UI.instance.homeScreen) {
                	Application.Quit();
                	return;
                }
                if (UI.instance.currentScreen == UI.instance.scoreScreen) {
                	UI.instance.Forward(UI.instance.homeScreen);
                	return;
                }
            }
        }
    }
}
