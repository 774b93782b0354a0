// Stand-in for Unity: GameObject, Component, Behaviour, MonoBehaviour, Transform and coroutines, with
// Unity's rules for activation, Awake, OnDisable and destruction.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool template;
        internal bool dontDestroyOnLoad;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, Type.EmptyTypes) { }

        /// <summary>
        /// typeof(RectTransform) among the components makes it a UI object.
        /// </summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Attach(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
            Engine.objects.Add(this);

            foreach (Type type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type))
                    AddComponent(type);
            }
        }

        public Transform transform { get; private set; }

        public bool activeSelf { get { return activeSelfField; } }

        public bool activeInHierarchy
        {
            get { return activeSelfField && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal bool IsTemplate
        {
            get { return template || (transform.parent != null && transform.parent.gameObject.IsTemplate); }
        }

        /// <summary>
        /// In the running game: neither destroyed nor part of a prefab template.
        /// </summary>
        internal bool IsLive { get { return !destroyed && !IsTemplate; } }

        public void SetActive(bool value)
        {
            if (activeSelfField == value)
                return;

            bool wasActive = activeInHierarchy;
            activeSelfField = value;
            Engine.ActiveChanged(this, wasActive);
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T)
                    return (T)(object)component;
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component component in components)
            {
                if (component is T)
                    found.Add((T)(object)component);
            }
            return found.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            CollectInChildren(found, includeInactive);
            return found.ToArray();
        }

        private void CollectInChildren<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return;

            found.AddRange(GetComponents<T>());

            foreach (Transform child in transform.children)
                child.gameObject.CollectInChildren(found, includeInactive);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// A behaviour added to an active object of the running game wakes at once, as in Unity.
        /// </summary>
        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);

            var behaviour = component as MonoBehaviour;
            if (behaviour != null)
            {
                Serialization.ApplyDefaults(behaviour, behaviour.GetType(), 0);
                Engine.behaviours.Add(behaviour);

                if (IsLive && activeInHierarchy && !Engine.loading && !Serialization.copying)
                    Engine.Awake(behaviour);
            }

            return component;
        }

        private void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);

            if (component is Transform)
                transform = (Transform)component;
            if (component is Collider)
                Engine.colliders.Add((Collider)component);
        }

        /// <summary>
        /// Any tag that matches no object gives null in this stub, even a tag that was never
        /// defined, whereas Unity throws a UnityException for an undefined tag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.objects.Find(go => go.tag == tag && go.IsLive && go.activeInHierarchy);
        }

        internal void DestroyTree()
        {
            if (destroyed)
                return;

            foreach (Transform child in transform.children.ToArray())
                child.gameObject.DestroyTree();

            bool wasActive = activeInHierarchy;

            foreach (Component component in components.ToArray())
                component.Release(wasActive);

            destroyed = true;

            if (transform.parent != null)
                transform.parent.children.Remove(transform);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        /// <summary>
        /// Marks the component destroyed, with OnDisable and its coroutines stopped when it was running.
        /// </summary>
        internal void Release(bool wasActive)
        {
            var behaviour = this as MonoBehaviour;
            if (behaviour != null)
            {
                behaviour.StopAllCoroutines();
                if (wasActive && behaviour.awoken && behaviour.enabled)
                    Messages.Send(behaviour, "OnDisable");
            }
            destroyed = true;
        }

        internal void DestroyComponent()
        {
            if (this is Transform)
                return;

            Release(gameObject.activeInHierarchy);
            gameObject.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value)
                    return;

                enabledField = value;
                var behaviour = this as MonoBehaviour;
                // Only OnDisable is sent here: setting enabled back to true never sends OnEnable,
                // unlike Unity, which calls OnEnable on an awake behaviour whose object is active
                // in the hierarchy.
                if (!value && behaviour != null && behaviour.awoken && gameObject.activeInHierarchy)
                    Messages.Send(behaviour, "OnDisable");
            }
        }

        public bool isActiveAndEnabled { get { return enabledField && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool updateLooked;
        internal Action update;

        internal bool Runs
        {
            get { return !destroyed && enabledField && gameObject.IsLive && gameObject.activeInHierarchy; }
        }

        /// <summary>
        /// Runs the routine to its first yield at once.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // The routine starts even when the behaviour is disabled or its object is inactive,
            // whereas Unity refuses to start a coroutine on an inactive object and logs an error.
            var coroutine = new Coroutine(this, routine);
            Engine.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        /// <summary>
        /// The method is looked up by name on the runtime type, overrides included.
        /// </summary>
        public Coroutine StartCoroutine(string methodName)
        {
            var method = Messages.Find(GetType(), methodName, 0);
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started: no such method on " + GetType().Name);
                return null;
            }
            return StartCoroutine((IEnumerator)method.Invoke(this, null));
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine coroutine in Engine.coroutines)
            {
                if (coroutine.owner == this)
                    coroutine.done = true;
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// A running coroutine: null resumes next frame after Update, WaitForSeconds after that much scaled
    /// time, a Coroutine when it ends.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        internal bool done;
        private int steppedFrame;
        private float resumeAt;
        private Coroutine waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Ready
        {
            get { return !done && steppedFrame != Time.frameCount && (waitFor == null || waitFor.done) && Time.time >= resumeAt; }
        }

        internal void Step()
        {
            steppedFrame = Time.frameCount;
            resumeAt = float.MinValue;
            waitFor = null;

            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
                done = true;
                return;
            }

            if (done || !more)
            {
                done = true;
                return;
            }

            object instruction = routine.Current;
            // Only WaitForSeconds, Coroutine and IEnumerator are told apart here; any other
            // yielded value, such as WaitForEndOfFrame, WaitForFixedUpdate or a
            // CustomYieldInstruction, is treated like null and resumes the next frame, unlike
            // Unity, which honours each of them.
            if (instruction is WaitForSeconds)
                resumeAt = Time.time + ((WaitForSeconds)instruction).seconds;
            else if (instruction is Coroutine)
                waitFor = (Coroutine)instruction;
            else if (instruction is IEnumerator)
                waitFor = owner.StartCoroutine((IEnumerator)instruction);
        }
    }

    public class Transform : Component
    {
        internal static int version;

        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 localPositionField;
        private Quaternion localRotationField = Quaternion.identity;
        private Vector3 localScaleField = Vector3.one;

        public Vector3 localPosition
        {
            get { return localPositionField; }
            set { localPositionField = value; version++; }
        }

        public Quaternion localRotation
        {
            get { return localRotationField; }
            set { localRotationField = value; version++; }
        }

        public Vector3 localScale
        {
            get { return localScaleField; }
            set { localScaleField = value; version++; }
        }

        public Vector3 position
        {
            get { return parentField == null ? localPositionField : parentField.TransformPoint(localPositionField); }
            set { localPosition = parentField == null ? value : parentField.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentField == null ? localRotationField : parentField.rotation * localRotationField; }
            set { localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return parentField == null ? localScaleField : Vector3.Scale(parentField.lossyScale, localScaleField); }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Transform parent
        {
            get { return parentField; }
            set { SetParent(value); }
        }

        public Transform root { get { return parentField == null ? this : parentField.root; } }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        /// <summary>
        /// Only the names of direct children are compared, so a path such as "Arm/Hand" finds
        /// nothing here, whereas Unity's Find walks a slash-separated path down the hierarchy.
        /// </summary>
        public Transform Find(string name) { return children.Find(child => child.name == name); }

        public Transform FindChild(string name) { return Find(name); }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(localPositionField, localRotationField, localScaleField);
                return parentField == null ? local : parentField.localToWorldMatrix * local;
            }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return position + rotation * Vector3.Scale(lossyScale, point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 scale = lossyScale;
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
        }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        /// <summary>
        /// With worldPositionStays the object keeps its place, turn and size in the world.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;

            if (parentField != null)
                parentField.children.Remove(this);
            parentField = newParent;
            if (newParent != null)
                newParent.children.Add(this);

            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
            }
            version++;

            Engine.ActiveChanged(gameObject, wasActive);
        }

        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            if (worldPosition != position)
                rotation = Quaternion.LookRotation(worldPosition - position, worldUp);
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotationField * Quaternion.Euler(eulers);
        }
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// Both are plain fields in this stub and do not touch localPosition or the object's size,
        /// whereas in Unity setting them moves and resizes the rect relative to its anchors.
        /// </summary>
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
    }
}
