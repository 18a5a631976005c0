// Stand-in for the JSONObject library: a JSON tree (parsing and writing handed to System.Text.Json).
// A number keeps its JSON text, so that n and u read it without loss (u: a 64-bit id, exactly).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    public Type type = Type.NULL;
    public List<JSONObject> list;
    public List<string> keys;
    public string str;
    public bool b;

    private string m_number = "0";

    public JSONObject(Type t)
    {
        type = t;
        if (t == Type.OBJECT || t == Type.ARRAY) list = new List<JSONObject>();
        if (t == Type.OBJECT) keys = new List<string>();
    }

    /// <summary>Parses the text; empty or malformed text gives a NULL object, as the library does.</summary>
    public JSONObject(string json)
    {
        if (string.IsNullOrWhiteSpace(json)) return;
        try
        {
            using (JsonDocument doc = JsonDocument.Parse(json)) Read(doc.RootElement);
        }
        catch (JsonException) { type = Type.NULL; list = null; keys = null; }
    }

    private JSONObject(JsonElement e) { Read(e); }

    private static JSONObject Number(string text) { return new JSONObject(Type.NUMBER) { m_number = text }; }

    private void Read(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                type = Type.OBJECT; list = new List<JSONObject>(); keys = new List<string>();
                foreach (JsonProperty p in e.EnumerateObject()) { keys.Add(p.Name); list.Add(new JSONObject(p.Value)); }
                break;
            case JsonValueKind.Array:
                type = Type.ARRAY; list = new List<JSONObject>();
                foreach (JsonElement item in e.EnumerateArray()) list.Add(new JSONObject(item));
                break;
            case JsonValueKind.String: type = Type.STRING; str = e.GetString(); break;
            case JsonValueKind.Number: type = Type.NUMBER; m_number = e.GetRawText(); break;
            case JsonValueKind.True: case JsonValueKind.False: type = Type.BOOL; b = e.GetBoolean(); break;
        }
    }

    public double n { get { return double.Parse(m_number, CultureInfo.InvariantCulture); } }
    public ulong u { get { ulong v; return ulong.TryParse(m_number, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : (ulong)n; } }

    /// <summary>The item at that place of an array or object; null when there is none.</summary>
    public JSONObject this[int index] { get { return list != null && index >= 0 && index < list.Count ? list[index] : null; } }

    /// <summary>The field of that name; null when there is none.</summary>
    public JSONObject this[string name]
    {
        get
        {
            int index = keys == null ? -1 : keys.IndexOf(name);
            return index < 0 ? null : list[index];
        }
    }

    public bool HasField(string name) { return keys != null && keys.Contains(name); }

    public void AddField(string name, JSONObject value)
    {
        if (type != Type.OBJECT)
        {
            // Any items an array held are dropped here; the library keeps them when it turns an
            // array into an object, keying each by its index as text.
            type = Type.OBJECT; list = new List<JSONObject>(); keys = new List<string>();
        }
        keys.Add(name);
        // A null value is stored here as a JSON null field; the library's AddField skips a null
        // value and adds nothing.
        list.Add(value ?? new JSONObject(Type.NULL));
    }

    public void AddField(string name, string value) { AddField(name, new JSONObject(Type.STRING) { str = value }); }
    public void AddField(string name, bool value) { AddField(name, new JSONObject(Type.BOOL) { b = value }); }
    public void AddField(string name, int value) { AddField(name, Number(value.ToString(CultureInfo.InvariantCulture))); }
    public void AddField(string name, long value) { AddField(name, Number(value.ToString(CultureInfo.InvariantCulture))); }
    public void AddField(string name, ulong value) { AddField(name, Number(value.ToString(CultureInfo.InvariantCulture))); }

    /// <summary>Appends a number to an array (a NULL object becomes an array).</summary>
    public void Add(int value)
    {
        if (type == Type.NULL) { type = Type.ARRAY; list = new List<JSONObject>(); }
        list.Add(Number(value.ToString(CultureInfo.InvariantCulture)));
    }

    public override string ToString()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping })) Write(writer);
            return Encoding.UTF8.GetString(stream.ToArray());
        }
    }

    private void Write(Utf8JsonWriter w)
    {
        switch (type)
        {
            case Type.OBJECT:
                w.WriteStartObject();
                for (int k = 0; k < list.Count; k++) { w.WritePropertyName(keys[k]); list[k].Write(w); }
                w.WriteEndObject();
                break;
            case Type.ARRAY:
                w.WriteStartArray();
                foreach (JSONObject item in list) item.Write(w);
                w.WriteEndArray();
                break;
            case Type.STRING: w.WriteStringValue(str); break;
            case Type.NUMBER: w.WriteRawValue(m_number); break;
            case Type.BOOL: w.WriteBooleanValue(b); break;
            default: w.WriteNullValue(); break;
        }
    }
}
