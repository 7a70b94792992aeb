// The stand-in player's own controls, for the start (example/) and the tests: settings, the scene registry, frames and the console's hands.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Where Debug.Log, scene loads and the stand-ins' notes are printed.</summary>
        public static TextWriter Out = Console.Out;

        /// <summary>The phone's platform (Application.platform).</summary>
        public static RuntimePlatform Platform = RuntimePlatform.Android;

        /// <summary>The data folder: Application.persistentDataPath and the PlayerPrefs file.</summary>
        public static string DataPath = Path.Combine(Directory.GetCurrentDirectory(), "data");

        /// <summary>The device's position, given to Input.location and the phone's location callbacks.</summary>
        public static float Latitude = 34.7920f, Longitude = 113.5471f;
        public static string Areacode = "410102";

        public static int ScreenWidth = 1080, ScreenHeight = 1920;

        /// <summary>Called once a frame after Update, for stand-ins that run on the frame clock (tweens, the phone's timers).</summary>
        public static event Action OnFrame
        {
            add => Runtime.FrameUpdaters += value;
            remove => Runtime.FrameUpdaters -= value;
        }

        public static void Print(string line)
        {
            lock (Runtime.outputLock)
            {
                Out.WriteLine(line);
                Out.Flush();
            }
        }

        /// <summary>Runs an action on the main thread at the start of the next frame.</summary>
        public static void Post(Action action) => Runtime.Post(action);

        public static void RegisterScene(string name, Action build) => Runtime.sceneBuilders[name] = build;

        public static void RegisterPrefab(string path, Action<GameObject> build) => Resources.builders[path] = build;

        /// <summary>Adds a component as the scene holds it: its null serialized GameObject, component and asset fields get blank objects.</summary>
        public static T AddSceneComponent<T>(GameObject go) where T : Component => (T)AddSceneComponent(go, typeof(T));

        public static Component AddSceneComponent(GameObject go, Type type)
        {
            Component c = go.AddComponent(type);
            foreach (System.Reflection.FieldInfo f in Cloner.SerializedFields(type))
            {
                if (f.GetValue(c) != null) continue;
                Type ft = f.FieldType;
                object blank = null;
                if (ft == typeof(GameObject))
                {
                    blank = Runtime.CreateChild(f.Name, go.transform).gameObject;
                }
                else if (typeof(Component).IsAssignableFrom(ft))
                {
                    Type concrete = GameObject.ConcreteType(ft);
                    if (concrete != null) blank = Runtime.CreateChild(f.Name, go.transform).gameObject.AddComponent(concrete);
                }
                else if (typeof(Object).IsAssignableFrom(ft) && !ft.IsAbstract)
                {
                    blank = Resources.Blank(f.Name, ft);
                }
                if (blank != null) f.SetValue(c, blank);
            }
            return c;
        }

        public static void LoadFirstScene(string name) => Runtime.ActivateScene(name);

        public static void Frame() => Runtime.Frame();

        public static string ActiveScene => Runtime.activeScene.name;

        /// <summary>The root objects of the active scene, then those kept across scenes.</summary>
        public static IEnumerable<GameObject> Roots() => Runtime.RootObjects();

        /// <summary>A touch on an object in the next frame: Input reports a press and Physics.Raycast hits that object.</summary>
        public static void Tap(GameObject target) => Input.pendingTap = target;

        /// <summary>A key press in the next frame (the phone's back key is Escape).</summary>
        public static void Key(KeyCode key) => Input.pendingKey = key;

        /// <summary>A UI drag from one object onto another: the drag events go to the first, the drop to the second,
        /// and while they run Physics.Raycast hits the object under the pointer, as the renderer would.</summary>
        public static void Drag(GameObject from, GameObject to)
        {
            EventSystems.PointerEventData data = new EventSystems.PointerEventData(EventSystems.EventSystem.current)
            {
                pointerDrag = from,
                pointerPress = from,
                pointerEnter = to,
                pointerCurrentRaycast = new EventSystems.RaycastResult { gameObject = to, worldPosition = to.transform.position },
                position = new Vector2(ScreenWidth / 2f, ScreenHeight / 2f),
                dragging = true
            };
            Input.raycastOverride = to;
            try
            {
                foreach (Component c in from.components.ToArray()) (c as EventSystems.IBeginDragHandler)?.OnBeginDrag(data);
                foreach (Component c in from.components.ToArray()) (c as EventSystems.IDragHandler)?.OnDrag(data);
                data.dragging = false;
                foreach (Component c in to.components.ToArray()) (c as EventSystems.IDropHandler)?.OnDrop(data);
                foreach (Component c in from.components.ToArray()) (c as EventSystems.IEndDragHandler)?.OnEndDrag(data);
            }
            catch (Exception e)
            {
                Runtime.LogException(e);
            }
            finally
            {
                Input.raycastOverride = null;
            }
        }

        public static string Clipboard { get => GUIUtility.systemCopyBuffer; set => GUIUtility.systemCopyBuffer = value; }

        /// <summary>The components of an object, the console's way to read what it shows.</summary>
        public static IList<Component> ComponentsOf(GameObject go) => go.components.AsReadOnly();

        /// <summary>Finds a child without creating it.</summary>
        public static Transform FindChild(Transform t, string name) => t.FindChildNoCreate(name);

        public static IList<Transform> ChildrenOf(Transform t) => t.children.AsReadOnly();

        /// <summary>What a script's OnGUI would draw now (labels and buttons), or null when it has none.</summary>
        public static IList<string> GuiTextOf(Component c)
        {
            if (!(c is MonoBehaviour mb) || !mb.awoken || !Runtime.HasMethod(mb, "OnGUI")) return null;
            GUI.shown.Clear();
            Runtime.Call(mb, "OnGUI");
            return GUI.shown.ToArray();
        }
    }
}
