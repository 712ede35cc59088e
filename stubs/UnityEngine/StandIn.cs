// The stand-in engine's own runtime, which Unity keeps inside its player: the frame loop with the
// life cycle in Unity's order, coroutines, Invoke, scene loading from the Player's scene table,
// placeholder prefabs with their inspector fields filled, Instantiate and Destroy. Not a Unity API:
// the Player (stubs/Player) drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Globalization;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class StandIn
    {
        // ---- what the Player sets ----
        /// <summary>The root objects of a scene by its name: a script's name gives an object carrying
        /// that script, any other name a plain object. Null: the scene is not in the build.</summary>
        public static Func<string, string[]> sceneTable = name => null;
        /// <summary>Which types a scene or prefab fills into its null public fields, beside the engine's own.</summary>
        public static Func<Type, bool> isPrefabContent = t => false;
        /// <summary>The scripts a prefab's root carries, by the prefab's name, where they are not just
        /// the script of that name. Null: the script of that name, if one exists.</summary>
        public static Func<string, string[]> prefabTable = name => null;
        /// <summary>The StateMachineBehaviours that an Animator's controller puts on a state, by the
        /// state's name. Null: none.</summary>
        public static Func<Animator, string, StateMachineBehaviour[]> stateBehaviours = (animator, state) => null;
        /// <summary>The finger on the screen outside the widgets, which Input gives as the mouse: where
        /// it is (screen pixels) and whether it goes down in this frame.</summary>
        public static Vector3 mousePosition;
        public static bool mouseDown;
        /// <summary>The device key that goes down in this frame (Input.GetKeyDown), None for none.</summary>
        public static KeyCode keyDown;
        /// <summary>Whether a state's clip loops, as the Player's controller table gives it.</summary>
        public static Func<Animator, string, bool> stateLooping = (animator, state) => false;

        public static void Configure(string dataPath, string persistentDataPath, float frameStep)
        {
            Application.dataPath = dataPath;
            Application.persistentDataPath = persistentDataPath;
            Time.s_Step = frameStep;
            PlayerPrefs.Reload();
            // the player settings that Unity builds in: ProjectSettings/ beside Assets/
            var tags = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(dataPath)), "ProjectSettings", "TagManager.asset");
            if (File.Exists(tags))
                LayerMask.s_Names = File.ReadAllLines(tags).SkipWhile(l => l.Trim() != "layers:").Skip(1)
                    .TakeWhile(l => l.TrimStart().StartsWith("-")).Select(l => l.Trim().Substring(1).Trim()).ToArray();
            var settings = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(dataPath)), "ProjectSettings", "ProjectSettings.asset");
            if (!File.Exists(settings)) return;
            foreach (var line in File.ReadAllLines(settings))
            {
                var kv = line.Trim().Split(':', 2);
                if (kv.Length < 2) continue;
                if (kv[0] == "bundleVersion") Application.version = kv[1].Trim();
            }
        }

        public static bool quitRequested => Application.s_Quit;

        // ---- scenes ----
        internal static readonly List<SceneData> s_Scenes = new List<SceneData>();
        static readonly SceneData s_DontDestroy = new SceneData { name = "DontDestroyOnLoad" };
        internal static SceneData activeScene = NewScene("Untitled");
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> s_Loads = new List<(string, LoadSceneMode, AsyncOperation)>();

        static SceneData NewScene(string path)
        {
            var s = new SceneData { path = path, name = SceneName(path) };
            s_Scenes.Add(s);
            return s;
        }

        /// <summary>A scene's name: the last part of its path, without ".unity".</summary>
        static string SceneName(string path)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            return name.EndsWith(".unity", StringComparison.OrdinalIgnoreCase) ? name.Substring(0, name.Length - 6) : name;
        }

        internal static IEnumerable<GameObject> LiveRoots()
            => s_Scenes.Where(s => s.isLoaded).Append(s_DontDestroy).SelectMany(s => s.roots.ToArray()).Where(r => r);

        internal static void AddRoot(GameObject go, SceneData scene)
        {
            go.m_Scene = scene;
            scene.roots.Add(go);
        }

        internal static void MoveToDontDestroyOnLoad(GameObject root)
        {
            if (root.m_Scene == null || root.m_Scene == s_DontDestroy) return;
            root.m_Scene.roots.Remove(root);
            AddRoot(root, s_DontDestroy);
        }

        internal static void QueueLoad(string name, LoadSceneMode mode, AsyncOperation op)
        {
            op.m_Progress = 0.9f;
            s_Loads.Add((name, mode, op));
        }

        static void ProcessLoads()
        {
            foreach (var load in s_Loads.ToArray())
            {
                if (!load.op.allowSceneActivation) continue;
                s_Loads.Remove(load);
                LoadNow(load.name, load.mode);
                load.op.Complete();
            }
        }

        static void LoadNow(string path, LoadSceneMode mode)
        {
            string name = SceneName(path);
            var roots = sceneTable(name);
            if (roots == null)
            {
                Debug.LogError($"Scene '{path}' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (mode == LoadSceneMode.Single)
                foreach (var s in s_Scenes.Where(s => s.isLoaded).ToArray()) UnloadScene(s);
            var scene = NewScene(path);
            if (mode == LoadSceneMode.Single) activeScene = scene;
            // an entry "Root:Script" puts a script on a root, "Root/child:Script" on an object below it,
            // "Root field=value..." sets fields of the root's script
            var built = roots.GroupBy(r => r.Split('/', ':', ' ')[0])
                .Select(g => Build(g.Key, g.Select(r => r.IndexOfAny(new[] { '/', ':', ' ' }) is int at && (at < 0 || r[at] == ' ') ? r
                    : r.Substring(at + 1)).ToArray())).ToList();
            foreach (var go in built) AddRoot(go, scene);
            foreach (var go in built) Refresh(go);
            Time.s_LevelLoadTime = Time.time;
            SceneManager.RaiseLoaded(scene, mode);
        }

        internal static void UnloadScene(SceneData s)
        {
            foreach (var root in s.roots.ToArray()) DestroyNow(root);
            s.isLoaded = false;
            s_Scenes.Remove(s);
            if (activeScene == s) activeScene = s_Scenes.LastOrDefault(x => x.isLoaded) ?? NewScene("Untitled");
            SceneManager.RaiseUnloaded(s);
        }

        // ---- placeholders and the filling of inspector fields ----
        static readonly Dictionary<string, Type> s_ScriptTypes = new Dictionary<string, Type>();

        /// <summary>The script (or engine component) of that name, if one exists.</summary>
        public static Type FindScriptType(string name)
        {
            if (s_ScriptTypes.TryGetValue(name, out var t)) return t;
            t = AppDomain.CurrentDomain.GetAssemblies()
                .OrderBy(a => a == typeof(StandIn).Assembly ? 1 : 0)
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
                .FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x) && !x.IsAbstract && !x.IsGenericTypeDefinition);
            return s_ScriptTypes[name] = t;
        }

        /// <summary>An object not yet in any scene, carrying the scripts named (the script of its name
        /// by default); an entry "child/path:Script" puts a script on an object below it, and
        /// "[child/]field[N]" gives an array field of the scripts there N elements, and "Script field=value
        /// position=x,y,z layer=Name" sets a field or property of the script, and the place and layer of its
        /// object (an object field's value is the path of an object below the root, "/" the root itself, an array's
        /// or list's paths separated by commas; "onClick=Script.Method(path.member)" adds an NGUI event call;
        /// "child:active=false" leaves that object inactive, as a holder of parked templates is). Then the null
        /// public fields of every script are filled.</summary>
        static GameObject Build(string name, string[] scripts = null)
        {
            var go = new GameObject(name, false);
            var sizes = new List<(Transform at, string field, int size)>();
            foreach (var entry in scripts ?? new[] { name })
            {
                var target = go.m_Transform;
                string item = entry;
                int cut = entry.Contains('[') ? entry.LastIndexOf('/') : entry.IndexOf(':');
                if (cut >= 0)
                {
                    foreach (var part in entry.Substring(0, cut).Split('/')) target = Child(target, part);
                    item = entry.Substring(cut + 1);
                }
                if (item.EndsWith("]")) { sizes.Add((target, item.Substring(0, item.IndexOf('[')), int.Parse(item.Substring(item.IndexOf('[') + 1).TrimEnd(']')))); continue; }
                // "Script field=value position=x,y,z": the values that the scene or prefab gives the script and its object
                var words = item.Split(' ');
                var type = words[0].Contains('=') ? null : FindScriptType(words[0]);
                var script = type != null && type != typeof(Transform) ? target.m_GameObject.AddComponent(type) : null;
                foreach (var set in words.Where(w => w.Contains('=')).Select(w => w.Split('=')))
                {
                    if (set[0] == "position") { target.localPosition = (Vector3)Value(set[1], typeof(Vector3)); continue; }
                    if (set[0] == "layer") { target.m_GameObject.layer = LayerMask.NameToLayer(set[1]); continue; }
                    if (set[0] == "active") { target.m_GameObject.m_ActiveSelf = bool.Parse(set[1]); continue; }
                    // on an Animator, name=value is a parameter of its controller, with its default value
                    if (script is Animator animator) { if (bool.TryParse(set[1], out bool on)) animator.SetBool(set[0], on); else animator.SetFloat(set[0], float.Parse(set[1], CultureInfo.InvariantCulture)); continue; }
                    // on a PlayableDirector, duration=seconds is the length of its timeline
                    if (script is Playables.PlayableDirector director && set[0] == "duration") { director.m_Length = double.Parse(set[1], CultureInfo.InvariantCulture); continue; }
                    var f = script.GetType().GetField(set[0], BindingFlags.Public | BindingFlags.Instance);
                    if (f != null && typeof(Object).IsAssignableFrom(f.FieldType))
                    {
                        // "field=child/path": the object of that path below the root, as the inspector links it
                        f.SetValue(script, Linked(go, set[1], f.FieldType));
                        continue;
                    }
                    var element = f == null ? null : f.FieldType.IsArray ? f.FieldType.GetElementType()
                        : f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) ? f.FieldType.GetGenericArguments()[0] : null;
                    if (element != null && typeof(Object).IsAssignableFrom(element))
                    {
                        // "field=path,path,...": an array (or list) of the objects of those paths below the root
                        var paths = set[1].Split(',');
                        var array = Array.CreateInstance(element, paths.Length);
                        for (int i = 0; i < paths.Length; i++) array.SetValue(Linked(go, paths[i], element), i);
                        f.SetValue(script, f.FieldType.IsArray ? array : Activator.CreateInstance(f.FieldType, array));
                        continue;
                    }
                    if (element != null && element.Name == "EventDelegate")
                    {
                        // "onClick=Script.Method(path.member)": NGUI's inspector-wired call of the prefab's script of that
                        // type, its argument read from that member of the object of that path below the root
                        var call = set[1].Split('(', ')', '.');
                        var del = Activator.CreateInstance(element, go.Descendants(true).SelectMany(g => g.m_Components).First(c => c.GetType().Name == call[0]), call[1]);
                        if (call.Length > 3)
                        {
                            var arg = Linked(go, call[2], typeof(GameObject)) as GameObject;
                            var parameter = ((Array)element.GetProperty("parameters").GetValue(del)).GetValue(0);
                            parameter.GetType().GetField("obj").SetValue(parameter, arg.m_Components.First(c => c.GetType().GetProperty(call[3]) != null || c.GetType().GetField(call[3]) != null));
                            parameter.GetType().GetField("field").SetValue(parameter, call[3]);
                        }
                        ((IList)f.GetValue(script)).Add(del);
                        continue;
                    }
                    if (f != null) f.SetValue(script, Value(set[1], f.FieldType));
                    else { var p = script.GetType().GetProperty(set[0], BindingFlags.Public | BindingFlags.Instance); p.SetValue(script, Value(set[1], p.PropertyType)); }
                }
            }
            foreach (var (at, field, size) in sizes)
                foreach (var c in at.m_GameObject.m_Components)
                {
                    var f = c.GetType().GetField(field, BindingFlags.Public | BindingFlags.Instance);
                    if (f != null && f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), size));
                    else if (f != null && f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        var list = (IList)Activator.CreateInstance(f.FieldType);
                        for (int i = 0; i < size; i++) list.Add(null);
                        f.SetValue(c, list);
                    }
                }
            foreach (var c in go.Descendants(true).SelectMany(g => g.m_Components).ToArray()) FillFields(c, c, 0);
            return go;
        }

        /// <summary>A value as a scene or prefab table writes it: "x,y,z" for a Vector3, a member's name for an enum.</summary>
        static object Value(string text, Type type)
        {
            if (type.IsEnum) return Enum.Parse(type, text);
            if (type != typeof(Vector3)) return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            var v = text.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
            return new Vector3(v[0], v[1], v[2]);
        }

        /// <summary>The object of a path below a prefab's root ("/" the root itself), or its component of that type.</summary>
        static object Linked(GameObject root, string path, Type type)
        {
            var at = root.m_Transform;
            foreach (var part in path.Split('/', StringSplitOptions.RemoveEmptyEntries)) at = Child(at, part);
            return type == typeof(GameObject) ? at.m_GameObject : type == typeof(Transform) ? (object)at : at.m_GameObject.GetComponent(type);
        }

        internal static GameObject Placeholder(string name) => Build(name, prefabTable(name));

        /// <summary>The placeholder asset of a name and type: a prefab carrying the script of that
        /// name (or the asked component on it), a TextAsset holding the given file when it exists,
        /// or a blank asset.</summary>
        internal static Object Asset(string name, Type type, string file)
        {
            if (type == typeof(Object) || type == typeof(GameObject)) return Placeholder(name);
            if (typeof(Component).IsAssignableFrom(type))
            {
                var go = Placeholder(name);
                return go.GetComponent(type) ?? go.AddComponent(type);
            }
            if (type == typeof(TextAsset))
                return new TextAsset(file != null && File.Exists(file) ? File.ReadAllBytes(file) : new byte[0]) { name = name };
            return BlankAsset(type, name);
        }

        internal static Object BlankAsset(Type type, string name)
        {
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type)) return null;
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        static bool IsFilled(Type t) => t.Assembly == typeof(StandIn).Assembly || isPrefabContent(t);

        /// <summary>Fills the null public fields of a component (or of a [Serializable] object on it) the
        /// way a scene or prefab would: a child named after the field with that component, an empty
        /// array, a new [Serializable] object, an empty string, a blank asset.</summary>
        static void FillFields(Component owner, object target, int depth, Transform under = null)
        {
            if (depth > 3) return;
            under = under ?? owner.transform;
            foreach (var f in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || f.IsDefined(typeof(HideInInspector))) continue;
                if (f.DeclaringType.Assembly == typeof(StandIn).Assembly && target is Component) continue;
                Type ft = f.FieldType;
                if (f.GetValue(target) is IList sized && (sized is Array || ft.IsGenericType) && target is Component)
                {
                    // an array (or list) the code or the table sizes: the scene or prefab holds its
                    // elements; an element of a [Serializable] class has its widgets below a child of its name
                    var et = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
                    for (int i = 0; i < sized.Count; i++)
                    {
                        if (sized[i] != null) continue;
                        if (et == typeof(GameObject) || typeof(Component).IsAssignableFrom(et)) sized[i] = Element(owner, et, f.Name + i, depth, under);
                        else if (typeof(Object).IsAssignableFrom(et)) { if (IsFilled(et)) sized[i] = BlankAsset(et, f.Name + i); }
                        else if (IsSerializableClass(et) && et.GetConstructor(Type.EmptyTypes) != null)
                        {
                            var element = Activator.CreateInstance(et);
                            FillFields(owner, element, depth + 1, Child(under, f.Name + i));
                            sized[i] = element;
                        }
                    }
                    continue;
                }
                if (f.GetValue(target) != null) continue;
                object value = null;
                if (ft == typeof(string)) value = "";
                else if (ft.IsArray) value = Array.CreateInstance(ft.GetElementType(), 0);
                else if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft)) value = Element(owner, ft, f.Name, depth, under);
                else if (typeof(Object).IsAssignableFrom(ft)) { if (IsFilled(ft)) value = BlankAsset(ft, f.Name); }
                else if (IsSerializableClass(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                {
                    value = Activator.CreateInstance(ft);
                    if (!(value is IList)) FillFields(owner, value, depth + 1, under);
                }
                if (value != null) f.SetValue(target, value);
            }
        }

        /// <summary>What a field of an object or component type holds: the child of that name (made
        /// when there is none), or the component of that type on it: the one a table put there, else
        /// a new one for the engine's and NGUI's components.</summary>
        static object Element(Component owner, Type type, string name, int depth, Transform under = null)
        {
            under = under ?? owner.transform;
            if (type == typeof(GameObject)) return Child(under, name).gameObject;
            if (type == typeof(Transform)) return Child(under, name);
            var existing = under.Find(name)?.m_GameObject.GetComponent(type);
            if (existing != null) return existing;
            if (type.IsAbstract || !IsFilled(type) || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour)) return null;
            var c = Child(under, name).gameObject.AddComponent(type);
            FillFields(c, c, depth + 1);
            return c;
        }

        /// <summary>The child of that name, made when there is none.</summary>
        static Transform Child(Transform parent, string name)
        {
            var found = parent.Find(name);
            if (found != null) return found;
            var go = new GameObject(name, false);
            go.m_Transform.m_Parent = parent;
            parent.m_Children.Add(go.m_Transform);
            return go.m_Transform;
        }

        static bool IsSerializableClass(Type t)
            => t.IsClass && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
               && (t.IsGenericType ? t.GetGenericTypeDefinition() == typeof(List<>) : !t.Assembly.GetName().Name.StartsWith("System"));

        // ---- Instantiate ----
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (src == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, map, true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var clone = CloneTree(src, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, (Component)pair.Value, map, c.GetType().Assembly == typeof(StandIn).Assembly);
                    if (c is Animator a) ((Animator)pair.Value).CopyParameters(a);
                }
            clone.name = src.name + "(Clone)";
            if (parent != null)
            {
                if (worldSpace) clone.transform.SetParent(parent, true);
                else
                {
                    Vector3 lp = clone.transform.localPosition, ls = clone.transform.localScale; Quaternion lr = clone.transform.localRotation;
                    Reparent(clone.transform, parent);
                    clone.transform.localPosition = lp; clone.transform.localRotation = lr; clone.transform.localScale = ls;
                }
            }
            else AddRoot(clone, activeScene);
            if (position.HasValue) clone.transform.position = position.Value;
            if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            Refresh(clone);
            return original is Component oc ? (Object)map[oc] : clone;
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, false) { layer = src.layer, tag = src.tag };
            go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go;
            map[src.m_Transform] = go.m_Transform;
            go.m_Transform.localPosition = src.m_Transform.localPosition;
            go.m_Transform.localRotation = src.m_Transform.localRotation;
            go.m_Transform.localScale = src.m_Transform.localScale;
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.m_GameObject = go;
                if (c is Behaviour b) ((Behaviour)cc).m_Enabled = b.m_Enabled;
                go.m_Components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in src.m_Transform.m_Children)
            {
                if (child.m_Destroyed) continue;
                var cg = CloneTree(child.m_GameObject, map);
                cg.m_Transform.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(cg.m_Transform);
            }
            return go;
        }

        /// <summary>Copies what Unity serializes: all state of an engine component, the public and
        /// [SerializeField] fields of a script; references inside the cloned tree point at the clones.</summary>
        static void CopyFields(object src, object dst, Dictionary<object, object> map, bool allFields)
        {
            for (var t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    bool serialized = allFields || (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute));
                    if (!serialized || f.IsInitOnly || (!allFields && !IsSerializedValueType(f.FieldType))) continue;
                    f.SetValue(dst, CloneValue(f.GetValue(src), map, allFields));
                }
            }
        }

        static bool IsSerializedValueType(Type t)
            => t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)
               || t.IsArray && IsSerializedValueType(t.GetElementType())
               || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializedValueType(t.GetGenericArguments()[0])
               || IsSerializableClass(t);

        static object CloneValue(object v, Dictionary<object, object> map, bool raw)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Array a)
            {
                var na = (Array)a.Clone();
                map[v] = na;
                for (int i = 0; i < na.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map, raw), i);
                return na;
            }
            var type = v.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(type);
                map[v] = nl;
                foreach (var e in (IList)v) nl.Add(CloneValue(e, map, raw));
                return nl;
            }
            if (IsSerializableClass(type) && type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null) != null)
            {
                var n = Activator.CreateInstance(type, true);
                map[v] = n;
                CopyFields(v, n, map, raw);
                return n;
            }
            return v;
        }

        // ---- the hierarchy ----
        internal static void Reparent(Transform t, Transform newParent)
        {
            var go = t.m_GameObject;
            SceneData scene = t.root.m_GameObject.m_Scene;
            if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
            else if (go.m_Scene != null) { go.m_Scene.roots.Remove(go); go.m_Scene = null; }
            t.m_Parent = newParent;
            if (newParent != null) newParent.m_Children.Add(t);
            else if (scene != null) AddRoot(go, scene);
            Refresh(go);
        }

        static bool IsLive(GameObject go) => go.m_Transform.root.m_GameObject.m_Scene != null;

        // ---- life cycle ----
        static readonly List<Component> s_Awoken = new List<Component>();

        /// <summary>Brings the components at and below an object (or one component) in line with
        /// their active state: Awake on first activation, then OnEnable/OnDisable on each change.</summary>
        internal static void Refresh(GameObject go, Component only = null)
        {
            if (go.m_Destroyed || !IsLive(go)) return;
            var objects = only != null ? new List<GameObject> { go } : go.Descendants(true).ToList();
            foreach (var g in objects)
            {
                foreach (var c in only != null ? new List<Component> { only } : g.m_Components.ToList())
                {
                    if (c.m_Destroyed || c is Transform) continue;
                    bool active = g.activeInHierarchy;
                    if (active && !c.m_Awoken)
                    {
                        c.m_Awoken = true;
                        s_Awoken.Add(c);
                        Call(c, "Awake");
                        if (c.m_Destroyed) continue;
                        active = g.activeInHierarchy;
                    }
                    bool live = active && c.m_Awoken && !(c is Behaviour b && !b.m_Enabled);
                    if (live == c.m_Live) continue;
                    c.m_Live = live;
                    Call(c, live ? "OnEnable" : "OnDisable");
                    if (!active && c is MonoBehaviour mb) StopCoroutines(mb, x => true);
                }
            }
        }

        internal static IEnumerable<Object> FindLive(Type type)
        {
            foreach (var root in LiveRoots().ToList())
                foreach (var g in root.Descendants(false))
                {
                    if (type == typeof(GameObject)) { yield return g; continue; }
                    foreach (var c in g.m_Components.ToArray())
                        if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
                }
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>An instance method by name, private ones and base classes' included; argCount -1
        /// takes one with no parameter before one with one.</summary>
        public static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (s_Methods.TryGetValue(key, out var found)) return found;
            MethodInfo best = null;
            for (var t = type; t != null && best == null && t != typeof(object); t = t.BaseType)
            {
                var ms = t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition).ToList();
                best = argCount == 1 ? ms.FirstOrDefault(m => m.GetParameters().Length == 1) ?? ms.FirstOrDefault()
                                     : ms.FirstOrDefault(m => m.GetParameters().Length == 0) ?? ms.FirstOrDefault();
            }
            return s_Methods[key] = best;
        }

        static void Call(Component c, string message)
        {
            var m = FindMethod(c.GetType(), message, 0);
            if (m == null || m.GetParameters().Length != 0) return;
            try
            {
                if (m.Invoke(c, null) is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine, message);
            }
            catch (TargetInvocationException e) { Report(e.InnerException, c, message); }
        }

        internal static bool Send(IEnumerable<GameObject> objects, string methodName, object value)
        {
            bool received = false;
            foreach (var g in objects.ToList())
            {
                if (!g || !g.activeInHierarchy) continue;
                foreach (var c in g.m_Components.OfType<MonoBehaviour>().ToList())
                {
                    if (c.m_Destroyed) continue;
                    var m = FindMethod(c.GetType(), methodName, value == null ? -1 : 1);
                    if (m == null) continue;
                    received = true;
                    try { m.Invoke(c, m.GetParameters().Length == 1 ? new[] { value } : null); }
                    catch (TargetInvocationException e) { Report(e.InnerException, c, methodName); }
                }
            }
            return received;
        }

        /// <summary>An exception in a callback is logged and the rest go on; it is written to stderr
        /// even when the scripts turn Unity's logger off.</summary>
        internal static void Report(Exception e, Object context, string where)
        {
            Console.Error.WriteLine($"Exception in {context?.GetType().Name}.{where}: {e}");
        }

        // ---- coroutines ----
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            bool more;
            try { more = co.m_Routine.MoveNext(); }
            catch (Exception e) { Report(e, co.m_Owner, co.m_MethodName ?? "coroutine"); more = false; }
            if (co.m_Done) return;
            if (!more) { Finish(co); return; }
            object cur = co.m_Routine.Current;
            if (cur is IEnumerator nested && !(cur is CustomYieldInstruction))
                cur = StartCoroutine(co.m_Owner, nested, null) ?? (object)null;
            co.m_Wait = cur;
            co.m_WaitFrame = Time.frameCount;
            if (cur is WaitForSeconds w) co.m_ResumeTime = Time.time + w.m_Seconds;
        }

        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            s_Coroutines.Remove(co);
            // the routine that waits on this one goes on in the same frame
            foreach (var waiter in s_Coroutines.Where(w => w.m_Wait == co).ToList())
                if (!waiter.m_Done && !waiter.m_Owner.m_Destroyed) Step(waiter);
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            if (co.m_Wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || co.m_WaitFrame >= Time.frameCount) return false;
            switch (co.m_Wait)
            {
                case WaitForSeconds _: return Time.time >= co.m_ResumeTime;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case Coroutine nested: return nested.m_Done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                if (co.m_Owner.m_Destroyed) { Finish(co); continue; }
                if (Ready(co, endOfFrame)) Step(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var co in s_Coroutines.Where(c => c.m_Owner == (object)owner && which(c)).ToList()) Finish(co);
        }

        // ---- Invoke ----
        sealed class Invocation { public MonoBehaviour owner; public string name; public float time, rate; }
        static readonly List<Invocation> s_Invokes = new List<Invocation>();

        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate)
            => s_Invokes.Add(new Invocation { owner = owner, name = name, time = Time.time + time, rate = rate });
        internal static void CancelInvokes(MonoBehaviour owner, string name)
            => s_Invokes.RemoveAll(i => i.owner == (object)owner && (name == null || i.name == name));

        static void RunInvokes()
        {
            foreach (var inv in s_Invokes.ToArray())
            {
                if (inv.owner.m_Destroyed) { s_Invokes.Remove(inv); continue; }
                if (Time.time < inv.time || !s_Invokes.Contains(inv)) continue;
                if (inv.rate > 0f) inv.time += inv.rate; else s_Invokes.Remove(inv);
                Call(inv.owner, inv.name);
            }
        }

        // ---- Destroy ----
        static readonly List<(Object obj, float time)> s_Destroys = new List<(Object, float)>();

        internal static void ScheduleDestroy(Object obj, float t) => s_Destroys.Add((obj, Time.time + t));

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                var all = go.Descendants(true).ToList();
                foreach (var g in all)
                    foreach (var c in g.m_Components.ToList())
                        if (c.m_Live) { c.m_Live = false; Call(c, "OnDisable"); }
                foreach (var g in all)
                    foreach (var c in g.m_Components.ToList()) Kill(c);
                foreach (var g in all) g.m_Destroyed = true;
                var t = go.m_Transform;
                if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
                else go.m_Scene?.roots.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is Transform) return;
                if (c.m_Live) { c.m_Live = false; Call(c, "OnDisable"); }
                Kill(c);
                c.m_GameObject?.m_Components.Remove(c);
            }
            else obj.m_Destroyed = true;
        }

        static void Kill(Component c)
        {
            if (c.m_Destroyed) return;
            if (c.m_Awoken) Call(c, "OnDestroy");
            c.m_Destroyed = true;
            s_Awoken.Remove(c);
            if (c is MonoBehaviour mb) { StopCoroutines(mb, x => true); CancelInvokes(mb, null); }
        }

        // ---- operations that finish outside the frame loop ----
        static readonly List<AsyncOperation> s_Pending = new List<AsyncOperation>();

        /// <summary>Polled at the start of each frame until done, so that it completes (and runs
        /// its completed event) even when no script waits on it.</summary>
        internal static void AddPending(AsyncOperation op) => s_Pending.Add(op);

        // ---- the frame ----
        /// <summary>One frame: scene loads, finished web requests, Start, FixedUpdate, Update, coroutines, Invoke, LateUpdate,
        /// end-of-frame coroutines, then the destroys that are due; the clock moves one step.</summary>
        public static void Frame()
        {
            ProcessLoads();
            foreach (var op in s_Pending.ToArray()) if (op.isDone) s_Pending.Remove(op);
            foreach (var c in s_Awoken.ToArray())
                if (c.m_Live && !c.m_Started && !c.m_Destroyed) { c.m_Started = true; Call(c, "Start"); }
            Run("FixedUpdate");
            Physics.StepTriggers();
            Run("Update");
            RunCoroutines(false);
            RunInvokes();
            Run("LateUpdate");
            RunCoroutines(true);
            foreach (var d in s_Destroys.ToArray())
                if (Time.time >= d.time) { s_Destroys.Remove(d); DestroyNow(d.obj); }
            Time.Advance();
        }

        static void Run(string message)
        {
            foreach (var c in s_Awoken.ToArray())
                if (c.m_Live && c.m_Started && !c.m_Destroyed) Call(c, message);
        }

        /// <summary>OnApplicationQuit on every live script, as the player does before it closes.</summary>
        public static void Quit()
        {
            foreach (var c in s_Awoken.ToArray()) if (!c.m_Destroyed) Call(c, "OnApplicationQuit");
            Application.s_Quit = true;
        }
    }
}
