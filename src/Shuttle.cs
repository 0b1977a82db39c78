/*
 * Runs the RocketRobin powerup. PowerupManager events set the remaining seconds and move the state
 * to Activated or to ReadyToDescend. A per-frame coroutine wrapped in a Task then steps through
 * Activated, Ascending, Cruising, ReadyToDescend, Descending, Crash, Crashing and Deactivated, and
 * back to NotActive. During ascent and descent it interpolates the player car's local height.
 * While cruising, nut rows are taken from a fixed ring of NutRow objects, moved toward the player
 * at CruiseChunkSpeed and dropped once they are behind. After landing, the car becomes the Hilux
 * if the shield is active, otherwise the selected car, and its physics is restored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Shuttle : MonoBehaviour {
	public const float AscentDuration = 2f;
	public const float DescentDuration = 1f;
	public const float CruiseHeight = 8f; 
	public const float CruiseChunkSpeed = 40f;

	private const float NutRowSpawnZ = 150f;
	private const float NutGap = 4.5f;
	private const int NumNutsInLongRow = 12;
	private const int NumNutsInMediumRow = 8;
	private const int NumNutsInShortRow = 4;
	private static readonly int NutRowBufferSize = 24;
	private const int MaxNumNutRows = 24;

	// singleton -- init in Awake
	private static Shuttle _instance;
	public static Shuttle instance {
		get { return _instance; }
	}

	/// <summary>
	/// One row of up to NumNutsInLongRow nuts laid along z, NutGap apart, at lateral offset x.
	/// nutIndices holds NutManager slot indices, and a negative index means the slot has no nut.
	/// </summary>
	[System.Serializable]
	class NutRow {
		public float startZ;
		public float endZ;
		public float x;
		public int count;
		public int numActiveNuts;
		public short[] nutIndices;

		public NutRow() {
			nutIndices = new short[NumNutsInLongRow];
		}

		public void Init(float x, float z, int count) {
			this.x = x;
			this.count = count;
			startZ = z;
			// endZ is the z of the last nut: a 4-nut row starting at 150 ends at 150 + 3 * 4.5 =
			// 163.5.
			endZ = z + (count - 1) * NutGap;
			for (var index = 0; index < count; index++) {
				// A negative index from the pool is stored as it is and skipped by Step and Reset.
				var nutIndex = NutManager.instance.GetNextFree();
				if (nutIndex >= 0) {
					numActiveNuts++;
				}
				nutIndices[index] = nutIndex;
			}
		}

		public void Step(float deltaTime) {
			// At 40 units per second, a frame at 60 fps moves the row about 0.67 units closer.
			var distance = deltaTime * CruiseChunkSpeed;
			startZ -= distance;
			endZ -= distance;
			var y = 10f;
			var z = startZ;
			// Adding chunkX to the row's own x keeps the nuts aligned with the current chunk; the
			// height is fixed at 10.
			var x = ChunkManager.instance.chunkX;
			var hooverActive = PowerupManager.instance.IsActive(PowerupType.Hoover);
			numActiveNuts = 0;
			for (var index = 0; index < count; index++) {
				var nutIndex = nutIndices[index];
				if (nutIndex >= 0) {
					var pos = new Vector3(this.x + x, y, z);
					// The returned index may come back negative; the slot is then treated as empty
					// and never positioned again.
					nutIndex = NutManager.instance.SetPositionAndRotation(nutIndex, pos, pos.z * 5f, hooverActive);
					if (nutIndex >= 0) {
						numActiveNuts++;
					}
					nutIndices[index] = nutIndex;
				}
				z += NutGap;
			}
		}

		/// <summary>
		/// Returns every held nut to the pool and marks its slot -1, so Init can reuse this buffer
		/// object.
		/// </summary>
		public void Reset() {
			for (var index = 0; index < count; index++) {
				var nutIndex = nutIndices[index];
				if (nutIndex >= 0) {
					NutManager.instance.FinishedWith(nutIndex);
					nutIndices[index] = -1;
				}
			}
			x = 0f;
			count = 0;
			startZ = 0f;
			endZ = 0f;
			numActiveNuts = 0;
		}
	}

	public ParticleSystem speedLines;
	public Transform jetsRoot;
	public ParticleSystem[] jets;
	
	public static System.Action onStateChanged;

	[SerializeField]
	private ShuttleState _state;
	
	[SerializeField]
	private float _timer;
	private Task _task;
	private int _secondsRemaining;
	/// <summary>
	/// _nutRowBuffer is a ring of reusable rows, and _nutRowList holds the live rows, oldest first.
	/// </summary>
	private Shuttle.NutRow[] _nutRowBuffer;
	private int _nextNutRowIndexInBuffer;
	private List<Shuttle.NutRow> _nutRowList;
	/// <summary>
	/// The z where the next row starts: one NutGap after the last live row, or NutRowSpawnZ if
	/// there is none.
	/// </summary>
	private float _nextNutRowStartZ;
	
	public bool isActive {
		get { return _state != ShuttleState.NotActive; }
	}

	public ShuttleState state {
		get { return _state; }
	}

	public int secondsRemaining {
		get { return _secondsRemaining; }
	}

	public float effectDuration = 1.5f;

	void Awake() {
		_instance = this;

		_nutRowBuffer = new NutRow[NutRowBufferSize];
		for (var i = 0; i < _nutRowBuffer.Length; i++) {
			_nutRowBuffer[i] = new NutRow();
		}
		_nutRowList = new List<NutRow>(MaxNumNutRows);
	
		GameStateManager.onGameStateTransition += OnGameStateTransition;
		PowerupManager.onPowerupActivated += OnPowerupActivated;
		PowerupManager.onPowerupWillExpire += OnPowerupWillExpire;
		PowerupManager.onPowerupExpired += OnPowerupExpired;
	}

	void OnDestroy() {
		GameStateManager.onGameStateTransition -= OnGameStateTransition;
		PowerupManager.onPowerupActivated -= OnPowerupActivated;
		PowerupManager.onPowerupWillExpire -= OnPowerupWillExpire;
		PowerupManager.onPowerupExpired -= OnPowerupExpired;
	}

	IEnumerator Start() {
		speedLines.gameObject.SetActive(false);
		speedLines.enableEmission = false;

		for (var i = 0; i < 4; i++) {
			jets[i].gameObject.SetActive(true);
		}

		_task = Task.Create(UpdateCR());
		yield return null;
	}

	void StartJets() {
		// The jets are parented to the car body anchor so they follow the shuttle mesh; StopJets
		// moves them back under this object.
		jetsRoot.parent = PlayerCar.instance.carGfx.carBodyMeshAnchor;
		jetsRoot.localPosition = Vector3.zero;
		jetsRoot.localRotation = Quaternion.identity;
		for (var i = 0; i < 4; i++) {
			jets[i].gameObject.SetActive(true);
			jets[i].Play();
		}
	}

	void StopJets() {
		for (var i = 0; i < 4; i++) {
			jets[i].Stop();
			jets[i].gameObject.SetActive(false);
		}
		jetsRoot.parent = transform;
		jetsRoot.localPosition = Vector3.zero;
		jetsRoot.localRotation = Quaternion.identity;
	}

	IEnumerator UpdateCR() {
		var t = 0f;
		var y = 0f;
		while (true) {
			switch (_state) {
			case ShuttleState.NotActive:
				break;

			case ShuttleState.Activated:
				// Activated lasts one frame. It resets the ring index and timer, starts the swap,
				// makes the rigidbody kinematic so the height can be set directly, and records the
				// starting height y.
				_nextNutRowIndexInBuffer = 0;
				_timer = 0f;
				StartCoroutine(SwapToShuttleCR());
				PlayerCar.instance.rigidbody.isKinematic = true;
				y = PlayerCar.instance.localPositionY;
				SetState(ShuttleState.Ascending);
				speedLines.gameObject.SetActive(true);
				speedLines.Clear();
				break;

			case ShuttleState.Ascending:
				// t is the timer over 2 s, clamped; height eases in by t * t, so at 1 s the car is
				// a quarter of the way to 8. On the frame t reaches 1 the height lands exactly on
				// CruiseHeight.
				t = Mathf.Clamp01(_timer / AscentDuration);
				if (t == 0f) {
				} else if (t == 1f) {
					_timer = 0f;
					speedLines.enableEmission = true;
					SetState(ShuttleState.Cruising);
				}
				PlayerCar.instance.localPositionY = Mathf.Lerp(y, CruiseHeight, t * t);
				_timer += Time.deltaTime;
				break;

			case ShuttleState.Cruising:
				_timer += Time.deltaTime;
				StepNutRows();
				// A row is added only once the last row's end has moved below NutRowSpawnZ, and it
				// starts one gap after that end: if the last ends at 149.8, the next starts at
				// 154.3.
				var lastNutRow = _nutRowList.Count == 0 ? null : _nutRowList.Last();
				_nextNutRowStartZ = lastNutRow == null ? NutRowSpawnZ : lastNutRow.endZ + NutGap;
				if (lastNutRow == null || lastNutRow.endZ < NutRowSpawnZ) {
					AddNutRow();
				}
				break;

			case ShuttleState.ReadyToDescend:
				// Every row is cleared and its nuts are returned to the pool before the descent
				// begins.
				_timer = 0f;
				ResetNutRows();
				_nutRowList.Clear();
				speedLines.enableEmission = false;
				StopJets();
				SetState(ShuttleState.Descending);
				break;

			case ShuttleState.Descending:
				// Linear drop from 8 to 0.1 over 1 s; the crash animation starts on the first
				// frame, while the timer is still 0.
				t = Mathf.Clamp01(_timer / DescentDuration);
				if (t == 0f) {
					PlayerCar.instance.animation.Play("ShuttleCrash");
				} else if (t == 1f) {
					SetState(ShuttleState.Crash);
				}
				PlayerCar.instance.localPositionY = Mathf.Lerp(CruiseHeight, 0.1f, t);
				_timer += Time.deltaTime;
				break;
			
			case ShuttleState.Crash:
				_timer = 0f;
				SetState(ShuttleState.Crashing);
				break;

			case ShuttleState.Crashing:
				// The first Crashing frame only advances the timer. After more than 0.2 s the car
				// is swapped and reset to the origin, and its rigidbody is made dynamic and woken.
				if (_timer == 0f) {
				} else if (_timer > 0.2f) {
					if (Shield.instance.isActive) {
						PlayerCarHelper.SwapCar(PlayerCarId.Hilux);
					} else {
						PlayerCarHelper.SwapCar(PlayerCarHelper.GetSelectedCar());
					}
					PlayerCar.instance.localPosition = new Vector3(0f, 0f, 0f);
					PlayerCar.instance.localEulerAngles = new Vector3(0f, 0f, 0f);
                    PlayerCar.instance.rigidbody.isKinematic = false;
                    PlayerCar.instance.rigidbody.WakeUp();
					SetState(ShuttleState.Deactivated);
				}
				_timer += Time.deltaTime;
				break;

			case ShuttleState.Deactivated:
				SetState(ShuttleState.NotActive);
				_nextNutRowIndexInBuffer = 0;
				speedLines.gameObject.SetActive(false);
				break;
			}
			yield return null;
		}
	}
	
	IEnumerator SwapToShuttleCR() {
		SmokeTransition.instance.ps.Play();
		yield return new WaitForSeconds (0.25f);
		PlayerCarHelper.SwapCar (PlayerCarId.Shuttle);
		StartJets();
	}

	void AddNutRow() {
		// The distance still to fly is seconds times 40, and the nuts that fit beyond the spawn
		// point are (distance - 150) / 4.5. For 10 s that is (400 - 150) / 4.5 = 55; for 5 s it is
		// 11; with 4 or fewer, no row is added.
		var distanceLeft = _secondsRemaining * CruiseChunkSpeed;
		var maxNumNuts = (int)Mathf.Max(0f, (distanceLeft - NutRowSpawnZ) / NutGap);
		var x = 0f;
		var count = 0;
		if (maxNumNuts > NumNutsInShortRow) {
			var prevRow = _nutRowList.Count == 0 ? null : _nutRowList.Last();
			if (prevRow != null) {
				var prevPrevRow = _nutRowList.Count < 2 ? null : _nutRowList[_nutRowList.Count - 2];
				// Lane pattern: after a row at 0 comes a single nut at RandomValue(-2f, 2f); after
				// a row at ±4, a single nut at ±2. After ±2 comes a full row at ±4 if the row
				// before it was at 0, and otherwise one back at 0.
				if (prevRow.x == 0f) {
					x = Toolbox.RandomHelper.RandomValue(-2f, 2f);
					count = 1;
				} else if (prevRow.x == 4f) {
					x = 2f;
					count = 1;
				} else if (prevRow.x == -4f) {
					x = -2f;
					count = 1;
				} else if (prevRow.x == 2f) {
					x = prevPrevRow.x == 0f ? 4f : 0f;
				} else if (prevRow.x == -2f) {
					x = prevPrevRow.x == 0f ? -4f : 0f;
				}
			}
			// With room for 12 or more, a weighted pick gives short rows in 5 of 9 cases, medium
			// in 3 and long in 1. With room for 8 to 11, 2 in 3 are short. With 5 to 7, the row
			// fills the room exactly.
			if (count == 0) {
				var x1 = NumNutsInShortRow;
				var x2 = NumNutsInMediumRow;
				var x3 = NumNutsInLongRow;
				if (maxNumNuts >= NumNutsInLongRow) {
					count = Toolbox.RandomHelper.RandomValue(x1, x1, x1, x1, x1, x2, x2, x2, x3);
				} else if (maxNumNuts >= NumNutsInMediumRow) {
					count = Toolbox.RandomHelper.RandomValue(x1, x1, x2);
				} else if (maxNumNuts >= NumNutsInShortRow) {
					count = maxNumNuts;
				}
			}
		}
		if (count > 0) {
			var nutRow = _nutRowBuffer[_nextNutRowIndexInBuffer];
			// The ring wraps after 24 rows, matching the list capacity MaxNumNutRows.
			_nextNutRowIndexInBuffer = (_nextNutRowIndexInBuffer + 1) % NutRowBufferSize;
			nutRow.Init(x, _nextNutRowStartZ, count);
			_nutRowList.Add(nutRow);

		}
	}

	void StepNutRows() {
		var numRows = _nutRowList.Count;
		for (var rowIndex = 0; rowIndex < numRows; rowIndex++) {
			var nutRow = _nutRowList[rowIndex];
			nutRow.Step(Time.deltaTime);
		}
		// Only the oldest row is checked, so at most one row is dropped per frame, once its last
		// nut is past z -10.
		if (numRows > 0 && _nutRowList[0].endZ < -10f) {
			_nutRowList.RemoveAt(0);
		}
	}

	void ResetNutRows() {
		var numRows = _nutRowList.Count;
		for (var rowIndex = 0; rowIndex < numRows; rowIndex++) {
			var nutRow = _nutRowList[rowIndex];
			nutRow.Reset();
		}
	}

	void OnGameStateTransition(GameStateTransition transition) {
		switch (transition) {
		case GameStateTransition.Idle_To_Playing:
			_task.RunOrResume();
			break;
		case GameStateTransition.Playing_To_Paused:
			_task.Pause();
			break;
		case GameStateTransition.Resuming_To_Playing:
			_task.Resume();
			break;
		case GameStateTransition.SaveMe_To_Ended:
		case GameStateTransition.Playing_To_Ended:
			_task.Pause();
			break;
		}
	}

	void OnPowerupActivated(PowerupType type, int ticks) {
		if (type == PowerupType.RocketRobin) {
			// Integer division drops fractional seconds.
			_secondsRemaining = ticks / CurrentGame.NumTicksPerSecond;
			SetState(ShuttleState.Activated);
		}
	}

	void OnPowerupWillExpire(PowerupType type, int ticks) {
		if (type == PowerupType.RocketRobin) {
			_secondsRemaining = ticks / CurrentGame.NumTicksPerSecond;
		}
	}

	void OnPowerupExpired(PowerupType type) {
		if (type == PowerupType.RocketRobin) {
			_secondsRemaining = 0;
			SetState(ShuttleState.ReadyToDescend);
		}
	}

	void SetState(ShuttleState s) {
		_state = s;
		if (onStateChanged != null) {
			onStateChanged();
		}
	}
}
