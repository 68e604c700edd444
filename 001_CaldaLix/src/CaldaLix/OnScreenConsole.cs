/*
 * Keeps a rolling list of recent log lines and draws them as a word-wrapped box in the lower-right
 * corner of the screen. The static Log, LogWarning, LogError and Clear calls all go through one
 * lazily created instance on a GameObject kept across scene loads. OnGUI joins the stored lines
 * each frame.
 */
using System.Text;
using System.Collections.Generic;
using UnityEngine;

namespace CaldaLix
{
	/** This class renders log messages to a corner of the game screen */
	public class OnScreenConsole : MonoBehaviour
	{
		static readonly int MaximumNumberOfLines = 20;
		/// <summary>
		/// Fraction of screen width and height the box covers; at .4 it starts 60% across and down,
		/// ending at the bottom-right corner.
		/// </summary>
		static readonly Vector2 ConsoleAmount = new Vector2(.4f,.4f);
		List<string> consoleLines = new List<string>(MaximumNumberOfLines);
		StringBuilder builder = new StringBuilder();

		static OnScreenConsole _sharedInstance;
		static bool destroyed;
		static OnScreenConsole SharedInstance
		{ get {
			if ( _sharedInstance == null ) {
				// Set by OnDestroy; once true, no new console object is made and null is returned.
				if (destroyed) {
					return null;
				}
				GameObject consoleObj = new GameObject("OnScreenConsole");
				DontDestroyOnLoad( consoleObj );
				_sharedInstance = consoleObj.AddComponent<OnScreenConsole>();
			}
			return _sharedInstance;
		}}
		
		void OnDestroy()
		{ destroyed = true; }

        private void OnGUI()
        {
			// Empties the reused builder so each frame shows only the current lines.
			builder.Length = 0;
			// render the log out to a string
			for( int i=0; i<consoleLines.Count; i++ )
				builder.AppendLine( consoleLines[i] );
			
			GUIStyle style = new GUIStyle( GUI.skin.box );
			style.wordWrap = true;
			style.alignment = TextAnchor.LowerLeft;

			Rect consoleRect = new Rect(	Screen.width * ( 1f-ConsoleAmount.x ),
			                            	Screen.height * ( 1f-ConsoleAmount.y ),
											Screen.width * ( ConsoleAmount.x ),
											Screen.height * ( ConsoleAmount.y ) );
			
            GUI.Box( consoleRect, builder.ToString(), style );
		}
		
		public static void Log( object message )
		{ SharedInstance.log( message.ToString() ); }

		public static void LogWarning( object message )
		{ SharedInstance.log( "WARNING :: " + message.ToString() ); }
		
		public static void LogError( object message )
		{ SharedInstance.log( "ERROR :: " + message.ToString() ); }

		public static void Clear()
		{ SharedInstance.consoleLines.Clear(); }

		void log( string text )
		{
			consoleLines.Add( text );
			
			// Drops the oldest line once the count reaches the limit, so at most 19 lines stay:
			// the 20th add removes the first.
			if( consoleLines.Count >= MaximumNumberOfLines )
				consoleLines.RemoveAt( 0 );
		}
	}
}
