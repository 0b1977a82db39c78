/*
 * Runs the shield boost as a state machine, stepped each frame by one coroutine wrapped in a Task.
 * A double tap or the HUD tab spends one IndestructableCar boost and moves Ready to Active. The
 * coroutine then swaps in the Hilux car and counts down duration. When that runs out it swaps back
 * and waits interval seconds in Ended, then becomes Ready or NotAvailable depending on the boost
 * count. While the shield is active, a death hit runs CrashCR instead, which clears nearby
 * obstacles and ends the shield. Game state transitions pause and resume the coroutine, and every
 * state change raises onStateChanged.
 */
using UnityEngine;
using System.Collections;

public class Shield : MonoBehaviour {
	public static System.Action onStateChanged;
	public static System.Action onCrash;
	/// <summary>
	/// Raised on each active frame with the seconds left, counting down from duration.
	/// </summary>
	public static System.Action<float> onWillEnd;
	public float duration = 10f;
	public float interval = 5f;
	public float effectDuration = 1.5f;
	
	// singleton -- init in Awake
	private static Shield _instance;
	public static Shield instance {
		get { return _instance; }
	}

	[SerializeField]
	private ShieldState _state;
	
	[SerializeField]
	private float _timer;
	private Task _task;

	public bool isReady {
		get { return _state == ShieldState.Ready; }
	}

	public bool isActive {
		get { return _state == ShieldState.Active; }
	}

	public ShieldState state {
		get { return _state; }
	}

	void Awake() {
		_instance = this;
		
		_state = ShieldState.NotAvailable;

		GameInput.onDoubleTap += OnInvoked;
		HudTab.onShieldActivated += OnInvoked;
		GameStateManager.onGameStateTransition += OnGameStateTransition;
		PlayerCar.onEvent += OnPlayerCarEvent;
		BoostsManager.onIncreaseCount += OnBoostsManagerIncreaseCount;
		Tutorial.onRestartFromBeginning += OnTutorialRestartFromBeginning;
	}

	void OnDestroy() {
		GameInput.onDoubleTap -= OnInvoked;
		HudTab.onShieldActivated -= OnInvoked;
		GameStateManager.onGameStateTransition -= OnGameStateTransition;
		PlayerCar.onEvent -= OnPlayerCarEvent;
		BoostsManager.onIncreaseCount -= OnBoostsManagerIncreaseCount;
		Tutorial.onRestartFromBeginning -= OnTutorialRestartFromBeginning;
	}

	IEnumerator Start() {
		_task = Task.Create(UpdateCR());
		yield return null;
	}

	public int GetCount() {
		return BoostsManager.instance.GetCount(BoostType.IndestructableCar);
	}

	IEnumerator UpdateCR() {
		while (true) {
			switch (_state) {
			case ShieldState.Active:
				// The countdown is frozen while the shuttle flies, so shield time is not spent in
				// the air.
				if (Shuttle.instance.isActive == false) {
					// A zero timer marks the first active frame, which starts the swap and loads
					// duration; End and the default branch reset _timer to 0, so each activation
					// starts fresh.
					if (_timer == 0f) {
						StartCoroutine(SwapToShieldCR());
						_timer = duration;
					}
					_timer -= Time.deltaTime;
					if (_timer < 0f) {
						StartCoroutine(SwapFromShieldCR());
						End();
					}
					else {
						WillEnd(_timer);
					}
				}
				break;
			case ShieldState.Ended:
				// The same first-frame rule applies here: with interval 5 the shield stays Ended
				// for about 5 seconds before it is re-evaluated.
				if (_timer == 0f) {
					_timer = interval;
				}
				_timer -= Time.deltaTime;
				if (_timer < 0f) {
					SetState(GetCount() > 0 ? ShieldState.Ready : ShieldState.NotAvailable);
					_timer = 0f;
				}
				break;
			default:
				_timer = 0f;
				break;
			}
			yield return null;
		}
	}

