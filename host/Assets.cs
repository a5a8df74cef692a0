// Loads the data the game ships (src/Assets, copied beside the program) as the Unity player loads its build:
// config assets, prefabs, animator controllers, scenes and resources.
//
// Configs/<Name>.json  { "type": "Full.Type", "fields": { ... } }              a ScriptableObject named Name
// Prefabs/<Name>.json  an object                                                a prefab named Name
// Scenes/<Name>/*.json { "objects": [ object, ... ] }                           the root objects of scene Name
// Animators/<Name>.json                                                         see StandInHost.LoadAnimatorController
// Resources/<path>.txt|json|bytes                                               Resources.Load(path)
// An object: { "name", "active", "tag", "layer", "rect" (a RectTransform), "position", "rotation" (euler), "scale",
//   "size" (sizeDelta), "components": [ { "type", "enabled", "fields": { ... } } ], "children": [ object, ... ] }.
// Field values are JSON for the field's type; a reference to an engine object is a string: "@" (the file's root object)
// or "@Path/To/Child" under it, "/Root/Child" (scenes: from any root), "prefab:Name[/Child]", "config:Name",
// "animator:Name". An engine-object reference left out becomes a blank placeholder (null keeps it empty); one to a
// missing asset is logged and left empty. An element of an interface-typed field names its class: "$type": "Full.Type, Game".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// Holds every shipped asset by name and builds scenes from their data. An object's hierarchy
    /// and components are all created first, and its fields are filled in a later pass. That way
    /// any "@", "/", "prefab:", "config:" or "animator:" reference in a field can reach an object
    /// defined later in the data.
    /// </summary>
    public class Assets
    {
        // The instance fields a type declares itself, public or not.
        private const System.Reflection.BindingFlags DeclaredFields = System.Reflection.BindingFlags.Instance
            | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;
        /// <summary>
        /// The folder that holds Configs, Prefabs, Scenes, Animators and Resources.
        /// </summary>
        private readonly string _root;
        /// <summary>
        /// Each dictionary is keyed by file name without ".json". Load fills them, and Resolve
        /// reads them through Asset.
        /// </summary>
        private readonly Dictionary<string, ScriptableObject> _configs = new Dictionary<string, ScriptableObject>();
        private readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();
        private readonly Dictionary<string, RuntimeAnimatorController> _animators = new Dictionary<string, RuntimeAnimatorController>();
        /// <summary>
        /// Every field value is read through this serializer, so engine-object fields go through
        /// ReferenceConverter and nested classes through UnityFields.
        /// </summary>
        private readonly JsonSerializer _serializer;
        /// <summary>
        /// The roots that a "/Root/Child" reference searches. Load sets it to one prefab at a time,
        /// and BuildScene sets it to all of the scene's roots; it is replaced each time, never
        /// added to.
        /// </summary>
        private List<GameObject> _tree = new List<GameObject>();
        /// <summary>
        /// The top object of the data being filled. Each component's fill step sets it just before
        /// Populate, and "@" references resolve under it.
        /// </summary>
        private GameObject _rootObject;
        /// <summary>
        /// Pairs of (target, field name) that the data set to JSON null. FillPlaceholders asks
        /// about them through EmptiedByData, so these fields stay empty instead of getting a blank
        /// placeholder.
        /// </summary>
        private readonly HashSet<Tuple<object, string>> _emptiedByData = new HashSet<Tuple<object, string>>();

        public Assets(string root)
        {
            _root = root;
            // With MissingMemberHandling.Error, a key in nested data that matches no field throws.
            // TypeNameHandling.Auto reads "$type" on elements of interface-typed fields.
            _serializer = JsonSerializer.Create(new JsonSerializerSettings
            {
                Converters = { new ReferenceConverter(this) }, ContractResolver = new UnityFields(), MissingMemberHandling = MissingMemberHandling.Error,
                TypeNameHandling = TypeNameHandling.Auto
            });
        }

        public IEnumerable<string> Scenes
        {
            // Each subfolder of Scenes names one scene. Directory.GetDirectories throws if there
            // is no Scenes folder.
            get { return Directory.GetDirectories(Path.Combine(_root, "Scenes")).Select(Path.GetFileName); }
        }

        private IEnumerable<string> Files(string folder)
        {
            var dir = Path.Combine(_root, folder);
            // A missing folder yields no files. The ordinal sort fixes the load order whatever the
            // file system returns; for example, "Bear.json" comes before "apple.json" because
            // upper case sorts first.
            return Directory.Exists(dir) ? Directory.GetFiles(dir, "*.json").OrderBy(f => f, StringComparer.Ordinal) : new string[0];
        }

        private static JObject Read(string file)
        {
            return JObject.Parse(File.ReadAllText(file));
        }

        public void Load()
        {
            // Set first, so that anything the later steps run can already use Resources.Load.
            StandInHost.ResourcesFolder = Path.Combine(_root, "Resources");
            // Animator controllers are loaded first because they are read from their own text and
            // refer to nothing else here.
            foreach (var file in Files("Animators"))
                _animators[Path.GetFileNameWithoutExtension(file)] = StandInHost.LoadAnimatorController(File.ReadAllText(file));
            // ToDictionary throws on a duplicate name, but file names within one folder are
            // distinct.
            var configs = Files("Configs").ToDictionary(Path.GetFileNameWithoutExtension, Read);
            foreach (var c in configs)
            {
                // Every config is created empty before any fields are read, so a "config:Name"
                // reference in any prefab or config resolves regardless of file order.
                var config = ScriptableObject.CreateInstance(FindType((string)c.Value["type"]));
                config.name = c.Key;
                _configs[c.Key] = config;
            }
            var prefabs = Files("Prefabs").ToDictionary(Path.GetFileNameWithoutExtension, Read);
            // Builds each prefab's hierarchy and components now; the returned fill steps run
            // later, once every prefab exists.
            var built = prefabs.ToDictionary(p => p.Key, p => Create(StandInHost.NewPrefab(p.Key), p.Value, true, null));
            foreach (var b in built) _prefabs[b.Key] = b.Value.Item1;
            // Configs are filled after all prefabs exist, so their "prefab:" references can be
            // found.
            foreach (var c in configs)
                Populate(_configs[c.Key], c.Value["fields"] as JObject);
            foreach (var b in built)
            {
                // A prefab's "/" references can only reach inside that prefab, because the tree
                // holds it alone while its fill step runs.
                _tree = new List<GameObject> { b.Value.Item1 };
                b.Value.Item2();
            }
            // Runs once every field has been set. Engine-object fields the data left out get a
            // blank placeholder, and fields the data set to null are skipped.
            foreach (var p in _prefabs.Values) StandInHost.FillPlaceholders(p, EmptiedByData);
            foreach (var c in _configs.Values) StandInHost.FillPlaceholders(c, EmptiedByData);
        }

        // Builds a scene's objects, then fills their fields, while the engine holds back their lifecycle.
        public void BuildScene(string name)
        {
            // The "objects" arrays of all of the scene's files are joined in file order. Every
            // top-level object becomes a plain GameObject, and all of them exist before any field
            // is filled, so a "/Root/Child" reference can reach an object defined in another file.
            var built = Files(Path.Combine("Scenes", name)).SelectMany(f => Read(f)["objects"])
                .Select(o => Create(new GameObject((string)o["name"]), (JObject)o, false, null)).ToList();
            _tree = built.Select(b => b.Item1).ToList();
            foreach (var b in built) b.Item2();
            foreach (var root in _tree) StandInHost.FillPlaceholders(root, EmptiedByData);
        }

        // Makes the object's hierarchy and components; returns it with the step that fills the fields later.
        private Tuple<GameObject, Action> Create(GameObject go, JObject data, bool asset, GameObject root)
        {
            // At the top level the root is the object itself. Children receive it unchanged, so
            // "@" in any nested component means the top object of the file.
            root = root ?? go;
            // Starts as a no-op. Each component and each child appends its step, so the whole fill
            // runs parent first, then depth first through the children.
            Action fill = () => { };
            // The RectTransform is added before "size" is applied, because the cast to
            // RectTransform needs it; "size" therefore requires "rect": true.
            if (data.Value<bool?>("rect") == true) go.AddComponent<RectTransform>();
            var t = go.transform;
            if (data["position"] != null) t.localPosition = data["position"].ToObject<Vector3>();
            if (data["rotation"] != null) t.localEulerAngles = data["rotation"].ToObject<Vector3>();
            if (data["scale"] != null) t.localScale = data["scale"].ToObject<Vector3>();
            if (data["size"] != null) ((RectTransform)t).sizeDelta = data["size"].ToObject<Vector2>();
            if (data["tag"] != null) go.tag = (string)data["tag"];
            if (data["layer"] != null) go.layer = (int)data["layer"];
            foreach (JObject c in (JArray)data["components"] ?? new JArray())
            {
                var type = FindType((string)c["type"]);
                // An existing component is reused only if its type matches exactly, such as a
                // Transform or one added earlier. GetComponent can return a subclass, so that case
                // gets a new component instead.
                var component = go.GetComponent(type);
                if (component == null || component.GetType() != type) component = go.AddComponent(type);
                // The cast requires a Behaviour, so "enabled" works only on Behaviour components.
                if (c["enabled"] != null) ((Behaviour)component).enabled = (bool)c["enabled"];
                var fields = c["fields"] as JObject;
                // The fields are captured now and applied later. _rootObject is set inside the
                // step because fill steps from different objects run in sequence after all of them
                // are created.
                fill += () =>
                {
                    _rootObject = root;
                    Populate(component, fields);
                };
            }
            foreach (JObject child in (JArray)data["children"] ?? new JArray())
            {
                var name = (string)child["name"];
                // Children inside an asset are made the same way as the prefab root; children in a
                // scene are plain objects.
                var childGo = asset ? StandInHost.NewPrefab(name) : new GameObject(name);
                // Passing false keeps the child's local values rather than adjusting them to
                // preserve its world position, so the data's "position", "rotation" and "scale"
                // stay local.
                childGo.transform.SetParent(t, false);
                fill += Create(childGo, child, asset, root).Item2;
            }
            // The active state is applied after the components and children have been added.
            if (data["active"] != null) go.SetActive((bool)data["active"]);
            return Tuple.Create(go, fill);
        }

        private bool EmptiedByData(object target, string field)
        {
            return _emptiedByData.Contains(Tuple.Create(target, field));
        }

        /// <summary>
        /// Null fields leave the target exactly as it was created. An unknown field name throws,
        /// naming both the type and the field.
        /// </summary>
        private void Populate(object target, JObject fields)
        {
            if (fields == null) return;
            foreach (var field in fields.Properties())
            {
                var info = FindField(target.GetType(), field.Name);
                if (info == null) throw new InvalidDataException(target.GetType().Name + " has no field " + field.Name);
                info.SetValue(target, field.Value.ToObject(info.FieldType, _serializer));
                // Recorded after the value is set, so a field written as null in the data is not
                // filled with a placeholder later.
                if (field.Value.Type == JTokenType.Null) _emptiedByData.Add(Tuple.Create(target, field.Name));
            }
        }

        /// <summary>
        /// Walks from the type up through its base classes, looking only at fields each class
        /// declares. A private field in a base class is therefore found, and a subclass's own field
        /// of the same name wins.
        /// </summary>
        private static System.Reflection.FieldInfo FindField(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, DeclaredFields);
                if (f != null) return f;
            }
            return null;
        }

        private static Type FindType(string name)
        {
            // Looks first in the game's assembly and then in the engine's. The name must be a full
            // type name; if neither assembly has it, this throws.
            var type = typeof(MyBear.Game.GameDependency).Assembly.GetType(name) ?? typeof(Object).Assembly.GetType(name);
            if (type == null) throw new InvalidDataException("No type " + name);
            return type;
        }

        private Object Resolve(string reference, Type type)
        {
            GameObject go = null;
            // The name is the text after the first ':'. For "@" and "/" references, which have no
            // colon, IndexOf returns -1 and the whole string is kept but not used.
            var name = reference.Substring(reference.IndexOf(':') + 1);
            // Config and animator references return the stored asset as it is; a missing one is
            // logged and left null.
            if (reference.StartsWith("config:")) return Asset(_configs, name);
            if (reference.StartsWith("animator:")) return Asset(_animators, name);
            if (reference.StartsWith("prefab:"))
            {
                // For "prefab:Bear/Head", the first part selects prefab "Bear" and Find then walks
                // "Head" below it.
                go = Asset(_prefabs, name.Split('/')[0]);
                if (go == null) return null;
                go = Find(go, name);
            }
            else if (reference.StartsWith("@")) go = Find(_rootObject, _rootObject.name + "/" + reference.Substring(1));
            else if (reference.StartsWith("/"))
            {
                var path = reference.Substring(1);
                // First throws if no root in the tree has that name.
                go = Find(_tree.First(r => r.name == path.Split('/')[0]), path);
            }
            // A path that leads nowhere, or a string with an unknown prefix, throws here.
            if (go == null) throw new InvalidDataException("Nothing at " + reference);
            // A GameObject or Object field receives the object itself; any other field type
            // receives that object's component of the field's type.
            if (type.IsAssignableFrom(typeof(GameObject))) return go;
            var component = go.GetComponent(type);
            if (component == null) throw new InvalidDataException("No " + type.Name + " at " + reference);
            return component;
        }

        /// <summary>
        /// A missing asset is logged and returns null, so the field stays empty and loading carries
        /// on.
        /// </summary>
        private static T Asset<T>(Dictionary<string, T> assets, string name) where T : Object
        {
            T asset;
            if (assets.TryGetValue(name, out asset)) return asset;
            Debug.LogError("Missing asset " + name);
            return null;
        }

        // Follows "Root/Child/..." down from root (whose own name is the first part).
        private static GameObject Find(GameObject root, string path)
        {
            // Splits only at the first '/'. For example, "Bear/Body/Head" gives ["Bear",
            // "Body/Head"], and transform.Find then walks "Body/Head". The first part is not
            // compared with the root's name, and "Bear" or "Bear/" returns the root itself.
            var rest = path.Split(new[] { '/' }, 2);
            if (rest.Length == 1 || rest[1].Length == 0) return root;
            var child = root.transform.Find(rest[1]);
            return child != null ? child.gameObject : null;
        }

        // Nested data is read as Unity reads it: by the fields Unity serializes (public or [SerializeField], not
        // [NonSerialized] or readonly), whatever the save's JSON attributes say.
        private class UnityFields : Newtonsoft.Json.Serialization.DefaultContractResolver
        {
            /// <summary>
            /// Walks from the type up to object, taking each class's declared fields that are
            /// public or marked [SerializeField], and skipping readonly and [NonSerialized] ones.
            /// C# properties are never included. Each field's JSON key is its exact field name, and
            /// it is forced readable, writable and not ignored, which overrides [JsonIgnore].
            /// </summary>
            protected override IList<Newtonsoft.Json.Serialization.JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                var properties = new List<Newtonsoft.Json.Serialization.JsonProperty>();
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(DeclaredFields))
                        if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false))
                        {
                            var property = CreateProperty(f, memberSerialization);
                            property.PropertyName = f.Name;
                            property.Readable = property.Writable = true;
                            property.Ignored = false;
                            properties.Add(property);
                        }
                return properties;
            }
        }

        /// <summary>
        /// Reads every field whose type derives from UnityEngine.Object, treating its JSON string
        /// as a reference. It only reads; writing throws.
        /// </summary>
        private class ReferenceConverter : JsonConverter
        {
            private readonly Assets _assets;

            public ReferenceConverter(Assets assets) { _assets = assets; }

            public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }

            public override bool CanWrite { get { return false; } }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                // JSON null gives null. Any other value must be a reference string, and it is
                // resolved against the field's declared type.
                return reader.TokenType == JsonToken.Null ? null : _assets.Resolve((string)reader.Value, objectType);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }
    }
}
