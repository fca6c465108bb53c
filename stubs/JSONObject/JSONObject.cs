// Stand-in for JSONObject (the JSON tree library, compiled with USEFLOAT); parsing is done by System.Text.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL, BAKED }

    public Type type = Type.NULL;
    public string str;
    public float n;
    public bool b;
    public List<JSONObject> list = new List<JSONObject>();
    public List<string> keys = new List<string>();

    public JSONObject() { }

    public JSONObject(Type t) { type = t; }

    public JSONObject(bool value) { type = Type.BOOL; b = value; }

    JSONObject(float value) { type = Type.NUMBER; n = value; }

    public JSONObject(Dictionary<string, JSONObject> dict)
    {
        type = Type.OBJECT;
        foreach (var pair in dict)
        {
            keys.Add(pair.Key);
            list.Add(pair.Value);
        }
    }

    public JSONObject(string json) : this(json, -2, false, false) { }

    /// <summary>maxDepth, storeExcessLevels and strict are taken for the call's sake; text that does not parse gives a NULL object.</summary>
    public JSONObject(string json, int maxDepth, bool storeExcessLevels, bool strict)
    {
        try
        {
            var options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip, MaxDepth = 1000 };
            using (var doc = JsonDocument.Parse(json, options))
                Load(doc.RootElement);
        }
        catch (Exception)
        {
            type = Type.NULL;
            list.Clear();
            keys.Clear();
        }
    }

    void Load(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                type = Type.OBJECT;
                foreach (var p in e.EnumerateObject())
                {
                    var child = new JSONObject();
                    child.Load(p.Value);
                    keys.Add(p.Name);
                    list.Add(child);
                }
                break;
            case JsonValueKind.Array:
                type = Type.ARRAY;
                foreach (var item in e.EnumerateArray())
                {
                    var child = new JSONObject();
                    child.Load(item);
                    list.Add(child);
                }
                break;
            case JsonValueKind.String: type = Type.STRING; str = e.GetString(); break;
            case JsonValueKind.Number: type = Type.NUMBER; n = (float)e.GetDouble(); break;
            case JsonValueKind.True: type = Type.BOOL; b = true; break;
            case JsonValueKind.False: type = Type.BOOL; b = false; break;
            default: type = Type.NULL; break;
        }
    }

    static JSONObject StringObject(string value)
    {
        return value == null ? new JSONObject() : new JSONObject { type = Type.STRING, str = value };
    }

    public bool IsNull { get { return type == Type.NULL; } }
    public bool IsString { get { return type == Type.STRING; } }
    public bool IsArray { get { return type == Type.ARRAY; } }
    public float f { get { return n; } }

    public JSONObject this[int index]
    {
        get { return list[index]; }
    }

    public JSONObject this[string name]
    {
        get { return GetField(name); }
    }

    public JSONObject GetField(string name)
    {
        if (type != Type.OBJECT) return null;
        int index = keys.IndexOf(name);
        return index < 0 ? null : list[index];
    }

    public bool HasField(string name)
    {
        return type == Type.OBJECT && keys.Contains(name);
    }

    public void AddField(string name, JSONObject value)
    {
        // Turning an array into an object drops its elements here, unlike JSONObject, which keeps
        // them with their indexes as keys.
        if (type != Type.OBJECT)
        {
            type = Type.OBJECT;
            list.Clear();
            keys.Clear();
        }
        keys.Add(name);
        // A null value is stored as a NULL object, unlike JSONObject, which adds no field for a
        // null value.
        list.Add(value ?? new JSONObject());
    }

    public void AddField(string name, string value) { AddField(name, StringObject(value)); }
    public void AddField(string name, float value) { AddField(name, new JSONObject(value)); }
    public void AddField(string name, bool value) { AddField(name, new JSONObject(value)); }

    public void Add(JSONObject value)
    {
        if (value == null) return;
        if (type != Type.ARRAY)
        {
            type = Type.ARRAY;
            list.Clear();
            keys.Clear();
        }
        list.Add(value);
    }

    public void Add(string value) { Add(StringObject(value)); }
    public void Add(float value) { Add(new JSONObject(value)); }

    public static implicit operator bool(JSONObject o) { return o != null; }

    public override string ToString() { return ToString(false); }

    public string ToString(bool pretty)
    {
        var sb = new StringBuilder();
        Print(sb, pretty, 0);
        return sb.ToString();
    }

    void Print(StringBuilder sb, bool pretty, int depth)
    {
        switch (type)
        {
            case Type.STRING: PrintString(sb, str); break;
            case Type.NUMBER: sb.Append(NumberText(n)); break;
            case Type.BOOL: sb.Append(b ? "true" : "false"); break;
            case Type.OBJECT:
            case Type.ARRAY:
                bool isObject = type == Type.OBJECT;
                sb.Append(isObject ? '{' : '[');
                for (int i = 0; i < list.Count; i++)
                {
                    if (i > 0) sb.Append(',');
                    if (pretty) sb.Append('\n').Append('\t', depth + 1);
                    if (isObject)
                    {
                        PrintString(sb, keys[i]);
                        sb.Append(pretty ? ": " : ":");
                    }
                    if (list[i] == null) sb.Append("null"); else list[i].Print(sb, pretty, depth + 1);
                }
                if (pretty && list.Count > 0) sb.Append('\n').Append('\t', depth);
                sb.Append(isObject ? '}' : ']');
                break;
            default: sb.Append("null"); break;
        }
    }

    static string NumberText(float value)
    {
        if (float.IsNaN(value) || float.IsInfinity(value)) return "null";
        if (value == Math.Floor(value) && Math.Abs(value) < 1e15f) return ((long)value).ToString(CultureInfo.InvariantCulture);
        return value.ToString("R", CultureInfo.InvariantCulture);
    }

    // A string is printed as it is held: callers that store text with quotes escape it first
    // (the game's ParseRestGameServerApi.EscapeStringValue); parsing unescapes.
    static void PrintString(StringBuilder sb, string s)
    {
        sb.Append('"').Append(s).Append('"');
    }
}
