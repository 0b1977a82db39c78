/*
 * A control-panel page for Handheld calls. The Start event fills the toolbar label arrays that
 * Draw relies on. Draw then shows and sets the activity indicator style, starts and stops the
 * indicator, picks the movie control and scaling modes, plays the movie at moviePath, and offers
 * vibrate and clear-shader-cache buttons.
 */
using UnityEngine;
using System;

namespace Common.Support {
	public class UnityHandheldControlPanel: MonoBehaviour, IControlPanelDrawer, IControlPanelEventHandler {
		// CONSTANTS
		const float	k_wSlider	= 0.49f,
					k_hSlider	= 0.05f;
		
		// PROPERTIES
		// PUBLIC
		public	string						moviePath			= "demoVid.mp4";
		// PRIVATE
		bool						activityIndicatorOn			= false;
		string[]					activityIndicatorStyleStrings = null;
		/// <summary>
		/// These are the starting modes for the two movie toolbars, whose int values are used
		/// directly as toolbar slots.
		/// </summary>
		FullScreenMovieControlMode	movieControlMode			= FullScreenMovieControlMode.CancelOnInput;
		string[]					movieControlModeStrings		= null;
		FullScreenMovieScalingMode	movieScalingMode			= FullScreenMovieScalingMode.Fill;
		string[]					movieScalingModeStrings		= null;
		string						movieResult					= string.Empty;
		
		// MONOBEHAVIOUR
		void Awake () {
		}
		// CONTROLPANELEVENTHANDLER
		void IControlPanelEventHandler.OnEvent( ControlPanelEvent e ) {
			switch ( e ) {
				case ControlPanelEvent.Start:
					// The labels are ordered so that toolbar slot i stands for style i-1, covering
					// styles -1 through 3.
					activityIndicatorStyleStrings = new string[]{ "DontShow (-1)", "Large (0)", "InversedLarge (1)", "Small (2)", "InversedSmall (3)" };
					movieControlModeStrings = Enum.GetNames( typeof( FullScreenMovieControlMode ) );
					movieScalingModeStrings = Enum.GetNames( typeof( FullScreenMovieScalingMode ) );
					break;
			}
		}
		// CONTROLPANELDRAWER
		void IControlPanelDrawer.Draw( Rect r ) {
			float x = k_wSlider, y = k_hSlider;
			GUILayoutOption[] lo = CP.LO( x, y );
			
			GUILayout.BeginHorizontal();
				string s = string.Format(  "Activity indicator style=\"{0}\"", Handheld.GetActivityIndicatorStyle() );
				GUILayout.Label( s, lo );
			GUILayout.EndHorizontal();
			
			GUILayout.BeginHorizontal();
				int currentStyle = Handheld.GetActivityIndicatorStyle();
				// The style is shifted by one to a zero-based toolbar slot and back: style -1 is
				// slot 0, so picking slot 3 gives style 2. The style is set only when the choice
				// differs from the current one.
				int newStyle = GUILayout.Toolbar( currentStyle+1, activityIndicatorStyleStrings, CP.LO( 0.99f, y ) ) - 1;
				if ( newStyle != currentStyle ) {
					AndroidActivityIndicatorStyle newStyleEnum = (AndroidActivityIndicatorStyle)newStyle;
					Handheld.SetActivityIndicatorStyle( newStyleEnum );
				}
			GUILayout.EndHorizontal();
			
			
			GUILayout.BeginHorizontal();
				// activityIndicatorOn is tracked by this panel alone and never read back from the
				// device, so the Start and Stop buttons alternate being enabled.
				GUI.enabled = !activityIndicatorOn;
					if ( GUILayout.Button( "Start activity indicator", lo ) ) {
						activityIndicatorOn = true;
						Handheld.StartActivityIndicator();
					}
				GUI.enabled = activityIndicatorOn;
					if ( GUILayout.Button( "Stop activity indicator", lo  ) ) {
						activityIndicatorOn = false;
						Handheld.StopActivityIndicator();
					}
			GUILayout.EndHorizontal();
			
			// Both mode toolbars are disabled while moviePath is empty.
			GUI.enabled = !string.IsNullOrEmpty( moviePath );
				movieControlMode = (FullScreenMovieControlMode)GUILayout.Toolbar( (int)movieControlMode, movieControlModeStrings, CP.LO( 0.99f, y ) );
				movieScalingMode = (FullScreenMovieScalingMode)GUILayout.Toolbar( (int)movieScalingMode, movieScalingModeStrings, CP.LO( 0.99f, y ) );
				
				// The path field itself stays enabled, so an emptied path can be typed again.
				GUI.enabled = true;
				GUILayout.BeginHorizontal();
					moviePath = GUILayout.TextField( moviePath, lo );
				GUILayout.EndHorizontal();
				GUI.enabled = !string.IsNullOrEmpty( moviePath );
				
				GUILayout.BeginHorizontal();
					s = string.Format( "Play movie \"{0}\"\n{1} {2}", moviePath, movieControlMode, movieScalingMode );
					if ( GUILayout.Button( s, lo ) ) {
						bool result = Handheld.PlayFullScreenMovie( moviePath, Color.black, movieControlMode, movieScalingMode );
						// movieResult keeps the outcome of the last play and is shown beside the
						// button on later draws.
						movieResult = result ? "Ok" : "Failed";
					}
					s = string.Format( "{0}", movieResult );
					GUILayout.Label( s, lo );
				GUILayout.EndHorizontal();
			GUI.enabled = true;
			
			GUILayout.BeginHorizontal();
				if ( GUILayout.Button( "Vibrate", lo ) ) {
					Handheld.Vibrate();
				}
				if ( GUILayout.Button( "Clear shader cache", lo ) ) {
					Handheld.ClearShaderCache();
				}
			GUILayout.EndHorizontal();
			
		}
	}
}
