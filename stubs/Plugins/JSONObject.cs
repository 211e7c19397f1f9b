// Stand-in for the JSONObject script library: a JSON tree read and written through System.Text.Json, only the members the game calls.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	// Values of an ARRAY, or of an OBJECT (then keys holds the names, same order); null for other types.
	public List<JSONObject> list;
	// The text of a STRING (null for other types).
	public string str;
	// The value of a NUMBER (0 for other types).
	public float n { get { return (float)number; } }
	// The value of a BOOL (false for other types).
	public bool b;

	Type type;
	List<string> keys;
	double number;

	public JSONObject(Type t)
	{
		type = t;
		if(t == Type.OBJECT || t == Type.ARRAY)
			list = new List<JSONObject>();
		if(t == Type.OBJECT)
			keys = new List<string>();
	}

	// Text that is not JSON gives a NULL object (logged).
	public JSONObject(string text) : this(text, false)
	{
	}

	// The second argument is accepted as the game passes it; it changes nothing here.
	public JSONObject(string text, bool flag) : this(Type.NULL)
	{
		JsonDocument doc;
		try
		{
			doc = JsonDocument.Parse(text ?? "");
		}
		catch(JsonException e)
		{
			Debug.Log("JSONObject: not JSON (" + e.Message + "): " + text);
			return;
		}
		using(doc)
		{
			Read(doc.RootElement);
		}
	}

	JSONObject(JsonElement e) : this(Type.NULL)
	{
		Read(e);
	}

	void Read(JsonElement e)
	{
		switch(e.ValueKind)
		{
			case JsonValueKind.Object:
				type = Type.OBJECT;
				list = new List<JSONObject>();
				keys = new List<string>();
				foreach(JsonProperty p in e.EnumerateObject())
				{
					keys.Add(p.Name);
					list.Add(new JSONObject(p.Value));
				}
				break;
			case JsonValueKind.Array:
				type = Type.ARRAY;
				list = new List<JSONObject>();
				foreach(JsonElement item in e.EnumerateArray())
					list.Add(new JSONObject(item));
				break;
			case JsonValueKind.String:
				type = Type.STRING;
				str = e.GetString();
				break;
			case JsonValueKind.Number:
				type = Type.NUMBER;
				number = e.GetDouble();
				break;
			case JsonValueKind.True:
			case JsonValueKind.False:
				type = Type.BOOL;
				b = e.GetBoolean();
				break;
		}
	}

	// The value of the first field of that name, or null when this is not an OBJECT or has no such field.
	public JSONObject GetField(string name)
	{
		int i = keys == null ? -1 : keys.IndexOf(name);
		return i < 0 ? null : list[i];
	}

	// On an OBJECT.
	public void AddField(string name, int value)
	{
		JSONObject v = new JSONObject(Type.NUMBER);
		v.number = value;
		keys.Add(name);
		list.Add(v);
	}

	public string print(bool pretty)
	{
		using(MemoryStream ms = new MemoryStream())
		{
			using(Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = pretty, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				Write(w);
			return Encoding.UTF8.GetString(ms.ToArray());
		}
	}

	void Write(Utf8JsonWriter w)
	{
		switch(type)
		{
			case Type.OBJECT:
				w.WriteStartObject();
				for(int i = 0; i < list.Count; i++)
				{
					w.WritePropertyName(keys[i]);
					list[i].Write(w);
				}
				w.WriteEndObject();
				break;
			case Type.ARRAY:
				w.WriteStartArray();
				foreach(JSONObject item in list)
					item.Write(w);
				w.WriteEndArray();
				break;
			case Type.STRING:
				w.WriteStringValue(str);
				break;
			case Type.NUMBER:
				w.WriteNumberValue(number);
				break;
			case Type.BOOL:
				w.WriteBooleanValue(b);
				break;
			default:
				w.WriteNullValue();
				break;
		}
	}

	public override string ToString()
	{
		return print(false);
	}
}
