// Stand-in for JSONObject, the JSON class shipped with the Fuse SDK: an object that collects named fields in order and writes itself as JSON (with Json.NET).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

public class JSONObject
{
	public enum Type
	{
		OBJECT
	}

	private readonly List<KeyValuePair<string, object>> _fields = new List<KeyValuePair<string, object>>();

	/// <summary>
	/// The type argument is ignored, so every instance writes as a JSON object, whereas the
	/// library's JSONObject keeps its type and can also be an array, string, number or other value.
	/// </summary>
	public JSONObject( Type t )
	{
	}

	public void AddField( string name, string val )
	{
		_fields.Add( new KeyValuePair<string, object>( name, val ) );
	}

	public void AddField( string name, bool val )
	{
		_fields.Add( new KeyValuePair<string, object>( name, val ) );
	}

	public void AddField( string name, float val )
	{
		_fields.Add( new KeyValuePair<string, object>( name, val ) );
	}

	public void AddField( string name, JSONObject obj )
	{
		_fields.Add( new KeyValuePair<string, object>( name, obj ) );
	}

	public override string ToString()
	{
		StringWriter text = new StringWriter( CultureInfo.InvariantCulture );
		using( JsonTextWriter writer = new JsonTextWriter( text ) )
		{
			write( writer );
		}
		return text.ToString();
	}

	private void write( JsonWriter writer )
	{
		writer.WriteStartObject();
		foreach( KeyValuePair<string, object> field in _fields )
		{
			writer.WritePropertyName( field.Key );
			JSONObject obj = field.Value as JSONObject;
			if( obj != null )
				obj.write( writer );
			else
				writer.WriteValue( field.Value );
		}
		writer.WriteEndObject();
	}
}
