/*
 * Drives the player's car as a scene-wide singleton. Physics callbacks only buffer contacts and
 * triggers into lists. Update handles those lists once per frame while playing with the shuttle
 * off, raising static events for crashes, bounces, ducks, platforms and ground, and then clears
 * them. Game state transitions build, run, pause, resume and kill a TaskGroup of five coroutines
 * plus an idle task, and switch physics on or off. Swipe input only stores a direction, which
 * SwipeCR turns into one-frame jump, slam and duck flags for FixedUpdateCR and DuckCR.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PlayerCar : MyMonoBehaviour
{
	private static PlayerCar _instance;
    public static Action<PlayerCarEvent> onEvent;
    public static Action onGroundCollision;
    public static Action<ObstacleProp> onDuckedUnder;
    public static Action<ObstacleProp> onDroveOnTopOf;
    public static Action<ObstacleProp> onCrashedInto;
    public static Action<ObstacleProp> onBouncedOff;
    public static Action onCrashedIntoStig;

    /// <summary>
    /// Both are applied as instant vertical velocity changes that ignore mass: the jump pushes up
    /// and the slam drives the car down.
    /// </summary>
    static readonly float JumpVelocityY = 16.5f;
	static readonly float SlamVelocityY = -15f;

    /// <summary>
    /// Entering a ramp tilts the car graphic to -27 degrees about x over 0.1 seconds; leaving tilts
    /// it back to 0 over the same time.
    /// </summary>
    static readonly float RampRotateAngle = -27f;
    static readonly float RampRotateDuration = 0.1f;

    private Rigidbody _rigidbody;

    public ParticleSystem bounceEffectLeft;
    public ParticleSystem bounceEffectRight;
    public ParticleSystem landDustEffect;
    public ParticleSystem slamEffect;
    public ParticleSystem slamDustEffect;
    public ParticleSystem landSparksEffect;

    // Tasks
    TaskGroup _taskGroup;
    Task _idleTask;

    // For Animations
    private bool _canJump;
    /// <summary>
    /// Request flags are set by input or trigger handling and cleared by the coroutine that acts on
    /// them.
    /// </summary>
    private bool _jumpNow;
    private bool _slamNow;
    private bool _canDuck;
    private bool _duckNow;
    private bool _endDuck;
    private bool _lookLeftNow;
    private bool _lookRightNow;
    /// <summary>
    /// Countdowns in seconds for RampCR; starting either one zeroes the other.
    /// </summary>
    private float _enterRampTimer;
    private float _exitRampTimer;

    private float _defaultChassisPivotY;
    /// <summary>
    /// Pivot height at game start; UpdateCR raises it to the scene's default between seconds 2 and
    /// 4 of play.
    /// </summary>
    private static readonly float InitialChassisPivotY = 0.35f;


    public static PlayerCar instance
    {
        get
        {
            return _instance;
        }
    }


    public Rigidbody theRigidbody
    {
        get
        {
            return _rigidbody;
        }
    }


    public CarGfx carGfx
    {
        get;
        private set;
    }


    public CarColliders carColliders
    {
        get;
        private set;
    }


    public CarCurves carCurves
    {
        get;
        private set;
    }


    public CarDuckSparks carDuckSparks
    {
        get;
        private set;
    }


    public CarCrashSparks carCrashSparks
    {
        get;
        private set;
    }


    protected override void Awake()
    {
        base.Awake();

        _instance = this;
        _rigidbody = base.rigidbody;
        carGfx = GetComponentInChildren<CarGfx>();
        carColliders = GetComponentInChildren<CarColliders>();
        carCurves = GetComponentInChildren<CarCurves>();
        carDuckSparks = GetComponentInChildren<CarDuckSparks>();
        carCrashSparks = GetComponentInChildren<CarCrashSparks>();

        // Each subscription here has a matching removal in OnDestroy.
        GameInput.onSwipeAvailable += OnSwipeAvailable;
        ChunkManager.onMoveLeft += OnMoveLeft;
        ChunkManager.onMoveRight += OnMoveRight;
        GameStateManager.onGameStateTransition += OnGameStateTransition;
        Shuttle.onStateChanged += OnShuttleStateChanged;
    }

    void OnDestroy()
    {
        GameInput.onSwipeAvailable -= OnSwipeAvailable;
        ChunkManager.onMoveLeft -= OnMoveLeft;
        ChunkManager.onMoveRight -= OnMoveRight;
        GameStateManager.onGameStateTransition -= OnGameStateTransition;
        Shuttle.onStateChanged -= OnShuttleStateChanged;
    }


    private void Start()
    {
		// Read before any code moves the pivot, so it holds the height set in the scene and serves
		// as the lerp target.
		_defaultChassisPivotY = carGfx.chassisPivot.localPosition.y;
    }


    GameInput.SwipeVerticalDirection _verticalSwipe = GameInput.SwipeVerticalDirection.None;
    private void Update()
    {
        // Contacts are handled only while playing with the shuttle off, but the lists are cleared
        // below in every case, so contacts gathered while paused or in the shuttle are dropped.
        if (GameStateManager.instance != null && GameStateManager.state == GameState.Playing && !Shuttle.instance.isActive)
        {
			bool isDead = false;

			int triggerEnterCount = _triggerEnterList.Count;
			if (triggerEnterCount > 0)
			{
				Trigger deathTrigger = null;
				Trigger bounceTrigger = null;
				Trigger duckTrigger = null;
				Trigger stigDeathTrigger = null;

				// Only the first trigger of each type is kept; the handling below then acts on
				// just one, in the order death, stig death, bounce, duck.
				for (int n = 0; n < triggerEnterCount; n++)
				{
					Collider collider = _triggerEnterList[n];
					Trigger foundTrigger = collider.GetComponent(typeof(Trigger)) as Trigger;

					if (null != foundTrigger)
					{
						if (foundTrigger.type == TriggerType.Death && deathTrigger == null)
						{
							deathTrigger = foundTrigger;
						}
						else if (foundTrigger.type == TriggerType.Bounce && bounceTrigger == null)
						{
							bounceTrigger = foundTrigger;
						}
						else if (foundTrigger.type == TriggerType.Duck && duckTrigger == null)
						{
							duckTrigger = foundTrigger;
						}
						else if (foundTrigger.type == TriggerType.StigDeath && stigDeathTrigger == null)
						{
							stigDeathTrigger = foundTrigger;
						}
					}
				}
				
				// A death of either kind skips the collision and jump handling below for this
				// frame.
				isDead = deathTrigger != null || stigDeathTrigger != null;

				if (deathTrigger != null)
				{
					carCrashSparks.ps.Play();

					FireEvent(PlayerCarEvent.HitDeath);

					if (onCrashedInto != null)
					{
						onCrashedInto(deathTrigger.obstacleProp);
					}
				}
				else if (stigDeathTrigger != null)
				{
					carCrashSparks.ps.Play();

					FireEvent(PlayerCarEvent.HitDeath);

					if (onCrashedIntoStig != null)
					{
						onCrashedIntoStig();
					}
				}
				else if (bounceTrigger != null)
				{
					FireEvent(PlayerCarEvent.HitBounce);

					if (onBouncedOff != null)
					{
						onBouncedOff(bounceTrigger.obstacleProp);
					}

					// The trigger's world x picks the look direction and spark side: negative is
					// left, positive is right, and exactly 0 shows neither.
					float Xpos = bounceTrigger.transform.position.x;
					_lookLeftNow = Xpos < 0f;
					_lookRightNow = Xpos > 0f;

					if (_lookLeftNow)
					{
						bounceEffectLeft.Play();
					}
					else if (_lookRightNow)
					{
						bounceEffectRight.Play();
					}
				}
				else if (duckTrigger != null)
				{
					if (onDuckedUnder != null)
					{
						onDuckedUnder(duckTrigger.obstacleProp);
					}
				}
			}

			int collisionEnterCount = _collisionEnterList.Count;
			if (collisionEnterCount > 0 && !isDead)
            {
                for (int n = 0; n < collisionEnterCount; n++)
                {
                    Collision collision = _collisionEnterList[n];

					// Ground is looked up on the collider's rigidbody and Platform on the collider
					// itself; the first match ends the loop, so at most one such event is raised
					// per frame.
					Ground ground = collision.collider.attachedRigidbody.GetComponent(typeof(Ground)) as Ground;
					if (null != ground)
					{
						if (onGroundCollision != null)
						{
							onGroundCollision();
						}

						break;
					}
					else
					{
						Platform platform = collision.collider.GetComponent(typeof(Platform)) as Platform;

						if (null != platform)
						{
							ObstacleProp obstacleProp = platform.obstacleProp;
							ObstaclePropType type = obstacleProp.type;
							if (onDroveOnTopOf != null)
							{
								onDroveOnTopOf(obstacleProp);
							}

							// Only a Ramp platform starts the tilt; leaving it is detected below
							// by the RAMP tag instead.
							if (type == ObstaclePropType.Ramp)
							{
								_enterRampTimer = RampRotateDuration;
								_exitRampTimer = 0f;
							}

							break;
						}
					}
                }
            }

            int collisionStayCount = _collisionStayList.Count;
            if (collisionStayCount > 0 && !isDead)
            {
                // FixedUpdateCR also rewrites _canJump each physics step from the sleep state, so
                // the flag holds whichever ran last.
                _canJump = true;
            }

            int collisionExitCount = _collisionExitList.Count;
            if (collisionExitCount > 0 && !isDead)
            {
                for (int n = 0; n < collisionExitCount; n++)
                {
                    Collision collision = _collisionExitList[n];

					if (collision.gameObject.CompareTag("RAMP"))
                    {
                        _enterRampTimer = 0f;
                        _exitRampTimer = RampRotateDuration;

                        break;
                    }
                }
            }
        }

        // Clearing here, outside the playing check, leaves the lists holding only contacts
        // gathered since the previous Update.
        ClearLists();
    }


    private void ClearLists()
    {
        _collisionEnterList.Clear();
        _collisionStayList.Clear();
        _collisionExitList.Clear();
        _triggerEnterList.Clear();
    }


    /// <summary>
    /// Unity calls these during the physics step; they only record, so all reactions happen
    /// together in Update.
    /// </summary>
    List<Collision> _collisionEnterList = new List<Collision>();
    private void OnCollisionEnter(Collision collision)
    {
        _collisionEnterList.Add(collision);
    }


    List<Collision> _collisionStayList = new List<Collision>();
    private void OnCollisionStay(Collision collision)
    {
        _collisionStayList.Add(collision);
    }


    List<Collision> _collisionExitList = new List<Collision>();
    private void OnCollisionExit(Collision collision)
    {
        _collisionExitList.Add(collision);
    }


    List<Collider> _triggerEnterList = new List<Collider>();
    private void OnTriggerEnter(Collider collider)
    {
        _triggerEnterList.Add(collider);
    }


    private void EnableColliders()
    {
        carColliders.upperCollider.enabled = true;
        carColliders.lowerCollider.enabled = true;
    }


    private void DisableColliders()
    {
        carColliders.upperCollider.enabled = false;
        carColliders.lowerCollider.enabled = false;
    }



    /// <summary>
    /// Returns the car to its local origin with no tilt, jump or slam request, ducking allowed,
    /// parts reset, sparks stopped and cleared, and no pending swipe or contacts.
    /// </summary>
    private void DoReset()
    {
		localPosition = Vector3.zero;

		_enterRampTimer = 0f;
        _exitRampTimer = 0f;

        _canJump = false;
        _jumpNow = false;
        _slamNow = false;
        _canDuck = true;
        _duckNow = false;
        _lookLeftNow = false;
        _lookRightNow = false;

        carGfx.DoReset();
        carColliders.DoReset();

        this.carDuckSparks.ps.Stop();
        this.carDuckSparks.ps.Clear();
        this.carCrashSparks.ps.Stop();
        this.carCrashSparks.ps.Clear();

        _verticalSwipe = GameInput.SwipeVerticalDirection.None;

        ClearLists();
    }


    private void CreateTasks()
    {
        // The five coroutines share this object's flags and are started, paused, resumed and
        // killed as one unit.
        _taskGroup = new TaskGroup(SwipeCR(), UpdateCR(), FixedUpdateCR(), DuckCR(), RampCR());
    }


    private void RunTasks()
    {
        _taskGroup.Run();
    }


    private void PauseTasks()
    {
        _taskGroup.Pause();
	}


	private void ResumeTasks()
	{
		_taskGroup.Resume();
	}


	/// <summary>
	/// This leaves _taskGroup null, so CreateTasks has to run before any later Run, Pause or
	/// Resume.
	/// </summary>
	private void KillAndDestroyTasks()
    {
        _taskGroup.Kill();
        _taskGroup.Destroy();
        _taskGroup = null;
    }


    /// <summary>
    /// The completion callback destroys the task and clears _idleTask.
    /// </summary>
    private void CreateAndRunIdleTask()
    {
        _idleTask = Task.Create(IdleCR(), null);
        _idleTask.Run(state =>
        {
            Task.Destroy(_idleTask);
            _idleTask = null;
        });
    }


    private void KillIdleTask()
    {
        _idleTask.Kill();
    }


    private void EnablePhysics()
    {
        EnableColliders();

        // Colliders come back on, but the body stays kinematic while the shuttle is active, so
        // physics does not move the car.
        _rigidbody.isKinematic = Shuttle.instance.isActive;
        _rigidbody.WakeUp();
    }


    private void DisablePhysics()
    {
        _rigidbody.isKinematic = true;
        DisableColliders();
    }


    private bool CanJump()
    {
        return _canJump;
    }


    /// <summary>
    /// FixedUpdateCR applies the force on the next physics step; the chassis plays the jump and
    /// then queues the rocking loop.
    /// </summary>
    private void JumpNow()
    {
        _jumpNow = CanJump();

        if (_jumpNow)
        {
            FireEvent(PlayerCarEvent.Jump);

            carGfx.chassisAnimation.Play("ChassisJump");
            carGfx.chassisAnimation.PlayQueued("ChassisRock");
        }
    }


    private bool CanDuck()
    {
        return _canDuck;
    }


    private void DuckNow()
    {
        _duckNow = CanDuck();

        if (_duckNow)
        {
            FireEvent(PlayerCarEvent.Duck);
        }
    }


    private void EndDuck()
    {
        _endDuck = true;
    }


    /// <summary>
    /// Slamming is allowed only when _canJump is false.
    /// </summary>
    private bool CanSlam()
    {
        return !_canJump;
    }


    private void SlamNow()
    {
        _slamNow = CanSlam();

        if (_slamNow)
        {
            FireEvent(PlayerCarEvent.Slam);
        }
    }


    private void DoneSwipeCheck()
    {
    }


    /// <summary>
    /// Pins the kinematic body at the world origin, starts the idle animations and then waits until
    /// killed.
    /// </summary>
    private IEnumerator IdleCR()
    {
        _rigidbody.WakeUp();
        _rigidbody.isKinematic = true;
        _rigidbody.position = Vector3.zero;

        carGfx.helmetAnimation.Play("HelmetIdle");
        carGfx.chassisAnimation.Play("ChassisIdle");

        while (true)
        {
            yield return null;
        }
    }


    private IEnumerator SwipeCR()
    {
        while (true)
        {
            // While the shuttle is active, up and down swipes are thrown away. Otherwise an up
            // swipe jumps only when CanJump holds, and a down swipe may both slam and duck at
            // once.
            if (Shuttle.instance.isActive)
            {
                if (_verticalSwipe == GameInput.SwipeVerticalDirection.Up || _verticalSwipe == GameInput.SwipeVerticalDirection.Down)
                {
                    GameInput.instance.InvalidateSwipe();
                    _verticalSwipe = GameInput.SwipeVerticalDirection.None;
                }
            }
            else
            {
                bool canJump = CanJump();
                bool canDuck = CanDuck();
                bool canSlam = CanSlam();

                if (canJump && _verticalSwipe == GameInput.SwipeVerticalDirection.Up)
                {
                    JumpNow();
                    EndDuck();
                    GameInput.instance.InvalidateSwipe();
                }
                else if (_verticalSwipe == GameInput.SwipeVerticalDirection.Down)
                {
                    if (canSlam)
                    {
                        SlamNow();
                    }

                    if (canDuck)
                    {
                        DuckNow();
                    }

                    GameInput.instance.InvalidateSwipe();
                }

                // Cleared every frame outside the shuttle, so an up swipe that arrives while the
                // car cannot jump is dropped.
                _verticalSwipe = GameInput.SwipeVerticalDirection.None;
                DoneSwipeCheck();
            }

            yield return null;
        }
    }

    private IEnumerator UpdateCR()
    {
        while (true)
        {
            carGfx.StepWheelSpin();

            // Looks start only while the helmet is in its rocking loop and play look, shake, then
            // rock. The look flags are cleared each frame either way, so a bounce at another
            // moment shows no look.
            if (carGfx.helmetAnimation.IsPlaying("HelmetRock"))
            {
                if (_lookLeftNow)
                {
                    carGfx.helmetAnimation.Play("HelmetLookLeft");
                    carGfx.helmetAnimation.PlayQueued("HelmetShake");
                    carGfx.helmetAnimation.PlayQueued("HelmetRock");
                }
                else if (_lookRightNow)
                {
                    carGfx.helmetAnimation.Play("HelmetLookRight");
                    carGfx.helmetAnimation.PlayQueued("HelmetShake");
                    carGfx.helmetAnimation.PlayQueued("HelmetRock");
                }
            }

            _lookLeftNow = false;
            _lookRightNow = false;

            // Between seconds 2 and 4 of play, t runs from 0 to 1; at duration 3, t is 0.5 and the
            // pivot sits halfway from 0.35 to the default. The short window just after 4 sets the
            // exact default, since a frame seldom lands on 4 itself.
            if (CurrentGame.instance.duration < 4f && CurrentGame.instance.duration > 2f)
            {
                float t = 0.5f * (CurrentGame.instance.duration - 2f); // t [0,1] over 2 seconds
                float y = Mathf.Lerp(InitialChassisPivotY, _defaultChassisPivotY, t);
                carGfx.chassisPivot.SetLocalPositionY(y);
            }
            else if (CurrentGame.instance.duration < 4.1f && CurrentGame.instance.duration > 4f)
            {
                carGfx.chassisPivot.SetLocalPositionY(_defaultChassisPivotY);
            }

            yield return null;
        }
    }


    private IEnumerator FixedUpdateCR()
    {
        // One WaitForFixedUpdate is reused, so the loop runs once per physics step.
        WaitForFixedUpdate wait = new WaitForFixedUpdate();
        while (true)
        {
            // Only a sleeping rigidbody allows jumping; any motion, mid-air included, turns it
            // off.
            bool isSleeping = _rigidbody.IsSleeping();

            if (isSleeping)
            {
                _canJump = true;
            }
            else
            {
                _canJump = false;
            }

            // A jump wins over a slam in the same step; the slam request then waits for the next
            // step.
            if (_jumpNow)
            {
                _rigidbody.AddForce(0f, JumpVelocityY, 0f, ForceMode.VelocityChange);
                _jumpNow = false;
            }
            else if (_slamNow)
            {
                _rigidbody.AddForce(0f, SlamVelocityY, 0f, ForceMode.VelocityChange);
                _slamNow = false;
            }

            yield return wait;
        }
    }


    private IEnumerator DuckCR()
    {
        while (true)
        {
            float height = carGfx.StepDuck(carCurves.duck, _duckNow, _endDuck);

            // The upper collider is on only when fully up (height at 1), so the car can pass under
            // duck obstacles.
            if (height == 1f && !carColliders.upperCollider.gameObject.activeInHierarchy)
            {
                carColliders.upperCollider.gameObject.SetActive(true);


            }
            else if (height < 1f && carColliders.upperCollider.gameObject.activeInHierarchy)
            {
                carColliders.upperCollider.gameObject.SetActive(false);

            }

            // Sparks play while the duck height is between 0.1 and 0.9 and stop once it is above
            // 0.9; at other heights they keep their current state.
            if (height > 0.1f && height < 0.9f && !carDuckSparks.ps.isPlaying)
            {
                carDuckSparks.ps.Play();
            }
            else if (height > 0.9f && carDuckSparks.ps.isPlaying)
            {
                carDuckSparks.ps.Stop();
            }

            // Duck and end-duck requests last one frame, after StepDuck has read them.
            _duckNow = _endDuck = false;

            yield return null;
        }
    }


    private IEnumerator RampCR()
    {
        while (true)
        {
            if (_enterRampTimer > 0f)
            {
                _enterRampTimer -= Time.deltaTime;
                _enterRampTimer = Mathf.Max(_enterRampTimer, 0f);

                // t grows from 0 to 1 as the timer drains; after 0.05 s of the 0.1 s timer, t is
                // 0.5 and the tilt is -13.5 degrees.
                float t = 1f - Mathf.Clamp01(_enterRampTimer / RampRotateDuration);
                float xRot = Mathf.Lerp(0f, RampRotateAngle, t);

                carGfx.all.localEulerAngles = new Vector3(xRot, 0f, 0f);
            }
            else if (_exitRampTimer > 0f)
            {
                _exitRampTimer -= Time.deltaTime;
                _exitRampTimer = Mathf.Max(_exitRampTimer, 0f);

                // The same curve in reverse, from -27 back to 0.
                float t = 1f - Mathf.Clamp01(_exitRampTimer / RampRotateDuration);
                float xRot = Mathf.Lerp(RampRotateAngle, 0f, t);

                carGfx.all.localEulerAngles = new Vector3(xRot, 0f, 0f);
            }

            yield return null;
        }
    }


    private void FireEvent(PlayerCarEvent e)
    {
        if (onEvent != null)
        {
            onEvent(e);
        }
    }


    private void OnGameStateTransition(GameStateTransition transition)
    {
        switch (transition)
        {
            // At startup no task group exists yet, so one is created without killing;
            // Ended_To_Idle kills the old group first.
            case GameStateTransition.Startup_To_Idle:
                {
                    DisablePhysics();
                    DoReset();
                    CreateTasks();
                    CreateAndRunIdleTask();
                    break;
                }
            case GameStateTransition.Ended_To_Idle:
                {
                    DoReset();
                    KillAndDestroyTasks();
                    CreateTasks();
                    CreateAndRunIdleTask();
                    break;
                }
            case GameStateTransition.Idle_To_Playing:
                {
                    // Stops the idle loop, turns physics on and runs the coroutines created on
                    // entering idle.
                    KillIdleTask();
                    EnablePhysics();
                    carGfx.chassisAnimation.CrossFade("ChassisRock");
                    carGfx.helmetAnimation.CrossFade("HelmetRock");

                    RunTasks();
                    break;
                }
            case GameStateTransition.Playing_To_Paused:
            case GameStateTransition.Playing_To_SaveMe:
            case GameStateTransition.Playing_To_Ended:
                {
                    // Pause, save-me and game end freeze tasks, animations and physics the same
                    // way, and also stop the duck sparks.
                    PauseTasks();
                    carGfx.vehicleAnimation.Pause();
                    carGfx.chassisAnimation.Pause();
                    carGfx.helmetAnimation.Pause();

                    this.carDuckSparks.ps.Stop();

                    DisablePhysics();
                    break;
                }
            case GameStateTransition.Resuming_To_Playing:
                {
                    // Resuming continues the paused coroutines instead of creating new ones.
                    EnablePhysics();
                    carGfx.vehicleAnimation.Resume();
                    carGfx.chassisAnimation.Resume();
                    carGfx.helmetAnimation.Resume();
                    ResumeTasks();
                    break;
                }
            case GameStateTransition.SaveMe_To_Resurrecting:
                {
                    // Resurrecting rebuilds the coroutines at the reset position instead of
                    // resuming, and skips the idle task.
                    DoReset();
                    KillAndDestroyTasks();
                    CreateTasks();
                    EnablePhysics();

                    carGfx.chassisAnimation.Play("ChassisRock");
                    carGfx.helmetAnimation.Play("HelmetRock");
                    RunTasks();
                    break;
                }
			case GameStateTransition.Playing_To_RestartingTutorial:
			{
				// The same as the pause case, except the duck sparks are not stopped.
				PauseTasks();
				carGfx.vehicleAnimation.Pause();
				carGfx.chassisAnimation.Pause();
				carGfx.helmetAnimation.Pause();
				DisablePhysics();
				break;
			}
            case GameStateTransition.RestartingTutorial_To_Playing:
            {
                DoReset();
                KillAndDestroyTasks();
                CreateTasks();
                EnablePhysics();
				
                carGfx.chassisAnimation.Play("ChassisRock");
                carGfx.helmetAnimation.Play("HelmetRock");
				
                RunTasks();
                break;
            }
			default:
				{
					break;
				}
        }
    }


    private void OnShuttleStateChanged()
    {
        if (Shuttle.instance.state == ShuttleState.Activated)
        {
            carGfx.chassisAnimation.CrossFade("ShuttleRock");
        }
        else if (Shuttle.instance.state == ShuttleState.Deactivated)
        {
            carGfx.chassisAnimation.CrossFade("ChassisRock");
        }
    }


    private void OnMoveLeft()
    {
        // A sideways move cancels any duck in progress.
        EndDuck();
        carGfx.BeginMoveLeftAnimations(Shuttle.instance.isActive);
    }


    private void OnMoveRight()
    {
        EndDuck();
        carGfx.BeginMoveRightAnimations(Shuttle.instance.isActive);
    }


    private void OnSwipeAvailable(GameInput.SwipeVerticalDirection v, GameInput.SwipeHorizontalDirection h)
    {
        // Only the vertical direction is kept; sideways moves reach the car through ChunkManager's
        // move events.
        _verticalSwipe = v;
    }


    private void AnimationEvent_ShuttleExplode()
    {
        ShuttleCrashExplosion.instance.ps.Play();
    }
}