	IEnumerator SwapToShieldCR() {
		SmokeTransition.instance.ps.Play();
		yield return new WaitForSeconds (0.25f);
		// Re-checked after the smoke delay, because the shield may have ended during the 0.25 s
		// wait.
		if (isActive) {
			PlayerCarHelper.SwapCar (PlayerCarId.Hilux);
		}
	}

	IEnumerator SwapFromShieldCR() {
		SmokeTransition.instance.ps.Play();
		yield return new WaitForSeconds (0.25f);
		PlayerCarHelper.SwapCar (PlayerCarHelper.GetSelectedCar());
	}

	void OnInvoked() {
		// A boost is spent only after more than 4 game seconds, in Ready state, with no shuttle
		// flying.
		if (CurrentGame.instance.seconds > 4 && isReady && Shuttle.instance.isActive == false) {
			BoostsManager.instance.DecreaseCount(BoostType.IndestructableCar, 1);
			SetState(ShieldState.Active);
		}
	}

	void OnGameStateTransition(GameStateTransition transition) {
		switch (transition) {
		case GameStateTransition.Idle_To_Playing:
		case GameStateTransition.Resurrecting_To_Playing:
			SetState(GetCount() > 0 ? ShieldState.Ready : ShieldState.NotAvailable);
			_task.RunOrResume();
			break;
		case GameStateTransition.Playing_To_Paused:
		case GameStateTransition.Playing_To_SaveMe:
			_task.Pause();
			break;
		case GameStateTransition.Resuming_To_Playing:
			_task.Resume();
			break;
		case GameStateTransition.Playing_To_Ended:
			_task.Pause();	
			break;
		case GameStateTransition.Ended_To_Idle:
			break;
		}
	}

	void OnPlayerCarEvent(PlayerCarEvent e) {
		if (GameStateManager.state == GameState.Playing && e == PlayerCarEvent.HitDeath && instance.isActive) {
			// feedback for collision
			if (onCrash != null) { 
				onCrash();
			}
			StartCoroutine(CrashCR());
		}
	}

	IEnumerator CrashCR() {
        // Collisions between layer 9 and layers 10 and 11 are ignored through the slow-motion and
        // the car swap, and restored one frame after End.
        Physics.IgnoreLayerCollision(9, 10, true);
        Physics.IgnoreLayerCollision(9, 11, true);
		ShieldCrash.instance.ps.Play();
		// Chunks move at a tenth of their speed for 0.15 s, then at full speed for 0.15 s, before
		// obstacles, nuts and pickups between -100 and 100 are removed.
		ChunkManager.instance.deltaTimeFactor = 0.1f;
		yield return new WaitForSeconds(0.15f);
		ChunkManager.instance.deltaTimeFactor = 1f;
		yield return new WaitForSeconds(0.15f);
		ChunkManager.instance.RemoveObstaclesNutsPickups(-100f, 100f);
		PlayerCarHelper.SwapCar(PlayerCarHelper.GetSelectedCar());
		End();
		
		yield return null;
        Physics.IgnoreLayerCollision(9, 10, false);
        Physics.IgnoreLayerCollision(9, 11, false);
	}

	void OnBoostsManagerIncreaseCount(BoostType type, int amount) {
		// Only during the tutorial does gaining a boost make the shield Ready at once; otherwise
		// the count is checked again on the next Playing transition or when Ended times out.
		if (Tutorial.instance.isActive) {
			SetState(ShieldState.Ready);
		}
	}

	void OnTutorialRestartFromBeginning() {
		var count = GetCount();
		// Only a count of exactly one is cleared; any other count is left as it is.
		if (count == 1) {
			BoostsManager.instance.SetCount(BoostType.IndestructableCar, 0);
			SetState(ShieldState.NotAvailable);
		}
	}

	void SetState(ShieldState s) {
		_state = s;
		if (onStateChanged != null) {
			onStateChanged();
		}
	}

	void End() {
		SetState(ShieldState.Ended);
		_timer = 0f;
	}

	void WillEnd(float timeRemaining) {
		if (onWillEnd != null) {
			onWillEnd(timeRemaining);
		}
	}
}
