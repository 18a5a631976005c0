// Part of the Unity stand-in (Resources.Load): reads a plain prefab file into a GameObject tree outside the scene.
//
// The plain prefab format (src/Resources/**/*.prefab), one line an object; blank lines and lines starting with '#' are
// skipped; tokens are separated by spaces, and a double-quoted part of a token may hold spaces and the escapes \" \\ \n:
//
//     base Popups/Minion001                  takes that prefab's lines first (here, where it stands); the lines after it
//                                            add objects and components and override its settings
//     . PopupController                      '.' is the root (named after the file); then component type names
//     Panel/Label UILabel UILabel.text="Hello world" UILabel.width=200
//     Panel/Off !                            '!' after the path: the object starts inactive
//     Panel/Btn UIButton Popup.m_items=Panel/A,Panel/B
//
// - The path is '.' or child names from the root joined by '/'; missing objects on the way are made.
// - A component name is a type's simple (or full) name, found by Host.FindTypeByName; an object gets one component of
//   each type named (naming it again on a later line names the same one).
// - `<Component>.<member>=<value>` sets a field or property (public or not) of the object's component of that type (or
//   of a subclass; it is added when the object has none). `GameObject.<member>` and `Transform.<member>` set the
//   object's and its transform's own (e.g. `Transform.localPosition=0,120,0`, `GameObject.layer=5`).
//   Values by the member's type: string (as written, quotes optional), numbers, true/false, enum names, structs with a
//   constructor of N floats (Vector2/3, Color) as N comma-separated numbers; GameObject, Transform or a Component as
//   a path (from the root, '.' = the root) to that object, its transform or its component of that type; arrays and
//   List<T> as comma-separated elements. An empty value is null for references.
// - The Animation stand-in lists its clips in `Animation.m_clips=name:seconds,name:seconds` (the first is its default).
// - Auto-binding, after all lines: a serialized reference field (public or [SerializeField]; of type GameObject,
//   Transform or a non-abstract Component; declared by a script, not by a stand-in of stubs/) that the file left
//   unset and that is null is bound to the object named like the field (`m_label` → "m_label"), searched among the
//   component's object's direct children first, then among all its descendants; that object gets a component of the
//   field's type if it has none. When no such object exists, it is made as a direct child with a component of the
//   field's type (GameObject: just the object). A component made or added this way has its own fields bound the same
//   way, recursively; a type already on the current chain is not made again (the field stays null). Arrays and lists
//   are only ever set by the file.
// The loaded prefab is not in the scene: no life cycle and not found by FindObjectOfType until Instantiate clones it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    internal sealed class PrefabLoader
    {
        readonly GameObject m_root;
        readonly HashSet<(Component, FieldInfo)> m_set = new HashSet<(Component, FieldInfo)>();
        string m_where;   // "file:line" for error messages

        PrefabLoader(string name)
        {
            m_root = new GameObject(name, false);
        }

        /// <summary>Reads the file (with its bases) into a new GameObject tree outside the scene.</summary>
        internal static GameObject Load(string file)
        {
            var loader = new PrefabLoader(Path.GetFileNameWithoutExtension(file));
            var lines = new List<(string where, List<string> tokens)>();
            Read(file, lines, new HashSet<string>());
            var settings = new List<(string, GameObject, string)>();
            foreach ((string where, List<string> tokens) in lines)
            {
                loader.m_where = where;
                GameObject go = loader.At(tokens[0]);
                foreach (string token in tokens.Skip(1))
                {
                    if (token == "!") go.m_activeSelf = false;
                    else if (token.Contains('=')) settings.Add((where, go, token));
                    else Need(go, loader.TypeNamed(token));
                }
            }
            foreach ((string where, GameObject go, string token) in settings)
            {
                loader.m_where = where;
                loader.Set(go, token);
            }
            loader.m_where = file;
            foreach (GameObject go in loader.m_root.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToArray())
                foreach (Component c in go.m_components.ToArray())
                    loader.Bind(c, new List<Type> { c.GetType() });
            return loader.m_root;
        }

        // The file's lines as tokens, with each `base` line replaced by that prefab's lines.
        static void Read(string file, List<(string, List<string>)> lines, HashSet<string> reading)
        {
            if (!reading.Add(file)) throw new FormatException($"{file}: prefab takes itself as its base");
            string[] text = File.ReadAllLines(file);
            for (int i = 0; i < text.Length; i++)
            {
                string line = text[i].Trim();
                if (line.Length == 0 || line.StartsWith('#')) continue;
                List<string> tokens = Tokens(line);
                if (tokens[0] == "base")
                    Read(Path.Combine(Path.GetFullPath(Host.ResourcesRoot), tokens[1] + ".prefab"), lines, reading);
                else
                    lines.Add(($"{file}:{i + 1}", tokens));
            }
            reading.Remove(file);
        }

        static List<string> Tokens(string line)
        {
            var tokens = new List<string>();
            var token = new StringBuilder();
            bool quoted = false, any = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (quoted && c == '\\' && i + 1 < line.Length)
                {
                    c = line[++i];
                    token.Append(c == 'n' ? '\n' : c);
                }
                else if (c == '"') { quoted = !quoted; any = true; }
                else if (!quoted && char.IsWhiteSpace(c))
                {
                    if (any) tokens.Add(token.ToString());
                    token.Clear();
                    any = false;
                }
                else { token.Append(c); any = true; }
            }
            if (any) tokens.Add(token.ToString());
            return tokens;
        }

        FormatException Error(string message) => new FormatException($"{m_where}: {message}");

        Type TypeNamed(string name) => Host.FindTypeByName(name) ?? throw Error($"no component type '{name}'");

        // The object at a path from the root, made (with its parents) when missing.
        GameObject At(string path)
        {
            Transform t = m_root.transform;
            if (path == ".") return m_root;
            foreach (string part in path.Split('/'))
                t = t.Find(part) ?? new GameObject(part, false) { transform = { parent = t } }.transform;
            return t.gameObject;
        }

        static Component Need(GameObject go, Type type) =>
            go.m_components.FirstOrDefault(c => c.GetType() == type) ?? go.Create(type);

        // `<Component>.<member>=<value>` on the object.
        void Set(GameObject go, string token)
        {
            int eq = token.IndexOf('='), dot = token.LastIndexOf('.', eq);
            if (dot < 0) throw Error($"'{token}' is not <Component>.<member>=<value>");
            string typeName = token.Substring(0, dot), member = token.Substring(dot + 1, eq - dot - 1), value = token.Substring(eq + 1);
            object target = typeName == "GameObject" ? go
                : go.m_components.FirstOrDefault(c => Names(c.GetType()).Contains(typeName)) ?? Need(go, TypeNamed(typeName));
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                if (t.GetField(member, flags) is FieldInfo f)
                {
                    f.SetValue(target, Convert(value, f.FieldType));
                    if (target is Component c) m_set.Add((c, f));
                    return;
                }
                if (t.GetProperty(member, flags) is PropertyInfo p && p.CanWrite)
                {
                    p.SetValue(target, Convert(value, p.PropertyType));
                    return;
                }
            }
            throw Error($"{typeName} has no field or property '{member}'");
        }

        static IEnumerable<string> Names(Type type)
        {
            for (; type != null; type = type.BaseType) yield return type.Name;
        }

        object Convert(string value, Type type)
        {
            if (type == typeof(string)) return value;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                if (value.Length == 0) return null;
                GameObject go = value == "." ? m_root : m_root.transform.Find(value)?.gameObject ?? throw Error($"no object '{value}'");
                return type == typeof(GameObject) ? go : go.GetComponent(type) ?? throw Error($"'{value}' has no {type.Name}");
            }
            Type element = type.IsArray ? type.GetElementType()
                : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            if (element != null)
            {
                string[] parts = value.Length == 0 ? new string[0] : value.Split(',');
                Array array = Array.CreateInstance(element, parts.Length);
                for (int i = 0; i < parts.Length; i++) array.SetValue(Convert(parts[i].Trim(), element), i);
                return type.IsArray ? array : Activator.CreateInstance(type, array);
            }
            if (type.IsEnum) return Enum.Parse(type, value);
            if (type == typeof(bool)) return bool.Parse(value);
            if (type.IsPrimitive || type == typeof(decimal)) return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            if (type.IsValueType)
            {
                object[] floats = value.Split(',').Select(v => (object)float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                return Activator.CreateInstance(type, floats);
            }
            throw Error($"cannot set a value of type {type.Name}");
        }

        // Fills the component's unset serialized reference fields from the objects named like them (see the file's top).
        void Bind(Component component, List<Type> chain)
        {
            foreach (FieldInfo f in Cloner.SerializedFields(component.GetType()))
            {
                Type type = f.FieldType;
                if (f.DeclaringType.Assembly == typeof(Host).Assembly || type.IsAbstract || m_set.Contains((component, f))
                    || !(type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) || f.GetValue(component) != null)
                    continue;
                Transform here = component.transform;
                Transform found = here.m_children.FirstOrDefault(c => c.name == f.Name)
                    ?? here.gameObject.GetComponentsInChildren<Transform>(true).Skip(1).FirstOrDefault(c => c.name == f.Name);
                if (found == null && type != typeof(GameObject) && chain.Contains(type)) continue;
                found ??= new GameObject(f.Name, false) { transform = { parent = here } }.transform;
                if (type == typeof(GameObject)) { f.SetValue(component, found.gameObject); continue; }
                Component value = found.gameObject.GetComponent(type);
                if (value == null)
                {
                    value = found.gameObject.Create(type);
                    Bind(value, new List<Type>(chain) { type });
                }
                f.SetValue(component, value);
            }
        }
    }
}
