/*
 * Places a single prefab on a detected AR plane. On each frame with a touch down, it raycasts the
 * first touch against plane polygons or bounds. It spawns the prefab once at the first hit's pose,
 * then only moves it to later hit positions, keeping the spawn rotation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.XR.ARSubsystems;
using UnityEngine.XR.ARFoundation;

[RequireComponent(typeof(ARRaycastManager))]
public class AppController : MonoBehaviour
{
	public GameObject spawnPrefeb;
	static List<ARRaycastHit> Hits;
	ARRaycastManager mRaycastManager;
	GameObject spawnedObject;


	private void Start()
	{
		Hits = new List<ARRaycastHit>();
		mRaycastManager = GetComponent<ARRaycastManager>();
	}

	private void Update()
	{
		if(Input.touchCount == 0)
		{
			return;
		}
		Touch touch = Input.GetTouch(0);
		if(mRaycastManager.Raycast(touch.position,Hits,TrackableType.PlaneWithinPolygon | TrackableType.PlaneWithinBounds))
		{
			Pose pose = Hits[0].pose;
			if(spawnedObject == null)
			{
				spawnedObject = GameObject.Instantiate(spawnPrefeb, pose.position, pose.rotation);
			}
			else
			{
				spawnedObject.transform.position = pose.position;
			}
		}
	}
}
