// Stand-in for Unity: the player loop that the host drives frame by frame, scene loading, copying of
// objects with Unity's serialization rules, and the time, input, screen and application settings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// The host's handle on the stand-in: scenes, prefabs, input and frames.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static bool loading;
        internal static int activeScene = -1;
        internal static int pendingScene = -1;

        private static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        private static GameObject mouseDownTarget;

        /// <summary>
        /// What EventSystem.IsPointerOverGameObject answers: the pointer is over the GUI.
        /// </summary>
        public static bool PointerOverGUI { get; set; }

        /// <summary>
        /// The builder creates the scene's objects and sets their fields; Awake follows when it returns.
        /// </summary>
        public static void AddScene(int buildIndex, Action builder) { scenes[buildIndex] = builder; }

        /// <summary>
        /// Makes the object an inert template for Instantiate: never awakened, updated or found.
        /// </summary>
        public static void MakePrefab(GameObject prefab) { prefab.template = true; }

        public static void SetPointer(Vector3 screenPosition, bool pressed)
        {
            Input.mousePosition = screenPosition;
            Input.held = pressed;
        }

        public static void PressKey(KeyCode key) { Input.keysDown.Add(key); }

        /// <summary>
        /// One frame: Start, mouse messages, Update, coroutines, animation events, then destruction and
        /// a scene load at the end of the frame.
        /// </summary>
        public static void Frame(float frameTime)
        {
            Time.frameCount++;
            Time.unscaledTime += frameTime;
            // deltaTime is frameTime times timeScale with no cap, while Unity limits it to
            // Time.maximumDeltaTime, a third of a second by default.
            Time.deltaTime = frameTime * Time.timeScale;
            Time.time += Time.deltaTime;

            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour behaviour = behaviours[i];
                if (!behaviour.started && behaviour.awoken && behaviour.Runs)
                {
                    behaviour.started = true;
                    Messages.Send(behaviour, "Start");
                }
            }

            SendMouseMessages();

            // A frame here runs Start, the mouse messages, Update and coroutines; Unity's loop
            // also calls FixedUpdate and LateUpdate, which this stub does not send.
            int count = behaviours.Count;
            for (int i = 0; i < count; i++)
            {
                MonoBehaviour behaviour = behaviours[i];
                if (behaviour.started && behaviour.Runs)
                    Update(behaviour);
            }

            count = coroutines.Count;
            for (int i = 0; i < count; i++)
            {
                Coroutine coroutine = coroutines[i];
                if (coroutine.owner.destroyed)
                    coroutine.done = true;
                if (coroutine.Ready)
                    coroutine.Step();
            }
            coroutines.RemoveAll(coroutine => coroutine.done);

            Animator.SendDueEvents();

            foreach (Object obj in destroyQueue.ToArray())
                Object.DestroyImmediate(obj);
            destroyQueue.Clear();

            if (pendingScene >= 0)
                LoadPendingScene();

            objects.RemoveAll(go => go.destroyed);
            behaviours.RemoveAll(behaviour => behaviour.destroyed);
            colliders.RemoveAll(collider => collider.destroyed);
            Input.wasHeld = Input.held;
            Input.keysDown.Clear();
        }

        /// <summary>
        /// Destroys every object and clears the clock, input and scenes, for a fresh start in one process.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                go.DestroyTree();
            objects.Clear();
            behaviours.Clear();
            colliders.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            scenes.Clear();
            Animator.pending.Clear();
            activeScene = pendingScene = -1;
            Time.timeScale = 1;
            Time.time = Time.unscaledTime = 0;
            Input.held = Input.wasHeld = false;
            Input.keysDown.Clear();
            PointerOverGUI = false;
            mouseDownTarget = null;
        }

        private static void Update(MonoBehaviour behaviour)
        {
            if (!behaviour.updateLooked)
            {
                behaviour.updateLooked = true;
                MethodInfo method = Messages.Find(behaviour.GetType(), "Update", 0);
                if (method != null)
                    behaviour.update = (Action)Delegate.CreateDelegate(typeof(Action), behaviour, method);
            }

            if (behaviour.update == null)
                return;

            try
            {
                behaviour.update();
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
            }
        }

        internal static void Awake(MonoBehaviour behaviour)
        {
            behaviour.awoken = true;
            // No OnEnable follows this Awake here, whereas Unity calls OnEnable right after Awake
            // for an enabled script on an active object.
            Messages.Send(behaviour, "Awake");
        }

        /// <summary>
        /// Wakes what an activation reached, or sends OnDisable and stops coroutines for what went out.
        /// </summary>
        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (wasActive == go.activeInHierarchy || !go.IsLive)
                return;

            if (!wasActive && !loading)
                AwakeTree(go);
            else if (wasActive)
                Disable(go, true);
        }

        internal static void AwakeTree(GameObject go)
        {
            if (!go.activeInHierarchy)
                return;

            foreach (Component component in go.components.ToArray())
            {
                var behaviour = component as MonoBehaviour;
                if (behaviour != null && !behaviour.awoken && !behaviour.destroyed)
                    Awake(behaviour);
            }

            foreach (Transform child in go.transform.children.ToArray())
                AwakeTree(child.gameObject);
        }

        private static void Disable(GameObject go, bool root)
        {
            if (!root && !go.activeSelf)
                return;

            foreach (Component component in go.components.ToArray())
            {
                var behaviour = component as MonoBehaviour;
                if (behaviour == null)
                    continue;
                behaviour.StopAllCoroutines();
                if (behaviour.awoken && behaviour.enabled)
                    Messages.Send(behaviour, "OnDisable");
            }

            foreach (Transform child in go.transform.children.ToArray())
                Disable(child.gameObject, false);
        }

        private static void LoadPendingScene()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && !go.dontDestroyOnLoad)
                    go.DestroyTree();
            }

            activeScene = pendingScene;
            pendingScene = -1;

            loading = true;
            try
            {
                scenes[activeScene]();
            }
            finally
            {
                loading = false;
            }

            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour behaviour = behaviours[i];
                if (!behaviour.awoken && !behaviour.destroyed && behaviour.gameObject.IsLive && behaviour.gameObject.activeInHierarchy)
                    Awake(behaviour);
            }

            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.Runs)
                    Messages.Send(behaviour, "OnLevelWasLoaded", activeScene);
            }
        }

        /// <summary>
        /// OnMouseOver, OnMouseDown, OnMouseDrag and OnMouseUp go to the object whose collider is under
        /// the mouse, and the drag and release to the one that was pressed.
        /// </summary>
        private static void SendMouseMessages()
        {
            Camera camera = Camera.main;
            if (camera == null)
                return;

            GameObject hovered = null;
            RaycastHit hit;
            if (Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity))
                hovered = hit.collider.gameObject;

            // Only OnMouseOver, OnMouseDown, OnMouseDrag and OnMouseUp are sent, while Unity also
            // sends OnMouseEnter, OnMouseExit and OnMouseUpAsButton.
            if (hovered != null)
                SendToObject(hovered, "OnMouseOver");

            if (Input.GetMouseButtonDown(0) && hovered != null)
            {
                mouseDownTarget = hovered;
                SendToObject(hovered, "OnMouseDown");
            }

            if (mouseDownTarget == null)
                return;

            if (Input.GetMouseButton(0))
            {
                SendToObject(mouseDownTarget, "OnMouseDrag");
            }
            else
            {
                SendToObject(mouseDownTarget, "OnMouseUp");
                mouseDownTarget = null;
            }
        }

        internal static void SendToObject(GameObject go, string message)
        {
            foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
            {
                if (behaviour.Runs)
                    Messages.Send(behaviour, message);
            }
        }
    }

    /// <summary>
    /// Finds Unity's messages by name on a script's type and its bases, private ones included.
    /// </summary>
    internal static class Messages
    {
        private static readonly Dictionary<string, MethodInfo> cache = new Dictionary<string, MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int parameters)
        {
            string key = type.AssemblyQualifiedName + ":" + name + "/" + parameters;
            MethodInfo found;
            if (cache.TryGetValue(key, out found))
                return found;

            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(flags))
                {
                    if (method.Name == name && !method.IsGenericMethodDefinition && method.GetParameters().Length == parameters)
                    {
                        found = method;
                        break;
                    }
                }
            }

            cache[key] = found;
            return found;
        }

        /// <summary>
        /// An exception in the script is printed and the caller goes on, as Unity's player does.
        /// </summary>
        internal static void Send(MonoBehaviour behaviour, string name, params object[] args)
        {
            MethodInfo method = Find(behaviour.GetType(), name, args.Length);
            if (method == null)
                return;

            try
            {
                object result = method.Invoke(behaviour, args);
                if (result is IEnumerator)
                    behaviour.StartCoroutine((IEnumerator)result);
            }
            catch (TargetInvocationException exception)
            {
                Debug.LogException(exception.InnerException);
            }
        }
    }

    /// <summary>
    /// Unity's serialization rules, as far as Instantiate and new components show them.
    /// </summary>
    internal static class Serialization
    {
        internal static bool copying;

        private static bool IsSerialized(FieldInfo field)
        {
            return !field.IsStatic && !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false)
                && (field.IsPublic || field.IsDefined(typeof(SerializeField), false))
                && IsSerializableType(field.FieldType);
        }

        private static bool IsSerializableType(Type type)
        {
            if (typeof(Delegate).IsAssignableFrom(type))
                return false;
            // Any struct passes this check, while Unity serializes a custom struct only when it
            // carries [Serializable], so the stub copies fields that Unity would drop.
            if (type.IsPrimitive || type.IsEnum || type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
                return true;
            if (type.IsArray)
                return type.GetArrayRank() == 1 && IsSerializableType(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializableType(type.GetGenericArguments()[0]);
            return IsPlainSerializable(type);
        }

        private static bool IsPlainSerializable(Type type)
        {
            return type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false)
                && (type.Namespace == null || !type.Namespace.StartsWith("System"));
        }

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(flags))
                {
                    if (IsSerialized(field))
                        yield return field;
                }
            }
        }

        private static object NewInstance(Type type)
        {
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
        }

        /// <summary>
        /// A null list, array, string or serializable class starts empty, as the inspector would leave it.
        /// </summary>
        internal static void ApplyDefaults(object target, Type type, int depth)
        {
            foreach (FieldInfo field in SerializedFields(type))
            {
                if (field.GetValue(target) != null)
                    continue;

                Type fieldType = field.FieldType;
                if (fieldType == typeof(string))
                    field.SetValue(target, "");
                else if (fieldType.IsArray)
                    field.SetValue(target, Array.CreateInstance(fieldType.GetElementType(), 0));
                else if (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>))
                    field.SetValue(target, Activator.CreateInstance(fieldType));
                else if (IsPlainSerializable(fieldType) && depth < 7)
                {
                    object value = NewInstance(fieldType);
                    ApplyDefaults(value, fieldType, depth + 1);
                    field.SetValue(target, value);
                }
            }
        }

        /// <summary>
        /// Copies the object's whole hierarchy; references inside it point at the copies.
        /// </summary>
        internal static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original is Component ? ((Component)(Object)original).gameObject : original as GameObject;
            if (source == null)
                throw new ArgumentException("Instantiate takes a GameObject or a Component");

            var map = new Dictionary<Object, Object>();
            var copies = new List<Component[]>();
            GameObject copy;

            copying = true;
            try
            {
                copy = CopyTree(source, null, map, copies);
                foreach (Component[] pair in copies)
                {
                    foreach (FieldInfo field in SerializedFields(pair[0].GetType()))
                        field.SetValue(pair[1], CopyValue(field.GetValue(pair[0]), map, 0));
                }
            }
            finally
            {
                copying = false;
            }

            copy.name = source.name + "(Clone)";
            if (position.HasValue)
                copy.transform.position = position.Value;
            if (rotation.HasValue)
                copy.transform.rotation = rotation.Value;

            if (!Engine.loading)
                Engine.AwakeTree(copy);

            return (T)map[original];
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component[]> copies)
        {
            var sourceRect = source.transform as RectTransform;
            var go = new GameObject(source.name, sourceRect != null ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.tag = source.tag;
            go.layer = source.layer;
            go.activeSelfField = source.activeSelfField;

            Transform transform = go.transform;
            transform.localPosition = source.transform.localPosition;
            transform.localRotation = source.transform.localRotation;
            transform.localScale = source.transform.localScale;
            if (sourceRect != null)
            {
                ((RectTransform)transform).anchoredPosition = sourceRect.anchoredPosition;
                ((RectTransform)transform).sizeDelta = sourceRect.sizeDelta;
            }
            if (parent != null)
            {
                transform.parentField = parent;
                parent.children.Add(transform);
            }

            map[source] = go;
            map[source.transform] = transform;

            foreach (Component component in source.components)
            {
                if (component is Transform)
                    continue;

                Component copy = go.AddComponent(component.GetType());
                if (component is Behaviour)
                    ((Behaviour)copy).enabledField = ((Behaviour)component).enabledField;
                map[component] = copy;
                copies.Add(new[] { component, copy });
            }

            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, transform, map, copies);

            return go;
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
                return null;

            var unityObject = value as Object;
            if (!ReferenceEquals(unityObject, null))
            {
                Object copy;
                return map.TryGetValue(unityObject, out copy) ? copy : unityObject;
            }

            Type type = value.GetType();
            if (type.IsValueType || value is string)
                return value;

            var array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth), i);
                return copy;
            }

            var list = value as IList;
            if (list != null)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                    copy.Add(CopyValue(item, map, depth));
                return copy;
            }

            if (depth >= 7)
                return null;

            object clone = NewInstance(type);
            foreach (FieldInfo field in SerializedFields(type))
                field.SetValue(clone, CopyValue(field.GetValue(value), map, depth + 1));
            return clone;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public static class Input
    {
        internal static bool held;
        internal static bool wasHeld;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }

        /// <summary>
        /// Only button 0 is tracked, so buttons 1 and 2 always read as up, unlike Unity, which
        /// reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && held && !wasHeld; }
        /// <summary>
        /// keysDown holds only the keys pressed this frame, so a held key makes anyKey true only in
        /// its first frame; Unity's anyKey stays true while any key or mouse button is held.
        /// </summary>
        public static bool anyKey { get { return held || keysDown.Count > 0; } }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        /// <summary>
        /// The player has a mouse: no touches.
        /// </summary>
        public static int touchCount { get { return 0; } }

        public static Touch GetTouch(int index) { throw new ArgumentOutOfRangeException("index", "Index out of bounds."); }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;

        /// <summary>
        /// fullscreen is ignored and the new size shows at once, while Unity switches resolution
        /// when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Application
    {
        public static bool isMobilePlatform { get { return false; } }

        /// <summary>
        /// The folder in PERSISTENT_DATA_PATH when it is set, else ~/.config/unity3d/standin.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "standin");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static SystemLanguage systemLanguage
        {
            // Only Portuguese maps to its own value and every other UI culture reads as English,
            // unlike Unity, which reports each language it recognises.
            get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "pt" ? SystemLanguage.Portuguese : SystemLanguage.English; }
        }
    }
}
