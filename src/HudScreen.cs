/*
 * Keeps the HUD's left and right anchors at the screen edges. It also lets other code hide or show
 * all of the HUD's direct children at once.
 */
using UnityEngine;

public class HudScreen : UIScreen
{
    public Transform lhs;
    public Transform rhs;

    private float _edgeOffset;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        ReSizeScreen();
    }

    public void DisableHud()
    {
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(false);
        }
    }

    public void EnableHud()
    {
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(true);
        }
    }

    public void ReSizeScreen()
    {
        float aspect = (float)Screen.width / (float)Screen.height;

        // The offset scales with the aspect ratio. For example, a 1920x1080 screen gives an aspect
        // of about 1.78, which puts each anchor about 1820 units from the centre.
        this._edgeOffset = 1024f * aspect;
        this.lhs.SetLocalPositionX(-this._edgeOffset);
        this.rhs.SetLocalPositionX(this._edgeOffset);
    }
}
