// Stand-in for the Unity engine, which is not rebuilt: only the part of its API that src/, example/ and
// tests/ call, in its plainest working form, with the frame loop (Engine.Frame) that the host advances.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class HideInInspectorAttribute : Attribute
    {
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a) => a * -1;
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
    }

    // Only turns about z are used: the angles are kept as they are added.
    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion identity => new Quaternion();
    }

    public enum Space { World, Self }

    public struct Color
    {
        public float a;
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Random
    {
        static readonly System.Random tirage = new System.Random();

        public static float Range(float min, float max) => min + (float)tirage.NextDouble() * (max - min);
    }

    // The host sets the mouse; the button flags hold for one frame.
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool buttonDown, buttonUp;

        /// <summary>
        /// Only the left button is reported here; any other button gives false, unlike Unity, which
        /// reports buttons 1 and 2 as well.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && buttonDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && buttonUp;
    }

    // The scenes are laid out in screen units.
    public class Camera
    {
        public static Camera main = new Camera();

        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public class WaitForSeconds
    {
        public readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.transform.localScale = original.transform.localScale;
            // Only the object's own components are copied, not its children, unlike Unity, which
            // clones the whole hierarchy.
            foreach (Component component in original.components.Skip(1))
            {
                Component clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            Engine.Send(copy, "Awake");
            return copy;
        }

        // The object leaves the scene at the end of the frame.
        public static void Destroy(GameObject obj)
        {
            Engine.destroyed.Add(obj);
        }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        public bool activeSelf = true;
        internal bool destroyed;
        internal readonly List<Component> components = new List<Component>();

        // A new object joins the scene at its root, as in Unity.
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.roots.Add(transform);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            (component as MonoBehaviour)?.Send("Awake");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            // Only the flag changes: no OnEnable or OnDisable is sent, unlike Unity.
            activeSelf = value;
        }

        public static GameObject Find(string name) => Engine.Objects().FirstOrDefault(o => o.name == name);
    }

    // Positions are world positions: a parent's move does not carry its children.
    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation;
        internal Transform parent;
        internal readonly List<Transform> children = new List<Transform>();

        internal List<Transform> Siblings => parent == null ? Engine.roots : parent.children;

        public void Translate(Vector3 translation)
        {
            position += translation;
        }

        public void Rotate(float x, float y, float z, Space relativeTo)
        {
            // relativeTo is ignored and the angles are simply added; Unity composes the turn as a
            // rotation in the given space.
            rotation.eulerAngles += new Vector3(x, y, z);
        }

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p)
        {
            Siblings.Remove(this);
            parent = p;
            Siblings.Add(this);
        }

        public void SetAsLastSibling()
        {
            SetParent(parent);
        }
    }

    public class RectTransform : Transform
    {
    }

    public class CircleCollider2D : Component
    {
        public float radius;
        internal readonly HashSet<CircleCollider2D> touching = new HashSet<CircleCollider2D>();
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    // No sound device: the clips started are kept for the host to show.
    public class AudioSource : Component
    {
        public static readonly List<AudioClip> played = new List<AudioClip>();
        public AudioClip clip;

        public void Play()
        {
            played.Add(clip);
        }

        public void Play(ulong delay)
        {
            // The delay is ignored and the clip is recorded at once, unlike Unity, which starts it
            // after that many samples.
            Play();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Resume(this, routine);
        }

        // Unity's messages are called by name, private or public.
        internal void Send(string message, object argument = null)
        {
            MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { argument });
        }
    }

    // The host's side: the scene's root objects and the frame loop that calls the scripts.
    public static class Engine
    {
        public static readonly List<Transform> roots = new List<Transform>();
        public static event Action update;
        internal static readonly List<GameObject> destroyed = new List<GameObject>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, double at)> routines = new List<(MonoBehaviour, IEnumerator, double)>();
        static double time;

        // Takes an object out of the scene, to serve as a prefab for Instantiate.
        public static GameObject Prefab(GameObject o)
        {
            roots.Remove(o.transform);
            return o;
        }

        // The active objects of the scene in drawing order: children after their parent.
        public static List<GameObject> Objects()
        {
            List<GameObject> objects = new List<GameObject>();
            void Add(Transform t)
            {
                if (t.gameObject.activeSelf)
                {
                    objects.Add(t.gameObject);
                    t.children.ForEach(Add);
                }
            }
            roots.ForEach(Add);
            return objects;
        }

        internal static void Send(GameObject o, string message, object argument = null)
        {
            o.components.OfType<MonoBehaviour>().ToList().ForEach(b => b.Send(message, argument));
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                routines.Add((owner, routine, time + (routine.Current is WaitForSeconds w ? w.seconds : 0)));
            }
        }

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            time += deltaTime;
            List<GameObject> objects = Objects();
            List<MonoBehaviour> behaviours = objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started).ToList())
            {
                b.started = true;
                b.Send("Start");
            }
            List<CircleCollider2D> colliders = objects.Select(o => o.GetComponent<CircleCollider2D>()).Where(c => c != null).ToList();
            Collisions(colliders);
            // Only OnMouseOver is sent, and only to the last collider drawn under the mouse; Unity
            // also sends OnMouseDown, OnMouseUp and OnMouseDrag.
            CircleCollider2D under = colliders.LastOrDefault(c => Distance(c.transform.position, Input.mousePosition) <= c.radius);
            if (under != null)
            {
                Send(under.gameObject, "OnMouseOver");
            }
            behaviours.ForEach(b => b.Send("Update"));
            update?.Invoke();
            foreach (var r in routines.Where(r => time >= r.at - 1e-6).ToList())
            {
                routines.Remove(r);
                Resume(r.owner, r.routine);
            }

            destroyed.ForEach(o => o.transform.Siblings.Remove(o.transform));
            destroyed.ForEach(o => Mark(o.transform));
            destroyed.Clear();
            if (SceneManager.pending != null)
            {
                string scene = SceneManager.pending;
                SceneManager.pending = null;
                if (SceneManager.scenes.TryGetValue(scene, out Action build))
                {
                    roots.ForEach(Mark);
                    roots.Clear();
                    build();
                }
                else
                {
                    Console.WriteLine($"Scene '{scene}' is unknown: the scene stays as it is.");
                }
            }
            routines.RemoveAll(r => r.owner.gameObject.destroyed);
            Input.buttonDown = Input.buttonUp = false;
        }

        static void Mark(Transform t)
        {
            t.gameObject.destroyed = true;
            t.children.ForEach(Mark);
        }

        static float Distance(Vector3 a, Vector3 b) => (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));

        // Two colliders that begin or stop overlapping tell both objects.
        static void Collisions(List<CircleCollider2D> colliders)
        {
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    CircleCollider2D a = colliders[i], b = colliders[j];
                    bool touches = Distance(a.transform.position, b.transform.position) < a.radius + b.radius;
                    if (touches == a.touching.Contains(b))
                    {
                        continue;
                    }
                    string message = touches ? "OnCollisionEnter2D" : "OnCollisionExit2D";
                    if (touches)
                    {
                        a.touching.Add(b);
                        b.touching.Add(a);
                    }
                    else
                    {
                        a.touching.Remove(b);
                        b.touching.Remove(a);
                    }
                    Send(a.gameObject, message, new Collision2D { gameObject = b.gameObject });
                    Send(b.gameObject, message, new Collision2D { gameObject = a.gameObject });
                }
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    // The host registers a builder for each scene name; the load happens at the end of the frame.
    public static class SceneManager
    {
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string pending;

        public static void LoadScene(string sceneName)
        {
            pending = sceneName;
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite overrideSprite;
        public Color color = new Color { a = 1 };
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text = "";
    }
}

namespace UnityEngine.Experimental.Rendering.LWRP
{
    public class Light2D : Component
    {
        public float intensity;
    }
}
