/*
 * Places a marker image horizontally on screen from the gyroscope and the bearing between two 2D
 * points, stacking markers by index. UpdateGoodsPosition picks one of four branches from how
 * location compares to place, then a sub-branch from attitude z. It either scales an angle
 * difference to half the screen width or pins the image 30 pixels in from an edge. TestClick
 * passes a fixed location string to SDKManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class RefreshManager : MonoBehaviour {
    						
	public Transform locationParent;
	private GameObject locationItem;

	public static float[] myposition;
	
	// Use this for initialization
	void Start () {
        	
	}

	// Update is called once per frame
	void Update () {
        			
	}

	public void RefreshANewAnimalPos()
	{
        	        	        			    		
	}

	public Vector3 UpdateGoodsPosition(float[] place, float[] location, Transform image, int i)
	{
		float az = Input.gyro.attitude.z;
		// standb stays 0 when no sub-branch matches, for example az below -0.8 in the first
		// branch.
		float standb = 0;
		// Unsigned angle, 0 to 180 degrees, from (0,1) to place minus location; az is scaled by
		// 180 or 300 to compare with it.
		float juddleg = Vector2.Angle(new Vector2(place[0], place[1]) - new Vector2(location[0], location[1]), new Vector2(0, 1));
		if (location[0] > place[0] && location[1] <= place[1])
		{
			if (az >= 0 && az <= 0.5f)
			{
				if ((az) * 180f > juddleg)
				{
					// For example, az 0.25 gives 45; with juddleg 30, standb is 15/45 of half the
					// width, 180 on a 1080-wide screen. Equal angles give 0.
					standb = ((az) * 180f - juddleg) / ((az) * 180f) * Screen.width / 2;

				}
				else if ((az) * 180f < juddleg)
				{
					standb = -((juddleg - (az) * 180f) / (90f - (az) * 180f)) * Screen.width / 2;
				}
				else
				{
					standb = 0;
				}
			}
			else if (az >= -0.8f && az < 0)
			{
				if (az < -0.5f)
				{
					if ((-(az + 0.5f) * 300f) > juddleg)
					{
						// Edge values are Screen.width/2 - 30 with integer division, which is 510
						// on a 1080-wide screen.
						standb = -(Screen.width / 2 - 30);
					}
					else
					{
						standb = (Screen.width / 2 - 30);
					}
				}
				else
				{
					standb = -(Screen.width / 2 - 30);
				}
			}
			else if (az > 0.5f)
			{
				standb = (Screen.width / 2 - 30);
			}

		}
		else if (location[0] <= place[0] && location[1] <= place[1])
		{
			if (az >= 0 && az <= 0.5f)
			{
				standb = (Screen.width / 2 - 30);
			}
			else if (az >= -0.5f && az < 0)
			{
				if ((-az) * 180f <= juddleg)
				{
					standb = (juddleg + (az) * 180f) / (90f + (az) * 180f) * Screen.width / 2;
				}
				else if ((-az) * 180f > juddleg)
				{
					standb = -(((-az) * 180f - juddleg) / ((-az) * 180f)) * Screen.width / 2;
				}
			}
			else if (az < -0.5f)
			{
				standb = -(Screen.width / 2 - 30);
			}
			else if (az > 0.5f)
			{
				standb = (Screen.width / 2 - 30);
			}
		}
		else if (location[0] <= place[0] && location[1] >= place[1])
		{
			if (az >= 0 && az <= 0.5f)
			{
				if ((az * 180f >= (180f - juddleg)))
				{
					standb = -(Screen.width / 2 - 30); ;
				}
				else
				{
					standb = (Screen.width / 2 - 30);
				}
			}
			else if (az >= -0.5f && az < 0)
			{
				standb = (Screen.width / 2 - 30);
			}
			else if (az < -0.5f)
			{
				if (((-(az + 0.5f) * 300f) + 90f >= juddleg))
				{
					standb = -(((-(az + 0.5f) * 300f) + 90f - juddleg) / ((-(az + 0.5f) * 300f) + 90f)) * Screen.width / 2;
				}
				else
				{
					standb = ((juddleg - ((-(az + 0.5f) * 300f) + 90f)) / (180f - ((-(az + 0.5f) * 300f) + 90f)) * Screen.width / 2);
				}
			}
			else if (az > 0.5f)
			{
				standb = -(Screen.width / 2 - 30);
			}

		}
		else if (location[0] > place[0] && location[1] >= place[1])
		{
			if (az >= 0 && az <= 0.5f)
			{
				standb = -(Screen.width / 2 - 30);
			}
			else if (az >= -0.5f && az < 0)
			{
				standb = -(Screen.width / 2 - 30);
			}
			else if (az < -0.5f)
			{
				standb = (Screen.width / 2 - 30);
			}
			else if (az > 0.5f)
			{
				if ((az - 0.5f) * 300f + 90f <= juddleg)
				{
					standb = -((juddleg - ((az - 0.5f) * 300f + 90f)) / (180f - ((az - 0.5f) * 300f + 90f))) * Screen.width / 2;
				}
				else
				{
					standb = (((az - 0.5f) * 300f + 90f - juddleg) / ((az - 0.5f) * 300f + 90f)) * Screen.width / 2;
				}
			}
		}
		// The vertical offset is i times 60, so image i sits 60 units above image i-1 in its
		// parent's local space.
		image.transform.localPosition = new Vector3(standb, i*60, 0);
		return image.transform.localPosition;
	}


	public void TestClick()
	{
		SDKManager._instance.CallBackLocation("113.54712664247513,34.79206115693974,0,410102");
	}
}
