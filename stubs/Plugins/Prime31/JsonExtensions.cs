// Stand-in for the Prime31 JSON and deserialisation extensions (toJson, dictionaryFromJson, toClass, toDictionary), done with Json.NET.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Prime31
{
	/// <summary>
	/// Decoded JSON is plain .NET: objects are Dictionary&lt;string,object&gt;, arrays List&lt;object&gt;,
	/// numbers long or double. toClass gives the class the dictionary's values (collections replaced,
	/// not appended to); toClass and toDictionary map every public field and property
	/// (Json.NET's defaults), not only the fields Prime31 marks as deserialisable.
	/// </summary>
	public static class JsonExtensions
	{
		public static string toJson( this IDictionary obj )
		{
			return JsonConvert.SerializeObject( obj );
		}

		/// <summary>
		/// Null when the text is not valid JSON or not a JSON object.
		/// </summary>
		public static Dictionary<string, object> dictionaryFromJson( this string json )
		{
			try
			{
				JsonTextReader reader = new JsonTextReader( new StringReader( json ) );
				reader.DateParseHandling = DateParseHandling.None;
				return plain( JToken.ReadFrom( reader ) ) as Dictionary<string, object>;
			}
			catch( JsonException )
			{
				return null;
			}
		}

		public static T toClass<T>( this IDictionary dictionary )
		{
			JsonSerializerSettings settings = new JsonSerializerSettings();
			settings.ObjectCreationHandling = ObjectCreationHandling.Replace;
			return JsonConvert.DeserializeObject<T>( JsonConvert.SerializeObject( dictionary ), settings );
		}

		public static Dictionary<string, object> toDictionary( this object obj )
		{
			return JsonConvert.SerializeObject( obj ).dictionaryFromJson();
		}

		private static object plain( JToken token )
		{
			switch( token.Type )
			{
			case JTokenType.Object:
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				foreach( JProperty property in ( (JObject)token ).Properties() )
				{
					dictionary[ property.Name ] = plain( property.Value );
				}
				return dictionary;
			case JTokenType.Array:
				List<object> list = new List<object>();
				foreach( JToken item in (JArray)token )
				{
					list.Add( plain( item ) );
				}
				return list;
			default:
				JValue value = token as JValue;
				return value == null ? null : value.Value;
			}
		}
	}
}
