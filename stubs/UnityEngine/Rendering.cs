// Stand-in for Unity: meshes, materials, sprites, audio and the Animator, holding their state with
// nothing drawn or heard; Gizmos draw nothing, as outside the editor.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];

        public Bounds bounds
        {
            get
            {
                if (vertices.Length == 0)
                    return new Bounds();
                var result = new Bounds { min = vertices[0], max = vertices[0] };
                foreach (Vector3 vertex in vertices)
                    result.Encapsulate(vertex);
                return result;
            }
        }

        /// <summary>
        /// Replaces the vertices with those of every instance, placed through its matrix.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true)
        {
            var merged = new List<Vector3>();
            foreach (CombineInstance instance in combine)
            {
                if (instance.mesh == null)
                    continue;
                foreach (Vector3 vertex in instance.mesh.vertices)
                    merged.Add(instance.transform.MultiplyPoint3x4(vertex));
            }
            vertices = merged.ToArray();
        }

        /// <summary>
        /// Reorders data for the graphics card; with nothing drawn there is nothing to do.
        /// </summary>
        public void Optimize()
        {
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        public Mesh mesh
        {
            get { return sharedMesh; }
            set { sharedMesh = value; }
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material()
        {
        }

        public Material(Material source)
        {
            color = source.color;
            colors = new Dictionary<string, Color>(source.colors);
        }

        public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        private bool instanced;

        /// <summary>
        /// The renderer's own copy of its material, made on first use.
        /// </summary>
        public Material material
        {
            get
            {
                if (!instanced)
                {
                    sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial);
                    instanced = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                instanced = true;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class Sprite : Object
    {
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    /// <summary>
    /// Holds its parameters. Its clips are scene data: when a parameter changes to a value, or a trigger
    /// is set, the clip's messages go to the scripts on its object once the clip has played.
    /// </summary>
    public class Animator : Behaviour
    {
        [Serializable]
        public class Clip
        {
            public string parameter;
            public string value;
            public float length;
            public string[] messages;
        }

        private class PendingEvent
        {
            public Animator animator;
            public Clip clip;
            public float due;
        }

        internal static readonly List<object> pending = new List<object>();

        [SerializeField]
        private List<Clip> clips = new List<Clip>();
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        /// <summary>
        /// value is the parameter's new value as text ("false", "-1"), or null for a trigger.
        /// </summary>
        public void AddClip(string parameter, string value, float length, params string[] messages)
        {
            clips.Add(new Clip { parameter = parameter, value = value, length = length, messages = messages });
        }

        public bool GetBool(string name)
        {
            object value;
            return parameters.TryGetValue(name, out value) && (bool)value;
        }

        public void SetBool(string name, bool value) { Set(name, value, false); }

        public void SetInteger(string name, int value) { Set(name, value, 0); }

        public void SetTrigger(string name) { Play(name, null); }

        private void Set(string name, object value, object unset)
        {
            object old;
            if (!parameters.TryGetValue(name, out old))
                old = unset;
            parameters[name] = value;

            if (!old.Equals(value))
                Play(name, value.ToString().ToLowerInvariant());
        }

        private void Play(string name, string value)
        {
            foreach (Clip clip in clips)
            {
                if (clip.parameter == name && clip.value == value)
                    pending.Add(new PendingEvent { animator = this, clip = clip, due = Time.unscaledTime + clip.length });
            }
        }

        /// <summary>
        /// Clips run on unscaled time, so a paused game still animates its GUI.
        /// </summary>
        internal static void SendDueEvents()
        {
            foreach (PendingEvent due in pending.ToArray())
            {
                if (due.due > Time.unscaledTime)
                    continue;

                pending.Remove(due);
                if (due.animator.destroyed || !due.animator.gameObject.activeInHierarchy)
                    continue;

                foreach (string message in due.clip.messages)
                    Engine.SendToObject(due.animator.gameObject, message);
            }
        }
    }
}
