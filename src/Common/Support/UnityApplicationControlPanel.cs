/*
 * A control-panel page that shows Unity Application state and acts on it. The Start event reads
 * values once and caches them as text. Each Draw shows that text, then a second block built from
 * values that can change, followed by buttons to quit, capture a screenshot, open a URL, set
 * targetFrameRate and backgroundLoadingPriority, and load levels by index or name. A button that
 * would set a value already in effect is drawn disabled, and Draw ends with GUI.enabled back at
 * true.
 */
using UnityEngine;
using System;
using System.Text;

namespace Common.Support {
	public class UnityApplicationControlPanel: MonoBehaviour, IControlPanelDrawer, IControlPanelEventHandler {
		// CONSTANTS
		const float	k_wSlider	= 0.33f,
					k_hSlider	= 0.04f;
		
		// PROPERTIES
		// PRIVATE
		string			url							= "http://www.google.co.uk";
		/// <summary>
		/// This stays null until the Start event fills it. Draw reads it but never rebuilds it.
		/// </summary>
		string			staticInfoString			= null;
		int				levelToLoadIndex			= 0;
		string			levelToLoadName				= string.Empty;
		// MONOBEHAVIOUR
		void Awake () {
		}
		// CONTROLPANELEVENTHANDLER
		void IControlPanelEventHandler.OnEvent( ControlPanelEvent e ) {
			switch ( e ) {
				case ControlPanelEvent.Start:
					StringBuilder sb = new StringBuilder();
					sb.AppendFormat( "backgroundLoadingPriority={0}\n", UnityEngine.Application.backgroundLoadingPriority );
					sb.AppendFormat( "dataPath={0}\n", UnityEngine.Application.dataPath );
					// genuine is read only when the check is available, while
					// genuineCheckAvailable itself is always listed.
					if ( UnityEngine.Application.genuineCheckAvailable ) {
						sb.AppendFormat( "genuine={0}\n", UnityEngine.Application.genuine );
					}
					sb.AppendFormat( "genuineCheckAvailable={0}\n", UnityEngine.Application.genuineCheckAvailable );
					sb.AppendFormat( "isMobilePlatform={0}\n",UnityEngine.Application.isMobilePlatform );
					sb.AppendFormat( "levelCount={0}\n",UnityEngine.Application.levelCount );
					sb.AppendFormat( "persistentDataPath={0}\n", UnityEngine.Application.persistentDataPath );
					sb.AppendFormat( "platform={0}\n", UnityEngine.Application.platform );
					sb.AppendFormat( "streamingAssetsPath={0}\n", UnityEngine.Application.streamingAssetsPath );
					sb.AppendFormat( "systemLanguage={0}\n",UnityEngine.Application.systemLanguage );
					sb.AppendFormat( "temporaryCachePath={0}\n", UnityEngine.Application.temporaryCachePath );
					sb.AppendFormat( "unityVersion={0}\n", UnityEngine.Application.unityVersion );
					staticInfoString = sb.ToString();
					break;
			}
		}
		// CONTROLPANELDRAWER
		void IControlPanelDrawer.Draw( Rect r ) {
			float x = k_wSlider, y = k_hSlider;
			GUILayoutOption[] lo = CP.LO( x, y );
			GUILayout.Box( staticInfoString, CP.LO( 0.99f, 0.25f ) );
			
			// This block is rebuilt on every Draw because these values can change while the app
			// runs.
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat( "internetReachability={0}\n", Application.internetReachability );
			sb.AppendFormat( "isLoadingLevel={0}\n", Application.isLoadingLevel );
			sb.AppendFormat( "loadedLevel={0}\n", Application.loadedLevel );
			sb.AppendFormat( "loadedLevelName={0}\n", Application.loadedLevelName );
			sb.AppendFormat( "runInBackground={0}\n", Application.runInBackground );
			sb.AppendFormat( "targetFrameRate={0}\n",Application.targetFrameRate );
			GUILayout.Box( sb.ToString(), CP.LO( 0.99f, 0.15f ) );
			
			if ( GUILayout.Button( "Quit", lo ) ) {
				Application.Quit();
			}
			
			// The screenshot button is enabled only on mobile platforms.
			GUI.enabled = Application.isMobilePlatform;
			if ( GUILayout.Button( "Capture screenshot", lo ) ) {
				ControlPanel.instance.Hide();
				DateTime dt = DateTime.Now;
				// The name is the year minus 2000, then month, day, hour, minute and second, each
				// zero-padded to at least two digits and joined with no separators. This gives a
				// distinct file name for each second, written as /name.png.
				string dtStr = string.Format( "{0:00}{1:00}{2:00}{3:00}{4:00}{5:00}", (dt.Year-2000), dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second );
				string fname = string.Format( "/{0}.png", dtStr );
				Application.CaptureScreenshot( fname );
			}
			GUI.enabled = true;
			
			GUILayout.BeginHorizontal();
				url = GUILayout.TextField( url, lo );
				// Open url is disabled while the field is empty. This GUI.enabled value carries
				// into the next row until the first frame-rate check replaces it.
				GUI.enabled = !string.IsNullOrEmpty( url );
					if ( GUILayout.Button( "Open url\n"+ url, lo ) ) {
						Application.OpenURL( url );
					}
			GUILayout.EndHorizontal();
			
			GUILayout.BeginHorizontal();
				// Each frame-rate button is disabled when targetFrameRate already equals that
				// button's value.
				GUI.enabled = Application.targetFrameRate != 15;
					if ( GUILayout.Button( "Set targetFrameRate to 15", lo ) ) {
						Application.targetFrameRate = 15;
					}
				GUI.enabled = Application.targetFrameRate != 30;
					if ( GUILayout.Button( "Set targetFrameRate to 30", lo ) ) {
						Application.targetFrameRate = 30;
					}
				GUI.enabled = Application.targetFrameRate != 60;
					if ( GUILayout.Button( "Set targetFrameRate to 60", lo ) ) {
						Application.targetFrameRate = 60;
					}
			GUILayout.EndHorizontal();
			GUI.enabled = true;
			
			x = 0.49f;
			lo = CP.LO( x, y );
			
			GUILayout.BeginHorizontal();
				GUI.enabled = Application.backgroundLoadingPriority != ThreadPriority.Low;
					if ( GUILayout.Button( "Set backgroundLoadingPriority to Low", lo ) ) {
						Application.backgroundLoadingPriority = ThreadPriority.Low;
					}
				GUI.enabled = Application.backgroundLoadingPriority != ThreadPriority.BelowNormal;
					if ( GUILayout.Button( "Set backgroundLoadingPriority to BelowNormal", lo ) ) {
						Application.backgroundLoadingPriority = ThreadPriority.BelowNormal;
					}
			GUILayout.EndHorizontal();
			
			GUILayout.BeginHorizontal();
				GUI.enabled = Application.backgroundLoadingPriority != ThreadPriority.Normal;
					if ( GUILayout.Button( "Set backgroundLoadingPriority to Normal", lo ) ) {
						Application.backgroundLoadingPriority = ThreadPriority.Normal;
					}
				GUI.enabled = Application.backgroundLoadingPriority != ThreadPriority.High;
					if ( GUILayout.Button( "Set backgroundLoadingPriority to High", lo ) ) {
						Application.backgroundLoadingPriority = ThreadPriority.High;
					}
			GUILayout.EndHorizontal();
			
			x = 0.29f;
			lo = CP.LO( x, y );
			
			
			GUILayout.BeginHorizontal();
				string newLevelToLoadIndex = GUILayout.TextField( levelToLoadIndex.ToString(), CP.LO( 0.1f, y ) );
				// TryParse writes to levelToLoadIndex directly. Typing "7x" resets it to 0, and
				// the field shows "0" on the next Draw. Typing "12" with levelCount 5 keeps 12 but
				// leaves the buttons disabled. While a level is loading, the && short-circuits
				// before TryParse, so edits typed into the field are dropped.
				GUI.enabled = !Application.isLoadingLevel 
							&& int.TryParse( newLevelToLoadIndex, out levelToLoadIndex )
							&& levelToLoadIndex >= 0
							&& levelToLoadIndex < Application.levelCount;
					if ( GUILayout.Button( "Load level "+levelToLoadIndex, lo ) ) {
						// Only the non-additive loads hide the panel first. The additive and async
						// loads leave it open.
						ControlPanel.instance.Hide();
						Application.LoadLevel( levelToLoadIndex );
					}
					if ( GUILayout.Button( "Load level "+levelToLoadIndex+"\nadditive", lo ) ) {
						Application.LoadLevelAdditive( levelToLoadIndex );
					}
					if ( GUILayout.Button( "Load level "+levelToLoadIndex+"\nadditive async", lo ) ) {
						Application.LoadLevelAdditiveAsync( levelToLoadIndex );
					}
			GUILayout.EndHorizontal();
			
			
			
			GUILayout.BeginHorizontal();
				levelToLoadName = GUILayout.TextField( levelToLoadName, CP.LO( 0.1f, y ) );
				// Loading by name needs only a non-empty name. Unlike the index row, the name is
				// not checked against levelCount.
				GUI.enabled = !Application.isLoadingLevel && !string.IsNullOrEmpty( levelToLoadName );
					if ( GUILayout.Button( "Load level \""+levelToLoadName+"\"", lo ) ) {
						ControlPanel.instance.Hide();
						Application.LoadLevel( levelToLoadName );
					}
					if ( GUILayout.Button( "Load level \""+levelToLoadName+"\"\nadditive", lo ) ) {
						Application.LoadLevelAdditive( levelToLoadName );
					}
					if ( GUILayout.Button( "Load level \""+levelToLoadName+"\"\nadditive async", lo ) ) {
						Application.LoadLevelAdditiveAsync( levelToLoadName );
					}
			GUILayout.EndHorizontal();
			GUI.enabled = true;
		}
	}
}
