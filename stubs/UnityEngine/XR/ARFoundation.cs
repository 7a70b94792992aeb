// Stand-in for AR Foundation (the device's AR session): planes are detected in front of the camera shortly after the scene starts, and a tap raycasts onto them.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.XR.ARSubsystems;

namespace UnityEngine.XR.ARSubsystems
{
    [Flags]
    public enum TrackableType { None = 0, PlaneWithinPolygon = 1, PlaneWithinBounds = 2 }
}

namespace UnityEngine.XR.ARFoundation
{
    public class ARPlane : MonoBehaviour { }

    public struct ARRaycastHit
    {
        public Pose pose { get; internal set; }
    }

    public struct ARPlanesChangedEventArgs
    {
        public List<ARPlane> added { get; internal set; }
    }

    public struct TrackableCollection<T> : IEnumerable<T>
    {
        readonly List<T> items;

        internal TrackableCollection(List<T> items) { this.items = items; }

        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Finds one plane a second after it starts running, 1.5 m in front of the camera and 1 m below it; nothing while disabled.</summary>
    public class ARPlaneManager : MonoBehaviour
    {
        public event Action<ARPlanesChangedEventArgs> planesChanged;
        internal static readonly List<ARPlane> planes = new List<ARPlane>();
        float startedAt = -1;

        public TrackableCollection<ARPlane> trackables
        {
            get
            {
                planes.RemoveAll(p => p == null);
                return new TrackableCollection<ARPlane>(new List<ARPlane>(planes));
            }
        }

        void Update()
        {
            if (startedAt < 0) startedAt = Time.time;
            planes.RemoveAll(p => p == null);
            if (planes.Count > 0 || Time.time - startedAt < 1f) return;
            Camera cam = Camera.main;
            Transform from = cam != null ? cam.transform : transform;
            GameObject go = new GameObject("ARPlane");
            go.transform.position = from.position + from.forward * 1.5f + Vector3.down;
            ARPlane plane = go.AddComponent<ARPlane>();
            planes.Add(plane);
            Engine.Print("[ar] plane detected");
            planesChanged?.Invoke(new ARPlanesChangedEventArgs { added = new List<ARPlane> { plane } });
        }
    }

    public class ARRaycastManager : MonoBehaviour
    {
        /// <summary>A touch hits the tapped plane, or else the first one detected.</summary>
        public bool Raycast(Vector2 screenPoint, List<ARRaycastHit> hitResults, TrackableType trackableTypes)
        {
            hitResults.Clear();
            List<ARPlane> planes = ARPlaneManager.planes;
            planes.RemoveAll(p => p == null);
            if (planes.Count == 0) return false;
            ARPlane hit = planes[0];
            GameObject tapped = Input.currentTap;
            if (tapped != null && tapped.GetComponentNoAdd(typeof(ARPlane)) is ARPlane p) hit = p;
            hitResults.Add(new ARRaycastHit { pose = new Pose(hit.transform.position, hit.transform.rotation) });
            return true;
        }
    }

    public class ARSession : MonoBehaviour { }
    public class ARSessionOrigin : MonoBehaviour { public Camera camera; }
}
