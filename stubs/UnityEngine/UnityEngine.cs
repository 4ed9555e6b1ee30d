// A plain stand-in for the Unity engine, which cannot run here: only the members that the scripts
// in src/, example/ and tests/ call. Objects live in a level, PlayerLoop.Frame runs one frame,
// and Application.LoadLevel hands the building of a level to the host's Application.levelBuilder.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Numerics = System.Numerics;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 down { get { return new Vector3(0, -1, 0); } }
        public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

        public float magnitude { get { return ((Numerics.Vector3)this).Length(); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float distance = Distance(current, target);
            if (distance <= maxDistanceDelta || distance == 0)
                return target;
            return current + (target - current) * (maxDistanceDelta / distance);
        }

        public static implicit operator Numerics.Vector3(Vector3 v) { return new Numerics.Vector3(v.x, v.y, v.z); }
        public static implicit operator Vector3(Numerics.Vector3 v) { return new Vector3(v.X, v.Y, v.Z); }

        public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z); }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y); }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public static Quaternion identity { get { return Numerics.Quaternion.Identity; } }

        // Degrees, applied as the engine does: z first, then x, then y.
        public static Quaternion Euler(float x, float y, float z)
        {
            return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
        }

        public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            return Numerics.Quaternion.CreateFromAxisAngle(Numerics.Vector3.Normalize(axis), angle * System.MathF.PI / 180f);
        }

        public static float Angle(Quaternion a, Quaternion b)
        {
            float dot = System.Math.Min(System.Math.Abs(Numerics.Quaternion.Dot(a, b)), 1f);
            return dot > 0.999999f ? 0f : System.MathF.Acos(dot) * 2f * 180f / System.MathF.PI;
        }

        public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
        {
            float angle = Angle(from, to);
            if (angle == 0)
                return to;
            return Numerics.Quaternion.Slerp(from, to, System.Math.Min(1f, maxDegreesDelta / angle));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) { return Numerics.Quaternion.Multiply(a, b); }
        public static Vector3 operator *(Quaternion q, Vector3 v) { return Numerics.Vector3.Transform(v, q); }

        public static implicit operator Numerics.Quaternion(Quaternion q) { return new Numerics.Quaternion(q.x, q.y, q.z, q.w); }
        public static implicit operator Quaternion(Numerics.Quaternion q) { return new Quaternion { x = q.X, y = q.Y, z = q.Z, w = q.W }; }
    }

    public class Object
    {
        public string name { get; set; }

        // Among the objects of the loaded level.
        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return GameObject.live.SelectMany(o => o.components).OfType<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            live.Add(this);
        }

        public Transform transform { get { return GetComponent<Transform>(); } }

        /// <summary>
        /// Unity calls Awake and OnEnable on a new component inside AddComponent; this stub only
        /// links the component to its object, never calls Awake, and first calls Start from the
        /// next frame's loop.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T component = t.GetComponent<T>();
                if (component != null)
                    return component;
            }
            return default(T);
        }

        public static GameObject Find(string name) { return live.Find(o => o.name == name); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    // A child does not follow its parent here: parent only links the objects.
    public class Transform : Component
    {
        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
        public Transform parent { get; set; }

        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
    }

    public class MonoBehaviour : Component
    {
        static readonly List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        bool started;

        public void Invoke(string methodName, float time) { invokes.Add((this, methodName, Time.time + time)); }

        public static void print(object message) { Debug.Log(message); }

        void Call(string methodName)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
                method.Invoke(this, null);
        }

        internal static void CancelAllInvokes() { invokes.Clear(); }

        internal static void RunFrame()
        {
            MonoBehaviour[] behaviours = FindObjectsOfType<MonoBehaviour>();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => GameObject.live.Contains(b.gameObject)))
                behaviour.Call("Update");
            // A level loaded by one of them drops the rest.
            foreach (var invoke in invokes.Where(i => i.time <= Time.time).OrderBy(i => i.time).ToList())
                if (invokes.Remove(invoke))
                    invoke.target.Call(invoke.method);
        }
    }

    public static class PlayerLoop
    {
        // Runs one frame of the given length.
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Input.NextFrame();
            MonoBehaviour.RunFrame();
        }
    }

    public class BoxCollider : Component
    {
        // Distance along the ray to where it enters this axis-aligned box; none from inside it.
        internal float? Entry(Vector3 origin, Vector3 direction)
        {
            float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z };
            float[] c = { transform.position.x, transform.position.y, transform.position.z };
            // The box is the Transform's position and localScale alone, with a size of one:
            // rotation is ignored here, unlike Unity, where a BoxCollider's box turns with its
            // Transform and has its own center and size.
            float[] h = { transform.localScale.x / 2, transform.localScale.y / 2, transform.localScale.z / 2 };
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (d[i] == 0)
                {
                    if (System.Math.Abs(o[i] - c[i]) > h[i])
                        return null;
                    continue;
                }
                float t1 = (c[i] - h[i] - o[i]) / d[i], t2 = (c[i] + h[i] - o[i]) / d[i];
                enter = System.Math.Max(enter, System.Math.Min(t1, t2));
                exit = System.Math.Min(exit, System.Math.Max(t1, t2));
            }
            return enter >= 0 && enter <= exit ? enter : (float?)null;
        }
    }

    public struct RaycastHit
    {
        public BoxCollider collider;
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, maxDistance);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            direction = direction * (1 / direction.magnitude);
            float nearest = maxDistance;
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
            {
                float? distance = box.Entry(origin, direction);
                if (distance <= nearest)
                {
                    nearest = distance.Value;
                    hitInfo.collider = box;
                }
            }
            return hitInfo.collider != null;
        }
    }

    public class Material
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Color GetColor(string name) { Color color; colors.TryGetValue(name, out color); return color; }
        public void SetColor(string name, Color value) { colors[name] = value; }

        public Vector2 GetTextureOffset(string name) { Vector2 offset; offsets.TryGetValue(name, out offset); return offset; }
        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
    }

    public class MeshRenderer : Component
    {
        public Material material { get; set; } = new Material();
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    /// <summary>
    /// Only these keys exist here, numbered in order from None, unlike Unity's KeyCode, whose
    /// values follow character codes, so a cast number means something different from Unity.
    /// </summary>
    public enum KeyCode { None, W, S, A, D, UpArrow, DownArrow, LeftArrow, RightArrow }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static bool wentDown;

        public static bool anyKeyDown { get; private set; }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }

        // The host's keyboard: a key that goes down makes anyKeyDown true in the next frame.
        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
                wentDown |= held.Add(key);
            else
                held.Remove(key);
        }

        internal static void NextFrame()
        {
            anyKeyDown = wentDown;
            wentDown = false;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max) { return random.Next(min, max); }
    }

    public static class Debug
    {
        public static void Log(object message) { System.Console.Error.WriteLine(message); }
    }

    public static class Application
    {
        public static int loadedLevel { get; private set; }

        // The host's code that builds the level with a given index.
        public static System.Action<int> levelBuilder;

        public static void LoadLevel(int index)
        {
            GameObject.live.Clear();
            MonoBehaviour.CancelAllInvokes();
            loadedLevel = index;
            levelBuilder(index);
        }
    }
}
