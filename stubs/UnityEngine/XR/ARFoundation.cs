// Stand-in for AR Foundation (the device's AR session): planes are detected in front of the camera shortly after the scene starts, and a tap raycasts onto them.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.XR.ARSubsystems;

namespace UnityEngine.XR.ARSubsystems
{
    [Flags]
    public enum TrackableType
    {
        None = 0, PlaneWithinPolygon = 1, PlaneWithinBounds = 2, PlaneWithinInfinity = 4, PlaneEstimated = 8,
        Planes = PlaneWithinPolygon | PlaneWithinBounds | PlaneWithinInfinity | PlaneEstimated, FeaturePoint = 16, All = 255
    }
}

namespace UnityEngine.XR.ARFoundation
{
    public class ARTrackable : MonoBehaviour { }

    public class ARPlane : ARTrackable
    {
        public Vector2 size = new Vector2(2, 2);
        public Vector3 center => transform.position;
    }

    public struct ARRaycastHit
    {
        public Pose pose { get; internal set; }
        public float distance { get; internal set; }
        public TrackableType hitType { get; internal set; }
    }

    public struct ARPlanesChangedEventArgs
    {
        public List<ARPlane> added { get; internal set; }
        public List<ARPlane> updated { get; internal set; }
        public List<ARPlane> removed { get; internal set; }
    }

    public struct TrackableCollection<T> : IEnumerable<T>
    {
        readonly List<T> items;

        internal TrackableCollection(List<T> items) { this.items = items; }

        public int count => items?.Count ?? 0;
        public IEnumerator<T> GetEnumerator() => (items ?? new List<T>()).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ARPlaneManager : MonoBehaviour
    {
        public GameObject planePrefab;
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
            GameObject go = planePrefab != null ? Instantiate(planePrefab) : new GameObject("ARPlane");
            go.name = "ARPlane";
            go.transform.position = from.position + from.forward * 1.5f + Vector3.down;
            ARPlane plane = go.GetComponent<ARPlane>();
            planes.Add(plane);
            Engine.Print("[ar] plane detected");
            planesChanged?.Invoke(new ARPlanesChangedEventArgs { added = new List<ARPlane> { plane }, updated = new List<ARPlane>(), removed = new List<ARPlane>() });
        }
    }

    public class ARRaycastManager : MonoBehaviour
    {
        /// <summary>A touch hits the tapped plane, or the first detected one.</summary>
        public bool Raycast(Vector2 screenPoint, List<ARRaycastHit> hitResults, TrackableType trackableTypes = TrackableType.All)
        {
            hitResults.Clear();
            ARPlaneManager.planes.RemoveAll(p => p == null);
            if (ARPlaneManager.planes.Count == 0) return false;
            ARPlane hit = ARPlaneManager.planes[0];
            GameObject tapped = Input.currentTap;
            if (tapped != null && tapped.GetComponentNoAdd(typeof(ARPlane)) is ARPlane p) hit = p;
            hitResults.Add(new ARRaycastHit { pose = new Pose(hit.transform.position, hit.transform.rotation), hitType = TrackableType.PlaneWithinPolygon });
            return true;
        }
    }

    public class ARSession : MonoBehaviour { }
    public class ARSessionOrigin : MonoBehaviour { public Camera camera; }
}
