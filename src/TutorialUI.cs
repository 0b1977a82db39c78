/*
 * Holds the tutorial's arrow, text and key sprites, and hides them during pause by moving the
 * object sideways instead of deactivating it. Awake records the resting X position. Start
 * subscribes to game state transitions and then deactivates the object. The handler acts only
 * while the object is active.
 */
using UnityEngine;

public class TutorialUI : MyMonoBehaviour
{
	public SpriteMeshAtlasExt arrow;
	public SpriteMeshGlyphExt text;
	
	public GameObject keysRoot;
	public SpriteMeshAtlasExt keyLeft;
	public SpriteMeshAtlasExt keyRight;
	public SpriteMeshAtlasExt keyUp;
	public SpriteMeshAtlasExt keyDown;
	
	private float _defaultLocalPositionX;
	
	private static TutorialUI _instance;
	public static TutorialUI instance { get { return _instance; } }
	
	protected override void Awake()
	{
		base.Awake();
		
		_instance = this;

		// The X position is captured in Awake, so a resume returns to the scene's starting X.
		_defaultLocalPositionX = localPositionX;
	}
	
	private void Start()
	{	
		GameStateManager.onGameStateTransition += OnGameStateTransition;
		
		// Deactivating after subscribing leaves the static subscription in place; only OnDestroy
		// removes it.
		gameObject.SetActive(false);
	}
	
	private void OnDestroy()
	{
		GameStateManager.onGameStateTransition -= OnGameStateTransition;
	}
	
	private void OnGameStateTransition(GameStateTransition transition)
	{
		if (gameObject.activeInHierarchy == true)
		{
			switch (transition)
			{
				case GameStateTransition.Playing_To_Paused:
					
					// -10000 puts the tutorial far off to one side while paused, so its state and
					// activity are kept.
					localPositionX = -10000f;

					break;

				case GameStateTransition.Resuming_To_Playing:
					
					localPositionX = _defaultLocalPositionX;

					break;
			}
		}
	}
}
