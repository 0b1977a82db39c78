/*
 * Drives the track by scrolling pooled chunks toward the player and sliding a shared root sideways
 * between three lanes. A coroutine built in DoReset does this every frame while its task group
 * runs. It reads the latest swipe and advances the lane slide. It then moves each active chunk
 * back by speed times scaled delta time and handles enter and exit. It appends a chunk when the
 * track end nears and returns the front chunk once it is behind. The next chunk type is a small
 * state machine shared by NextChunk, ExitedChunk, OnShuttleStateChanged and the coroutine. It
 * steps through slow, medium and fast, with transition, stig and shuttle chunks in between.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using Common.Support;
using UnityEngine;


/// <summary>
/// Awake publishes the instance. The lane, speed and chunk fields below are shared between the
/// per-frame coroutine, separate speed tasks and event handlers.
/// </summary>
public class ChunkManager : MonoBehaviour, IControlPanelDrawer {

	public static ChunkManager instance {
		get;
		private set;
	}	

	/// <summary>
	/// Panel buttons are enabled only while playing. The collision button reads whether layer 9
	/// ignores layer 10, then flips the setting for layer 9 against both 10 and 11 together.
	/// </summary>
	void IControlPanelDrawer.Draw(Rect r) {
		float w = 0.30f;
		float h = 0.05f;
		GUI.enabled = GameStateManager.state == GameState.Playing;
		if(ControlPanelHelper.Button("Get To Fast ASAP", w, h)) {
			DevGetToFastASAP();
		}
		if(ControlPanelHelper.Button("Inc Stig Frequency", w, h)) {
			DevIncStigFrequency();
		}
		if(ControlPanelHelper.Button("Stig Begin", w, h)) {
			ControlPanel.instance.Hide();
			DevSetNextSpawnedChunkType(ChunkType.StigBegin);
		}
		bool enableObstacleCollisions = !Physics.GetIgnoreLayerCollision(9, 10);
		if(ControlPanelHelper.Button(string.Format("{0} Obstacle Collisions", enableObstacleCollisions ? "Disable" : "Enable"), w, h)) {
			bool was = Physics.GetIgnoreLayerCollision(9, 10);
			Physics.IgnoreLayerCollision(9, 10, !was);
			Physics.IgnoreLayerCollision(9, 11, !was);
		}

		GUILayout.BeginHorizontal();
		string s = ControlPanelHelper.TextField(0, w, h, string.Empty);
		float f = 0;
		// The scenery button is enabled only when the text parses to a positive float; GUI.enabled
		// is set back to true afterwards so later panel controls are not left disabled.
		GUI.enabled = GUI.enabled && float.TryParse(s, out f) && f > 0;
		if(ControlPanelHelper.Button(string.Format("Scenery Prop Spawn ({0})", sceneryPropSpawnZ), w, h)) {
			sceneryPropSpawnZ = f;
		}
		GUI.enabled = true;
		GUILayout.EndHorizontal();
	}

	private class Lane {
		public string name;
		public float x;
		
		public Lane(string s, float x) {
			this.name = s;
			this.x = x;
		}
	}
	
	/// <summary>
	/// Transition times are whole seconds of non-shuttle play; StigFrequency is how many recent
	/// spawns must hold no StigBegin before another is queued.
	/// </summary>
	private const int SpawnHistorySize = 64;
	private const float SlowToMediumTime = 15f;
	private const float MediumToFastTime = 25f;
	private const int StigFrequency = 18;
	public const float TransitionSpeedChangeWait = 3f;
	public const float TransitionSpeedChangeDuration = 2f;
	public const float SpeedSlow = 20f;
	public const float SpeedMedium = 25f;
	public const float SpeedFast = 30f;
	/// <summary>
	/// Adjacent lanes are 4 units apart, so a lane change takes this many seconds at any frame
	/// rate.
	/// </summary>
	private const float LaneChangeDuration = 0.25f;
	/// <summary>
	/// A chunk steps its spawns once its z is at or below this, and a new chunk is appended when
	/// the last chunk's far end reaches it.
	/// </summary>
	private const float ChunkSpawnZ = 200f;

	/// <summary>
	/// Lane x values are the local x chunksRoot is moved to for that lane; the 4 unit gap matches
	/// the 4 used for the slide step.
	/// </summary>
	private Lane _left = new Lane("LEFT", 4f);
	private Lane _centre = new Lane("CENTRE", 0f);
	private Lane _right = new Lane("RIGHT", -4f);

	/// <summary>
	/// Stays None while a lane change is in progress; the coroutine recomputes it every frame.
	/// </summary>
	private CurrentLane _currentLane = CurrentLane.Centre;

	public enum CurrentLane {
		None,
		Left,
		Centre,
		Right
	}
	
	private enum Move {
		None,
		Left,
		Right
	}
	
	public static Action onBeginChangeLane;
	public static Action<CurrentLane> onChangedLane;
	public static Action onMoveLeft;
	public static Action onMoveRight;
	
	/// <summary>
	/// Enter passes the new chunk and the previously entered one; exit passes the exited chunk and
	/// the most recently entered chunk.
	/// </summary>
	public static Action<Chunk, Chunk> onPlayerCarDidEnterChunk;
	public static Action<Chunk, Chunk> onPlayerCarDidExitChunk;
	
	/// <summary>
	/// Sampled each frame at game duration / 600, clamped to 0..1, to set difficultyThreshold.
	/// </summary>
	public AnimationCurve difficultyCurve;
	
	public Transform chunksRoot;

	public float sceneryPropSpawnZ = 150f;

	/// <summary>
	/// Ordered by z, near to far: chunks are appended at the far end and removed from index 0.
	/// </summary>
	private List<Chunk> _chunks;
	/// <summary>
	/// Newest spawn first, at index 0.
	/// </summary>
	private List<Chunk> _spawnHistory;

	private TaskGroup _taskGroup;

	private ChunkPool _pool;

	private float _chunkX;

	private GameInput.SwipeHorizontalDirection _horizontalSwipe = GameInput.SwipeHorizontalDirection.None;

	/// <summary>
	/// Working copies reset from the constants in DoReset and lowered by the dev buttons;
	/// _mediumToFastTime is also pushed later when the first transition is exited.
	/// </summary>
	private float _slowToMediumTime;
	private float _mediumToFastTime;

	private int _stigFrequency;

	private bool _doneSlowToMediumTransition;
	private bool _doneMediumToFastTransition;

	[SerializeField] private float _speed;

	[SerializeField] private ChunkType _nextSpawnedChunkType;
	[SerializeField] private Chunk _lastChunkSpawned;
	[SerializeField] private Chunk _lastChunkEntered;
	[SerializeField] private Chunk _lastChunkExited;
	/// <summary>
	/// Type to resume after shuttle chunks; Unknown means nothing is saved.
	/// </summary>
	[SerializeField] private ChunkType _savedChunkType;

	/// <summary>
	/// _current is the lane the root rests in and is null mid-change; _target is the lane being
	/// slid to; _previous is the lane last left and is the bounce target. _changedLane delays
	/// onChangedLane to the frame after arrival.
	/// </summary>
	private Move _move;
	private bool _bounce;
	private Lane _current;
	private Lane _target;
	private Lane _previous;
	private bool _changedLane;
	private Task _changeSpeedTask;
	/// <summary>
	/// Counts chunks added since the last reset; each chunk is stamped with its value as addIndex.
	/// </summary>
	private int _addChunkCounter;
	/// <summary>
	/// Speed before shuttle activation, lerped back to during the descent.
	/// </summary>
	private float _savedSpeed;

	public int slowCount {
		get;
		private set;
	}

	public int mediumCount {
		get;
		private set;
	}
	
	public int fastCount {
		get;
		private set;
	}
	
	public float chunkX {
		get {
			return _chunkX;
		}
	}

	public float difficultyThreshold {
		get;
		private set;
	}

	public float speed {
		get {
			return _speed;
		}
	}

	public CurrentLane currentLane {
		get {
			return _currentLane;
		}
	}

	public bool isInLeftLane {
		get {
			return _currentLane == CurrentLane.Left;
		}
	}

	public bool isInCentreLane {
		get {
			return _currentLane == CurrentLane.Centre;
		}
	}

	public bool isInRightLane {
		get {
			return _currentLane == CurrentLane.Right;
		}
	}

	[ContextMenu("Check for T2 chunks")]
	private void DevCheckForT2() {
	}
	
	[ContextMenu("Get To Fast ASAP")]
	private void DevGetToFastASAP() {
		_slowToMediumTime = 1f;
		_mediumToFastTime = 1f;
	}

	[ContextMenu("Inc Stig Frequency")]
	private void DevIncStigFrequency() {
		_stigFrequency = 9;
	}

	private void DevSetNextSpawnedChunkType(ChunkType type) {
		_nextSpawnedChunkType = type;
	}

	/// <summary>
	/// Scales Time.deltaTime for chunk movement and lane sliding; DoReset sets it to 1.
	/// </summary>
	public float deltaTimeFactor {
		get;
		set;
	}	

	/// <summary>
	/// Game state and tutorial events are wired here, before Start. A short draw distance moves
	/// scenery prop spawning 40 units closer.
	/// </summary>
	private void Awake() {
		instance = this;

		if(DeviceSpecific.shortDrawDistance) {
			sceneryPropSpawnZ -= 40f;
		}

		_chunks = new List<Chunk>(8);
		_spawnHistory = new List<Chunk>(SpawnHistorySize);

		GameStateManager.onGameStateTransition += OnGameStateTransition;
		Tutorial.onActiveStateChanged += OnTutorialActiveStateChanged;
		Tutorial.onRestartFromBeginning += OnTutorialRestartFromBeginning;
		CurrentGame.onMetricChanged += OnMetricChanged;
		Shuttle.onStateChanged += OnShuttleStateChanged;
		PlayerCar.onEvent += OnPlayerCarEvent;
	}

	/// <summary>
	/// Swipes are ignored for the first second, since the handler is attached only after the wait.
	/// </summary>
	private IEnumerator Start() {
		_pool = ChunkPool.instance;
		yield return new WaitForSeconds(1f);
		GameInput.onSwipeAvailable += OnSwipeAvailable;
		yield return null;
	}

	private void OnDestroy() {
		GameStateManager.onGameStateTransition -= OnGameStateTransition;
		Tutorial.onActiveStateChanged -= OnTutorialActiveStateChanged;
		Tutorial.onRestartFromBeginning -= OnTutorialRestartFromBeginning;
		CurrentGame.onMetricChanged -= OnMetricChanged;
		Shuttle.onStateChanged -= OnShuttleStateChanged;
		PlayerCar.onEvent -= OnPlayerCarEvent;
		GameInput.onSwipeAvailable -= OnSwipeAvailable;
	}
	
	/// <summary>
	/// Picks the lane by the midpoints between lanes. With lanes at -4, 0 and 4, x below -2 is
	/// Right, below 2 is Centre, otherwise Left. Example: x = 1.5 resets to Centre.
	/// </summary>
	public void ResetToNearestLane() {
		float x = chunksRoot.localPosition.x;
		if(x < _right.x / 2) {
			ResetToLane(CurrentLane.Right);
		}
		else if(x < _left.x / 2) {
			ResetToLane(CurrentLane.Centre);
		}
		else {
			ResetToLane(CurrentLane.Left);
		}
	}
	
	/// <summary>
	/// Rebuilds a fresh run. It returns all active chunks to the pool and clears history and
	/// counters. It places a start chunk at z 0 and marks it entered, so the player begins inside
	/// it. It then queues tutorial or slow chunks and wraps a new UpdateCR in a task group. The
	/// group is not started here; OnGameStateTransition runs it.
	/// </summary>
	private void DoReset() {
		deltaTimeFactor = 1f;
		_slowToMediumTime = SlowToMediumTime;
		_mediumToFastTime = MediumToFastTime;
		_stigFrequency = StigFrequency;
		ResetToLane();
		Chunk chunk = null;
		for(int n = _chunks.Count, i = 0; i < n; ++i) {
			chunk = _chunks[i];
			_pool.ReturnChunk(chunk);
		}
		_chunks.Clear();
		_spawnHistory.Clear();
		slowCount = 0;
		mediumCount = 0;
		fastCount = 0;
		_doneSlowToMediumTransition = false;
		_doneMediumToFastTransition = false;
		_savedChunkType = ChunkType.Unknown;
		if(Tutorial.instance.isActive) {
			if(Tutorial.instance.restartCount > 0) {
				_nextSpawnedChunkType = ChunkType.StartTutorial;
			}
			else {
				_nextSpawnedChunkType = ChunkType.StartTutorial;
			}
		}
		else {
			_nextSpawnedChunkType = ChunkType.StartNormal;
		}
		// Zeroed before the start chunk is added, so that chunk gets addIndex 0.
		_addChunkCounter = 0;
		chunk = NextChunk();
		AddChunk(chunk, 0);
		chunk.Step(0);
		EnteredChunk(chunk);
		// Drops any exited chunk left over from the previous run.
		_lastChunkExited = null;
		if(Tutorial.instance.isActive) {
			_nextSpawnedChunkType = ChunkType.Tutorial;
		}
		else {
			_nextSpawnedChunkType = ChunkType.Slow;
		}
		// Speed snaps to slow here; running speed tasks are not touched.
		_speed = ChunkManager.SpeedSlow;
		if(_taskGroup != null) {
			_taskGroup.Destroy();
		}
		_taskGroup = new TaskGroup(UpdateCR());
	}
	
	/// <summary>
	/// Snaps to a lane at once, cancelling any pending swipe, move, bounce or slide, and moves
	/// chunksRoot now rather than on the next coroutine frame.
	/// </summary>
	private void ResetToLane(CurrentLane lane = CurrentLane.Centre) {
		_horizontalSwipe = GameInput.SwipeHorizontalDirection.None;
		_move = Move.None;
		_bounce = false;
		_changedLane = false;
		_currentLane = lane;
		_target = null;
		_previous = null;
		switch(lane) {
		case CurrentLane.Left:
			_current = _left;
			break;
		case CurrentLane.Centre:
			_current = _centre;
			break;
		case CurrentLane.Right:
			_current = _right;
			break;
		}
		_chunkX = _current.x;
		Vector3 p = chunksRoot.localPosition;
		p.x = _chunkX;
		chunksRoot.localPosition = p;
	}
	
	/// <summary>
	/// Applied on the next coroutine frame, where _target is set back to _previous.
	/// </summary>
	public void Bounce() {
		_bounce = true;
	}

	/// <summary>
	/// Clears nuts, pickups and obstacles in the z range from every active chunk, then applies nut
	/// changes once.
	/// </summary>
	public void RemoveObstaclesNutsPickups(float minZ, float maxZ) {
		for(int i = 0; i < _chunks.Count; ++i) {
			Chunk chunk = _chunks[i];
			chunk.RemoveNuts(minZ, maxZ);
			chunk.RemovePickups(minZ, maxZ);
			chunk.RemoveObstacles(minZ, maxZ);
		}
		NutManager.instance.ApplyChanges();
	}

	/// <summary>
	/// False when there are no active chunks; stops at the first chunk that reports T2.
	/// </summary>
	public bool CheckForT2() {
		bool found = false;
		for(int i = 0; i < _chunks.Count; ++i) {
			if(_chunks[i].hasT2) {
				found = true;
				break;
			}
		}
		return found;
	}

	public bool CheckForStig() {
		bool found = false;
		for(int i = 0; i < _chunks.Count; ++i) {
			if(_chunks[i].isStig) {
				found = true;
				break;
			}
		}
		return found;
	}

	/// <summary>
	/// True when the add counter is a positive multiple of 4, such as 4, 8 or 12, and the chunk is
	/// longer than 33 units.
	/// </summary>
	public bool CanSpawnBackgroundSceneryProp(Chunk chunk) {
		return _addChunkCounter > 0 && _addChunkCounter % 4 == 0 && chunk.length > 33f;
	}
	
	/// <summary>
	/// A left swipe wins over a right one. The stored swipe is cleared on every call, whether or
	/// not a move was taken.
	/// </summary>
	private void CheckInput() {
		if(_current != null && _horizontalSwipe == GameInput.SwipeHorizontalDirection.Left) {
			_move = Move.Left;
			GameInput.instance.InvalidateSwipe();
			if(onMoveLeft != null) {
				onMoveLeft();
			}
		}
		else if(_current != null && _horizontalSwipe == GameInput.SwipeHorizontalDirection.Right) {
			_move = Move.Right;
			GameInput.instance.InvalidateSwipe();
			if(onMoveRight != null) {
				onMoveRight();
			}
		}
		_horizontalSwipe = GameInput.SwipeHorizontalDirection.None;
	}
	
	/// <summary>
	/// A transition chunk starts a speed task that waits 3 seconds and then lerps over 2.
	/// Slow-to-medium targets 25, medium-to-fast targets 30, and any other transition keeps the
	/// current speed. Nothing starts while the shuttle is active.
	/// </summary>
	private void EnteredChunk(Chunk chunk) {
		chunk.playerCarDidEnter = true;
		Chunk previousChunk = _lastChunkEntered;
		_lastChunkEntered = chunk;
		if(onPlayerCarDidEnterChunk != null) {
			onPlayerCarDidEnterChunk(_lastChunkEntered, previousChunk);
		}

		if(chunk.isTransition && !Shuttle.instance.isActive) {
			float speedTarget = _speed;
			float speedChangeDuration = TransitionSpeedChangeDuration;
			if(chunk.type == ChunkType.SlowToMediumTransition) {
				speedTarget = ChunkManager.SpeedMedium;
			}
			else if(chunk.type == ChunkType.MediumToFastTransition) {
				speedTarget = ChunkManager.SpeedFast;
			}
			_changeSpeedTask = Task.Create(ChangeSpeedCR(speedTarget, speedChangeDuration, TransitionSpeedChangeWait), null);
			_changeSpeedTask.Run(state => {
				_changeSpeedTask = null;
			});
		}
	}
	
	/// <summary>
	/// Time is game ticks minus shuttle ticks, in whole seconds, so shuttle time does not count.
	/// Tutorial chunks and shuttle time leave speed progress untouched.
	/// </summary>
	private void ExitedChunk(Chunk chunk) {
		if(chunk.type != ChunkType.Tutorial && chunk.type != ChunkType.StartTutorial && !Shuttle.instance.isActive) {
			int ticks = CurrentGame.instance.ticks - CurrentGame.instance.shuttleTicks;
			int seconds = ticks / CurrentGame.NumTicksPerSecond;

			// A transition is queued only when the next type is plain Slow or Medium, so a queued
			// stig or shuttle type is not overwritten.
			if(!_doneSlowToMediumTransition && _nextSpawnedChunkType == ChunkType.Slow && seconds >= _slowToMediumTime) {
				_nextSpawnedChunkType = ChunkType.SlowToMediumTransition;
			}
			else if(_doneSlowToMediumTransition && !_doneMediumToFastTransition && _nextSpawnedChunkType == ChunkType.Medium && seconds >= _mediumToFastTime) {
				_nextSpawnedChunkType = ChunkType.MediumToFastTransition;
			}

			if(chunk.isTransition) {
				if(chunk.type == ChunkType.SlowToMediumTransition) {
					_doneSlowToMediumTransition = true;
					// Makes the medium-to-fast threshold relative to this exit: exiting at 17 s
					// gives 25 + 17 = 42 s.
					_mediumToFastTime += seconds;
				}
				else if(chunk.type == ChunkType.MediumToFastTransition) {
					_doneMediumToFastTransition = true;
				}
			}
		}

		chunk.playerCarDidExit = true;
		_lastChunkExited = chunk;
		if(onPlayerCarDidExitChunk != null) {
			Chunk previousChunk = _lastChunkEntered;
			onPlayerCarDidExitChunk(_lastChunkExited, previousChunk);
		}
	}
	
	private IEnumerator UpdateCR() {
		YieldInstruction wait = null;
		while(true) {
			float t = Mathf.Clamp01(CurrentGame.instance.duration / 600);
			difficultyThreshold = difficultyCurve.Evaluate(t);

			// this is to make sure if multiple events occur between frames, we only handle the first one
			// we get called very often relative to gamestate swipe so it isn't lost
			CheckInput();

			// TIMELINE: <fast ------------------------- FIXED_DURATION ----------------------> 
			//           0--------1--------2--------3--------4--------5--------6--------7-----> distance (laneWidth(4) * (0 to 6))
			//                                          <---------------------> numUpdatesForLaneChange
			float deltaTime = Time.deltaTime * deltaTimeFactor;
			// With deltaTime 1/60, numSteps is 15 and each frame slides 4/15 ≈ 0.267, so a lane
			// change takes 0.25 s. A zero deltaTime gives an infinite numSteps and no slide.
			float stepDuration = deltaTime;
			float numSteps = LaneChangeDuration / stepDuration;
			float deltaXPerStep = 4f / numSteps;

			// Set to a lane only when the root rests in it and no move starts, so it stays None
			// for the whole slide.
			_currentLane = CurrentLane.None;
			// A left move from the left lane or a right move from the right lane matches no branch
			// and is just cleared below.
			if(_current == _left) {
				if(_move == Move.Right) {
					_previous = _current;
					_current = null;
					_target = _centre;
					if(onBeginChangeLane != null) {
						onBeginChangeLane();
					}
				}	
				else {
					_currentLane = CurrentLane.Left;
				}
			}
			else if(_current == _right) {
				if(_move == Move.Left) {
					_previous = _current;
					_current = null;
					_target = _centre;
					if(onBeginChangeLane != null) {
						onBeginChangeLane();
					}
				}
				else {
					_currentLane = CurrentLane.Right;
				}
			}
			else if(_current == _centre) {
				if(_move == Move.Left) {
					_previous = _current;
					_current = null;
					_target = _left;
					if(onBeginChangeLane != null) {
						onBeginChangeLane();
					}
				}
				else if(_move == Move.Right) {
					_previous = _current;
					_current = null;
					_target = _right;
					if(onBeginChangeLane != null) {
						onBeginChangeLane();
					}
				}
				else {
					_currentLane = CurrentLane.Centre;
				}
			}
			
			// Fires one frame after arrival, once _currentLane has been recomputed for the new
			// lane.
			if(_changedLane) {
				if(onChangedLane != null) {
					onChangedLane(_currentLane);
				}
				_changedLane = false;
			}

			_move = Move.None;

			// Aims back at the lane last left; mid-slide this turns the slide around from the
			// current _chunkX.
			if(_bounce) {
				_target = _previous;
				_bounce = false;
			}
			
			// A step that would pass the target is clamped to it, and the change completes that
			// frame.
			if(_target != null) {
				if(_chunkX > _target.x) {
					_chunkX -= deltaXPerStep;
					if(_chunkX <= _target.x) {
						_chunkX = _target.x;
						_current = _target;
					_target = null;
						_changedLane = true;
					}
				}
				else if(_chunkX < _target.x) {
					_chunkX += deltaXPerStep;
					if(_chunkX >= _target.x) {
						_chunkX = _target.x;
						_current = _target;
						_target = null;
						_changedLane = true;
					}
				}
			}
			
			float spawnZ = ChunkSpawnZ;

			// move the chunkRoot game object to get the chunks to slide along
			Vector3 p = chunksRoot.localPosition;
			p.x = _chunkX;
			chunksRoot.localPosition = p;

			int numActiveChunks = _chunks.Count;
			// Each chunk is entered once when its near edge passes z 2 and exited once when its
			// far edge passes z -2. Enter is checked first, so a chunk is never entered and exited
			// on the same frame.
			for(int i = 0; i < numActiveChunks; ++i) {
				Chunk chunk = _chunks[i];
				// move the chunk forward/back instead of the player
				p = chunk.localPosition;
				p.z -= deltaTime * _speed;
				chunk.localPosition = p;
				if(p.z <= spawnZ) {
					// update spawns
					chunk.Step(deltaTime);
				}
				if(!chunk.playerCarDidEnter && p.z < 2) {
					EnteredChunk(chunk);
				}
				else if(!chunk.playerCarDidExit && p.z + chunk.length < -2) {
					ExitedChunk(chunk);
				}
			}

			// Two seconds before cruising ends, the type saved on activation is queued again in
			// place of more shuttle chunks.
			if(_nextSpawnedChunkType == ChunkType.Shuttle && Shuttle.instance.state == ShuttleState.Cruising && Shuttle.instance.secondsRemaining == 2) {
				_nextSpawnedChunkType = _savedChunkType;
				_savedChunkType = ChunkType.Unknown;
			}
			
			// At most one chunk is appended per frame, flush against the last chunk's far end.
			// Spawning a transition queues the faster plain type behind it.
			Chunk last = _chunks.Last();
			float chunkLength = last.length;
			if(last.localPosition.z + chunkLength <= spawnZ) {
				// add another chunk to the end so we don't run out
				Chunk chunk = NextChunk();
				AddChunk(chunk, last.localPosition.z + chunkLength);
				if(chunk.isTransition) {
					if(chunk.type == ChunkType.SlowToMediumTransition) {
						_nextSpawnedChunkType = ChunkType.Medium;
					}
					else if(chunk.type == ChunkType.MediumToFastTransition) {
						_nextSpawnedChunkType = ChunkType.Fast;
					}
				}
			}
			
			// At most one chunk returns to the pool per frame, once its far end is 5 units behind.
			Chunk first = _chunks.First();
			chunkLength = first.length;
			if(first.localPosition.z + chunkLength < -5f) {
				// off the player's view, return it back to the pool
				Chunk chunk = first;
				_chunks.RemoveAt(0);
				_pool.ReturnChunk(chunk);
			}

			NutManager.instance.ApplyChanges();

			// wait is null, so the loop resumes every frame.
			yield return wait;
		}
	}
	
	/// <summary>
	/// Asks the pool for the queued type; T2 and stig are disallowed while the shuttle is active or
	/// a PowerupRobin is out. On success it records the spawn and advances the queue. Tutorial
	/// leads to slow, StigBegin to StigEasy or Stig by setting, either stig to StigEnd, and StigEnd
	/// to fast. A fast chunk queues StigBegin when the last _stigFrequency spawns hold none. Other
	/// types leave the queue unchanged. If no chunk is free it returns null and changes nothing.
	/// </summary>
	private Chunk NextChunk() {
		ChunkType chunkType = _nextSpawnedChunkType;
		bool allowT2 = true;
		bool allowStig = true;
		if(Shuttle.instance.isActive || PickupPool.instance.GetNumActivePickups(PickupType.PowerupRobin) > 0) {
			allowT2 = false;
			allowStig = false;
		}
		Chunk chunk = _pool.FindChunk(chunkType, allowT2);
		if(null != chunk) {
			AddChunkToSpawnHistory(chunk);
			switch(chunk.type) {
			case ChunkType.Slow:
				slowCount++;
				break;
			case ChunkType.Medium:
				mediumCount++;
				break;
			case ChunkType.Fast:
				fastCount++;
				break;
			}
			_lastChunkSpawned = chunk;

			if(_lastChunkSpawned.type == ChunkType.Tutorial) {
				_nextSpawnedChunkType = ChunkType.Slow;
			}
			else if(_lastChunkSpawned.type == ChunkType.StigBegin) {
				if(PersistentData.misc.stigEasy) {
					_nextSpawnedChunkType = ChunkType.StigEasy;
				}
				else {
					_nextSpawnedChunkType = ChunkType.Stig;
				}
			}
			else if(_lastChunkSpawned.type == ChunkType.StigEasy) {
				_nextSpawnedChunkType = ChunkType.StigEnd;
			}
			else if(_lastChunkSpawned.type == ChunkType.Stig) {
				_nextSpawnedChunkType = ChunkType.StigEnd;
			}
			else if(_lastChunkSpawned.type == ChunkType.StigEnd) {
				_nextSpawnedChunkType = ChunkType.Fast;
			}
			else if(_lastChunkSpawned.type == ChunkType.Fast && allowStig && fastCount > 0 && null == FindChunkInSpawnHistory(ChunkType.StigBegin, _stigFrequency)) {
				_nextSpawnedChunkType = ChunkType.StigBegin;
			}
		}
		return chunk;
	}
	
	/// <summary>
	/// Parenting to chunksRoot makes the lane slide move the chunk; it sits at x 0 and the given z.
	/// </summary>
	private void AddChunk(Chunk chunk, float z) {
		chunk.parent = chunksRoot;
		Vector3 p = Vector3.zero;
		p.z = z;
		chunk.localPosition = p;
		_chunks.Add(chunk);
		chunk.addIndex = _addChunkCounter++;
	}

	/// <summary>
	/// Holds the list at its starting capacity of 64 by dropping the oldest entry before inserting
	/// at the front.
	/// </summary>
	private void AddChunkToSpawnHistory(Chunk chunk) {
		if(_spawnHistory.Count == _spawnHistory.Capacity) {
			_spawnHistory.RemoveAt(_spawnHistory.Count - 1);
		}
		_spawnHistory.Insert(0, chunk);
	}

	/// <summary>
	/// Searches only the newest count entries. With a frequency of 18, a StigBegin 18 or more
	/// spawns back is not found.
	/// </summary>
	private Chunk FindChunkInSpawnHistory(ChunkType type, int count = SpawnHistorySize) {
		count = Mathf.Min(count, _spawnHistory.Count);
		for(int i = 0; i < count; ++i) {
			var c = _spawnHistory[i];
			if(c.type == type) {
				return c;
			}
		}
		return null;
	}
	
	// note: _speed is also modified by handled event in OnShuttleStateChanged()
	private IEnumerator ChangeSpeedCR(float toSpeed, float duration, float wait) {
		// Read when the coroutine first runs, so the lerp starts from the speed current then, not
		// from the speed after the wait.
		float start = _speed;
		float end = toSpeed;
		float time = 0f;

		// wait before changing speed
		while(time < wait) {
			time += Time.deltaTime;
			yield return null;
		}

		time = 0f;

		if(!Shuttle.instance.isActive) {
			SfxController.instance.PlayOneShot(AudioClipId.GearChange);
		}

		while(time < duration) {
			time += Time.deltaTime;
			float t = Mathf.Clamp01(time / duration);
			_speed = Mathf.Lerp(start, end, t);
			yield return null;
		}
	}

	/// <summary>
	/// DoReset builds the task group, so a reset transition must come before Idle_To_Playing. Only
	/// Playing_To_Paused and Resuming_To_Playing pause or resume a running speed task.
	/// </summary>
	private void OnGameStateTransition(GameStateTransition transition) {
		switch(transition) {
		case GameStateTransition.Startup_To_Idle:
		case GameStateTransition.Ended_To_Idle:
			DoReset();
			break;
		case GameStateTransition.Idle_To_Playing:
			_taskGroup.Run();
			break;
		case GameStateTransition.Playing_To_Paused:
		case GameStateTransition.Playing_To_SaveMe:
		case GameStateTransition.Playing_To_Ended:
			_taskGroup.Pause();
			break;
		case GameStateTransition.Resuming_To_Playing:
		case GameStateTransition.Resurrecting_To_Playing:
			_taskGroup.Resume();
			break;
		case GameStateTransition.SaveMe_To_Resurrecting:
			break;
		case GameStateTransition.Playing_To_RestartingTutorial:
			_taskGroup.Pause();
			break;
		case GameStateTransition.RestartingTutorial_To_Playing:
			DoReset();
			_taskGroup.Run();
			break;
		}

		if(_changeSpeedTask != null) {
			switch(transition) {
			case GameStateTransition.Playing_To_Paused:
				_changeSpeedTask.Pause();
				break;
			case GameStateTransition.Paused_To_Resuming:
				break;
			case GameStateTransition.Resuming_To_Playing:
				_changeSpeedTask.Resume();
				break;
			}
		}
	}

	private void OnTutorialActiveStateChanged(bool isActive) {
		if(isActive) {
			DoReset();
		}
	}

	private void OnTutorialRestartFromBeginning() {
	}

	private void OnMetricChanged(CurrentGameMetric metric, int fromValue, int toValue, object context = null) {
	}

	private void OnPlayerCarEvent(PlayerCarEvent e) {
		if(e == PlayerCarEvent.HitBounce) {
			Bounce();
		}
	}

	/// <summary>
	/// Activation saves the type to return to and the current speed, then queues a shuttle chunk.
	/// Ascent replaces any running speed task with one to cruise speed. Descent lerps back to the
	/// saved speed. Both start with no wait.
	/// </summary>
	private void OnShuttleStateChanged() {
		if(Shuttle.instance.state == ShuttleState.Activated) {
			if(_nextSpawnedChunkType == ChunkType.SlowToMediumTransition || _nextSpawnedChunkType == ChunkType.MediumToFastTransition) {
				// we have already spawned a transition chunk; save the type and continue with a shuttle chunk
				_savedChunkType = _nextSpawnedChunkType;
				_nextSpawnedChunkType = ChunkType.Shuttle;
			}
			else {
				// we will continue spawing slow or medium chunks but add a shuttle chunk inbetween
				_savedChunkType = _lastChunkEntered.type;
				_nextSpawnedChunkType = ChunkType.Shuttle;
			}

			_savedSpeed = _speed;
		}
		else if(Shuttle.instance.state == ShuttleState.Ascending) {
			Task.Destroy(_changeSpeedTask);
			_changeSpeedTask = Task.Create(ChangeSpeedCR(Shuttle.CruiseChunkSpeed, Shuttle.AscentDuration, 0f), null);
			_changeSpeedTask.Run(
				state => {
					Task.Destroy(_changeSpeedTask);
					_changeSpeedTask = null;
				}
			);
		}
		else if(Shuttle.instance.state == ShuttleState.Descending) {
			_changeSpeedTask = Task.Create(ChangeSpeedCR(_savedSpeed, Shuttle.DescentDuration, 0f), null);
			_changeSpeedTask.Run(
				state => {
					Task.Destroy(_changeSpeedTask);
					_changeSpeedTask = null;
				}
			);
		}
		else if(Shuttle.instance.state == ShuttleState.Deactivated) {
		}
	}

	/// <summary>
	/// Only the horizontal direction is kept; CheckInput consumes it on the next coroutine frame.
	/// </summary>
	private void OnSwipeAvailable(GameInput.SwipeVerticalDirection v, GameInput.SwipeHorizontalDirection h) {
		_horizontalSwipe = h;
	}
}
