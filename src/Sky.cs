/*
 * Scrolls a sky sprite sideways against the road curve while playing, and recentres it when idle
 * and on a tutorial restart. It also shifts the sky camera with the game camera's yaw. The sky
 * camera is switched on when a screen change heads to the home or HUD screen, and off once a
 * change to any other screen ends.
 */
using UnityEngine;
using System.Collections;

public class Sky : MonoBehaviour {
	// singleton -- init in Awake
	private static Sky _instance;
	public static Sky instance {
		get { return _instance; }
	}

	public Transform sprite;
	public float curveFactor;
	public Transform gameCameraRotation;
	public float rotFactor;

	private Camera _camera;
	
	void Awake() {
		_instance = this;
		
		_camera = GetComponentInChildren<Camera>();

		UI.onChangeScreenBegan += OnChangeScreenBegan;
		UI.onChangeScreenEnded += OnChangeScreenEnded;
		Tutorial.onRestartFromBeginning += OnTutorialRestartFromBeginning;
	}

	void OnDestroy() {
		UI.onChangeScreenBegan -= OnChangeScreenBegan;
		UI.onChangeScreenEnded -= OnChangeScreenEnded;
		Tutorial.onRestartFromBeginning -= OnTutorialRestartFromBeginning;
	}

	IEnumerator Start() {
		_camera.enabled = true;
		yield return null;
	}
	
	void Update() {
		if (GameStateManager.state == GameState.Idle) {
			sprite.SetLocalPositionX(0f);
		} else if (GameStateManager.state == GameState.Playing) {
			var offset = CurveController.instance.XOffset();
			// The sprite moves opposite to the curve offset, scaled by frame time and curveFactor.
			var speed = -offset * Time.deltaTime * curveFactor;
			sprite.OffsetLocalPositionX(speed);
		}

		// DeltaAngle maps the yaw into -180..180, so a yaw of 350 gives -10 degrees, about -0.175
		// rad, times rotFactor.
		var offsetX = rotFactor * Mathf.Deg2Rad * Mathf.DeltaAngle(0f, gameCameraRotation.eulerAngles.y);
		_camera.transform.SetLocalPositionX(offsetX);
	}

	void OnChangeScreenBegan(UIScreen fromScreen, UIScreen toScreen) {
		if (toScreen == UI.instance.homeScreen || toScreen == UI.instance.hudScreen) {
			_camera.enabled = true;
		}
	}

	void OnChangeScreenEnded(UIScreen fromScreen, UIScreen toScreen) {
		// The camera is switched off only when a change ends, so it stays visible while a change
		// away from home or HUD is still running.
		if (toScreen != UI.instance.homeScreen && toScreen != UI.instance.hudScreen) {
			_camera.enabled = false;
		}
	}

	void OnTutorialRestartFromBeginning() {
		sprite.SetLocalPositionX(0f);
	}
}
