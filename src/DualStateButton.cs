/*
 * A toggle made of two buttons where only the one matching the state is active; pressing either
 * flips the state, then calls onPressed.
 */
using System;

using UnityEngine;

using Common;

public class DualStateButton : MyMonoBehaviour
{
	public Action onPressed;

	public Button on;
	public Button off;

	
	public bool state
	{
		get
		{
			return _state;
		}
		set
		{
			_state = value;
			// Setting the state always re-applies which button is shown.
			Refresh();
		}
	}
	
	

	
	protected override void Awake()
	{
		base.Awake();
	}

	void Start()
	{
		Refresh();

		on.onTouchEnded += OnButton;
		off.onTouchEnded += OnButton;
	}

	void OnButton( Button button, MyTouch touch )
	{
		state = !state;

		if ( onPressed != null )
		{
			onPressed();
		}
	}

	void Refresh()
	{
		on.gameObject.SetActive( _state );
		off.gameObject.SetActive( !_state );
	}

	/// <summary>
	/// Defaults to on, so Start shows the on button unless the state was set earlier.
	/// </summary>
	private bool _state = true;
}
