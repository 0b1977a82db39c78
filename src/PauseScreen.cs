/*
 * Resumes a paused game: a touch on the resume button moves the state to Resuming and forwards the
 * UI to the HUD screen.
 */
using UnityEngine;

public class PauseScreen : UIScreen
{
    public Button resumeButton;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();

        this.resumeButton.onTouchEnded += this.OnResumeButton;
    }

    #region Control

    private void OnResumeButton(Button _, MyTouch __)
    {
        // Touches outside the Paused state do nothing, so a second tap after resuming cannot
        // change the state again.
        if (GameStateManager.state == GameState.Paused)
        {
            GameStateManager.instance.ChangeState(GameState.Resuming);

            UI.instance.Forward(UI.instance.hudScreen);
        }
    }

    #endregion
}
