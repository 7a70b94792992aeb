// Stand-in for UnityEngine.Input, Physics, Camera and LayerMask: a console tap is a touch this frame that raycasts onto the tapped object; a console key is a key press this frame.
using System;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None = 0, Escape = 27, Space = 32, Return = 13, A = 97, C = 99, Mouse0 = 323 }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
        public Vector2 deltaPosition;
        public int tapCount;
    }

    public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }

    public struct LocationInfo
    {
        public float latitude;
        public float longitude;
        public float altitude;
        public float horizontalAccuracy;
        public double timestamp;
    }

    public class LocationService
    {
        LocationServiceStatus state = LocationServiceStatus.Stopped;

        /// <summary>
        /// Always true here, and Start goes straight to Running, while Unity passes through
        /// Initializing and may end in Failed.
        /// </summary>
        public bool isEnabledByUser => true;
        public LocationServiceStatus status => state;

        /// <summary>The position the start's settings give.</summary>
        public LocationInfo lastData => new LocationInfo
        {
            latitude = Engine.Latitude,
            longitude = Engine.Longitude,
            horizontalAccuracy = 5,
            timestamp = (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds
        };

        public void Start() => state = LocationServiceStatus.Running;
        public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters) => Start();
        public void Stop() => state = LocationServiceStatus.Stopped;
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Quaternion attitude => Quaternion.identity;
    }

    public static class Input
    {
        internal static GameObject pendingTap;
        internal static GameObject currentTap;
        internal static GameObject raycastOverride;
        internal static KeyCode pendingKey;
        static KeyCode currentKey;
        static readonly LocationService locationService = new LocationService();
        static readonly Gyroscope gyroscope = new Gyroscope();

        internal static void BeginFrame()
        {
            currentTap = pendingTap;
            pendingTap = null;
            currentKey = pendingKey;
            pendingKey = KeyCode.None;
        }

        internal static void EndFrame()
        {
            currentTap = null;
            currentKey = KeyCode.None;
        }

        public static bool GetMouseButtonDown(int button) => button == 0 && currentTap != null;
        public static bool GetMouseButton(int button) => button == 0 && currentTap != null;
        /// <summary>
        /// Up events, held keys and axes always read false or zero in this stub; only the down
        /// state of a console tap or key is seen.
        /// </summary>
        public static bool GetMouseButtonUp(int button) => false;
        public static int touchCount => currentTap != null ? 1 : 0;

        public static Touch GetTouch(int index)
        {
            if (currentTap == null || index != 0) throw new ArgumentException("Index out of bounds.");
            return new Touch { fingerId = 0, phase = TouchPhase.Began, position = mousePosition, tapCount = 1 };
        }

        /// <summary>
        /// Always the screen centre here, whatever was tapped.
        /// </summary>
        public static Vector3 mousePosition => new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        public static bool GetKeyDown(KeyCode key) => key != KeyCode.None && key == currentKey;
        public static bool GetKey(KeyCode key) => false;
        public static bool GetKeyUp(KeyCode key) => false;
        public static float GetAxis(string axisName) => 0f;
        public static LocationService location => locationService;
        public static Gyroscope gyro => gyroscope;
        public static bool multiTouchEnabled { get; set; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Rigidbody rigidbody => collider != null ? collider.gameObject.GetComponent<Rigidbody>() : null;
    }

    public static class Physics
    {
        /// <summary>No renderer here: the ray hits the object the console tapped this frame.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            GameObject target = Input.raycastOverride ?? Input.currentTap;
            if (target == null || !target.activeInHierarchy) return false;
            hitInfo.collider = target.GetComponent<Collider>();
            hitInfo.point = target.transform.position;
            hitInfo.distance = Vector3.Distance(ray.origin, target.transform.position);
            return true;
        }

        /// <summary>
        /// Unlike Unity, maxDistance and layerMask are ignored, and the ray's direction plays no
        /// part.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray, out hitInfo);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) => Raycast(ray, out hitInfo);
    }

    public struct LayerMask
    {
        public int value;

        /// <summary>
        /// Unlike Unity, which gives -1 for an undefined layer name, any name other than Default
        /// maps to a layer from 8 to 31 taken from its string hash.
        /// </summary>
        public static int NameToLayer(string layerName) => layerName == "Default" ? 0 : 8 + Math.Abs(layerName.GetHashCode() % 24);
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public int cullingMask = -1;
        public float depth;
        public Color backgroundColor = Color.black;

        public static Camera main
        {
            get
            {
                // Unity's Camera.main gives only an enabled camera tagged MainCamera, else null;
                // this stub falls back to the first enabled camera it walks.
                Camera any = null;
                foreach (GameObject go in Runtime.AllSceneObjects())
                {
                    if (!go.activeInHierarchy) continue;
                    Camera c = go.GetComponentNoAdd(typeof(Camera)) as Camera;
                    if (c == null || !c.enabled) continue;
                    if (go.tag == "MainCamera") return c;
                    if (any == null) any = c;
                }
                return any;
            }
        }

        public float aspect => (float)Screen.width / Screen.height;

        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 vp = new Vector3(pos.x / Screen.width, pos.y / Screen.height, 1);
            float h = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            Vector3 local = new Vector3((vp.x * 2 - 1) * h * aspect, (vp.y * 2 - 1) * h, 1);
            return new Ray(transform.position, transform.rotation * local);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            if (Math.Abs(local.z) < 1e-5f) return new Vector3(0.5f, 0.5f, 0);
            return new Vector3(0.5f + local.x / (local.z * h * aspect) / 2, 0.5f + local.y / (local.z * h) / 2, local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 vp = WorldToViewportPoint(position);
            return new Vector3(vp.x * Screen.width, vp.y * Screen.height, vp.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 pos) => ScreenPointToRay(pos).GetPoint(pos.z);
    }
}
