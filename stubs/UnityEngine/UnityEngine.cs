// Unity 引擎的替身（stand-in）：不是 Unity，只按 src/ 的脚本调用到的成员写成，
// 另加宿主所需的 Engine：在代码中建场景、跑帧、清掉旧场景。
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // 宿主：代替 Unity 跑帧
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>(); // 场景中的物体
        internal static List<Component> components = new List<Component>(); // 按加入先后的组件
        private static List<(MonoBehaviour behaviour, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        private static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        private static float now; // 开场以来的秒数

        // 清掉旧场景
        public static void clear()
        {
            objects.Clear();
            components.Clear();
            invokes.Clear();
            started.Clear();
            now = 0;
            Application.quitAsked = false;
        }

        // 跑一帧：seconds 为距上一帧的秒数，click 为这一帧鼠标左键按下处的屏幕坐标
        public static void step(float seconds, Vector3? click = null)
        {
            Time.deltaTime = seconds;
            now += seconds;
            Input.mouseDown = click.HasValue;
            Input.mousePosition = click ?? Input.mousePosition;

            List<MonoBehaviour> behaviours = components.OfType<MonoBehaviour>().Where(b => b.gameObject.activeInHierarchy).ToList();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (started.Add(behaviour))
                {
                    call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                call(behaviour, "Update");
            }
            foreach (var due in invokes.FindAll(i => i.time <= now))
            {
                invokes.Remove(due);
                call(due.behaviour, due.method);
            }
        }

        internal static void invoke(MonoBehaviour behaviour, string method, float delay)
        {
            invokes.Add((behaviour, method, now + delay));
        }

        private static void call(MonoBehaviour behaviour, string method)
        {
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            behaviour.GetType().GetMethod(method, flags)?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public class GameObject
    {
        public string name;
        public Transform transform;
        private bool activeSelf = true;
        private List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
            transform = AddComponent<Transform>();
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Only sets the flag; Unity also calls OnEnable or OnDisable on the object's scripts.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            Engine.components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        // 同 Unity：只找激活的物体
        public static GameObject Find(string name)
        {
            return Engine.objects.Find(o => o.name == name && o.activeInHierarchy);
        }
    }

    public class Component
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        public Transform parent;
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        // 世界坐标：父物体的位置加上本地位置
        public Vector3 position
        {
            // Only sums positions up the parent chain; Unity also applies each parent's rotation
            // and scale, which this stub ignores.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set
            {
                Vector3 origin = parent == null ? default : parent.position;
                localPosition = new Vector3(value.x - origin.x, value.y - origin.y, value.z - origin.z);
            }
        }
    }

    public class MonoBehaviour : Component
    {
        // time 秒之后调用本脚本的方法 methodName 一次
        public void Invoke(string methodName, float time)
        {
            Engine.invoke(this, methodName, time);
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

        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public struct Vector3Int
    {
        public int x, y, z;

        public Vector3Int(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    // 正交摄像机，屏幕大小固定
    public class Camera : Component
    {
        public float orthographicSize = 5; // 屏幕高度的一半对应的世界长度
        public int pixelWidth => 800;
        public int pixelHeight => 600;

        /// <summary>
        /// Returns the first Camera ever added, whatever its tag; Unity's Camera.main returns an
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.components.OfType<Camera>().FirstOrDefault();

        private float worldPerPixel => 2 * orthographicSize / pixelHeight;

        // 屏幕中心对着摄像机的位置
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3(eye.x + (position.x - pixelWidth / 2f) * worldPerPixel, eye.y + (position.y - pixelHeight / 2f) * worldPerPixel, eye.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3(pixelWidth / 2f + (position.x - eye.x) / worldPerPixel, pixelHeight / 2f + (position.y - eye.y) / worldPerPixel, position.z - eye.z);
        }
    }

    // 这一帧宿主送来的鼠标
    public static class Input
    {
        internal static bool mouseDown;
        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButtonDown(int button)
        {
            // Only the left button can report a press here; Unity also reports the right (1) and
            // middle (2) buttons.
            return button == 0 && mouseDown;
        }
    }

    public static class Debug
    {
        // Unity 的日志：写到控制台的错误流
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        // 不含 max
        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Receives the host's whole gap between frames with no cap; Unity limits deltaTime by
        /// Time.maximumDeltaTime.
        /// </summary>
        public static float deltaTime { get; internal set; }
    }

    public static class Application
    {
        public static bool quitAsked { get; internal set; } // 宿主据此结束

        public static void Quit()
        {
            quitAsked = true;
        }
    }

    public class AudioClip
    {
        public string name;
        public float length { get; }

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    // 没有声卡：音源只记下在不在放
    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // isPlaying stays true until Stop; in Unity it turns false once a non-looping clip
            // ends.
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
