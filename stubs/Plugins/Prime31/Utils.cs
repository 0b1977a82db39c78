// Stand-in for the Prime31 core utilities (Prime31.Utils): logObject writes an object to the log as JSON.
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace Prime31
{
	public static class Utils
	{
		/// <summary>
		/// Strings are logged as they are; anything else as indented JSON (Json.NET), or its
		/// ToString() when it can't be serialised.
		/// </summary>
		public static void logObject( this object obj )
		{
			string text = obj as string;
			if( text == null )
			{
				try
				{
					text = JsonConvert.SerializeObject( obj, Formatting.Indented );
				}
				catch( Exception )
				{
					text = obj.ToString();
				}
			}
			Debug.Log( text );
		}
	}
}
