/*
 * Shows a model on the player car while the Hoover powerup is active. Activation scales it up from
 * zero, expiry scales it down and hides it, and save-me or game end hides it at once. While
 * visible, it copies the chassis pose each LateUpdate and plays its animation as nuts are
 * collected. The animation stops 0.25 s after the last nut. On Start it keeps the SD or HD
 * material and unloads the other one.
 */
using System.Collections;
using Toolbox;
using UnityEngine;

public class Sucker : MyMonoBehaviour
{
	private static Sucker _instance;
	public static Sucker instance
	{
		get
		{
			return _instance;
		}
	}
	
	public GameObject model;
	public MeshRenderer[] bags;
	public Material stdDefMaterial;
	public Material hiDefMaterial;
	
	private Animation _animation;
	private float _lastNutTime;
	
	protected override void Awake()
	{
		base.Awake();
		_instance = this;
		_animation = model.animation;
	}
	
	private void Start()
	{
		// Every child renderer loses its shadows; in SD each one is switched to the
		// standard-definition material.
		MeshRenderer[] renderers = model.GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer renderer in renderers)
		{
			renderer.castShadows = false;
			renderer.receiveShadows = false;
			if (HdOrSd.isSd)
			{
				renderer.sharedMaterial = stdDefMaterial;
			}
			else
			{
			}
		}
		
		if (HdOrSd.isSd)
		{
			Resources.UnloadAsset(hiDefMaterial);
			hiDefMaterial = null;
		}
		else
		{
			Resources.UnloadAsset(stdDefMaterial);
			stdDefMaterial = null;
		}
		
		// Stays hidden until the Hoover is activated.
		model.SetActive(false);
		
		GameStateManager.onGameStateTransition += OnGameStateTransition;
		NutManager.onCollected += OnNutCollected;
		PowerupManager.onPowerupActivated += OnPowerupActivated;
		PowerupManager.onPowerupWillExpire += OnPowerupWillExpire;
		PowerupManager.onPowerupExpired += OnPowerupExpired;
	}
	
	private void OnDestroy()
	{
		GameStateManager.onGameStateTransition -= OnGameStateTransition;
		NutManager.onCollected -= OnNutCollected;
		PowerupManager.onPowerupActivated -= OnPowerupActivated;
		PowerupManager.onPowerupWillExpire -= OnPowerupWillExpire;
		PowerupManager.onPowerupExpired -= OnPowerupExpired;
	}
	
	private void LateUpdate()
	{
		if (model.activeInHierarchy)
		{
			PlayerCar playerCar = PlayerCar.instance;
			Transform t = playerCar.carGfx.chassis;
			// Done in LateUpdate so the model takes the chassis pose after this frame's updates.
			theTransform.position = t.position;
			theTransform.rotation = t.rotation;
			
			float elapsed = Time.time - _lastNutTime;
			// With the last nut at 10.0 s, at 10.3 s elapsed is 0.3, so the animation stops.
			if (elapsed > 0.25f)
			{
				_animation.Stop();
			}
		}
	}
	
	private void OnGameStateTransition(GameStateTransition transition)
	{
		switch (transition)
		{
			case GameStateTransition.Idle_To_Playing:
				break;
			case GameStateTransition.Playing_To_Paused:
				break;
			case GameStateTransition.Resuming_To_Playing:
				break;
			case GameStateTransition.Playing_To_SaveMe:
			case GameStateTransition.Playing_To_Ended:
				// Stopping coroutines first keeps a scale animation in progress from changing the
				// model after it is hidden.
				StopAllCoroutines();
				model.transform.localScale = Vector3.zero;
				model.SetActive(false);
				break;
		}
	}
	
	private void OnNutCollected()
	{
		if (model.activeInHierarchy)
		{
			// Started only when idle, so a steady stream of nuts does not restart it.
			if (!_animation.isPlaying)
			{
				_animation.Play();
			}
			_lastNutTime = Time.time;
		}
	}
	
	private void OnPowerupActivated(PowerupType type, int ticks)
	{
		if (type == PowerupType.Hoover)
		{
			StartCoroutine(ScaleModelCR(true));
			// Of the three bags, only the second one is shown.
			bags[0].enabled = false;
			bags[1].enabled = true;
			bags[2].enabled = false;
		}
	}
	
	private void OnPowerupWillExpire(PowerupType type, int ticks)
	{
		if (type == PowerupType.Hoover)
		{
		}
	}
	
	private void OnPowerupExpired(PowerupType type)
	{
		if (type == PowerupType.Hoover)
		{
			StartCoroutine(ScaleModelCR(false));
		}
	}

	private IEnumerator ScaleModelCR(bool scaleUp)
	{
		if (scaleUp)
		{
			model.transform.localScale = Vector3.zero;
			model.SetActive(true);
		}
		
		float duration = 0.25f;
		// The action's t is used directly as the scale, and as 1 - t when scaling down.
		var coroutine = Coroutines.RepeatActionForDuration(duration, t =>
			{
				float u = t;
				if (!scaleUp)
					u = 1.0f - t;
				model.transform.localScale = new Vector3(u, u, u);
			});
		// Steps the inner enumerator by hand and passes on each value it yields.
		while (coroutine.MoveNext()) { yield return coroutine.Current; }

		if (!scaleUp)
		{
			// Set exactly to zero, so the model is fully shrunk before it is hidden, whatever t
			// was last.
			model.transform.localScale = Vector3.zero;
			model.SetActive(false);
		}
	}
}
