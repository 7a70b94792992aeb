/*
 * Places an item's marker horizontally from the gyro reading and the angle between the player
 * position and the item's coordinates. It also removes the item once its name leaves
 * PlayerData.Instance.locationlist. Start parses Longitude and Latitude into place and positions
 * the marker once. FixedUpdate then repositions it every physics step and starts a one-second
 * membership check whenever the previous one has passed. UpdateGoodsPosition reads
 * TalveTroManager.myposition as a two-element array ordered like place, so it must be set before
 * Start runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LocationItem : MonoBehaviour
{
    /// <summary>
    /// Each instance's Start overwrites this, so it holds the last instance started.
    /// </summary>
    public static LocationItem intance = null;
    public int index;
    public string goodID = "";
    public string goodClass = "";
    public string Longitude = "";
    public string Latitude = "";

    float[] place;
    float[] location;
    bool ishave;
    bool isCheck;

    void Start()
    {
        intance = this;
        ishave = false;
        isCheck = true;
        // float.Parse throws on an empty or non-numeric string, so Longitude and Latitude must be
        // filled before Start.
        place = new float[] { float.Parse(Longitude), float.Parse(Latitude) };
        UpdateGoodsPosition();
    }

    void FixedUpdate()
    {
        UpdateGoodsPosition();
        // The coroutine clears isCheck immediately and restores it only when the item is still
        // listed, so checks never overlap.
        if (isCheck)
        {
            StartCoroutine(UpdateLoactionInfo());
        }
    }

    IEnumerator UpdateLoactionInfo()
    {
        isCheck = false;
        ishave = false;
        yield return new WaitForSeconds(1);
        // This runs after the wait, so an item survives up to a second after leaving the list.
        if (PlayerData.Instance.locationlist.Count < 1)
        {
            Destroy(this.gameObject);
            yield break;
        }

        for (int i = 0; i < PlayerData.Instance.locationlist.Count; i++)
        {
            if (transform.name == PlayerData.Instance.locationlist[i].mapID)
            {
                ishave = true;
                break;
            }
        }
        if (!ishave)
        {
            Destroy(this.gameObject);
            yield break;
        }
        isCheck = true;
    }

    public void UpdateGoodsPosition()
    {
        location = TalveTroManager.myposition;
        // This is the z component of the gyro attitude quaternion. The branches below split its
        // range at 0 and ±0.5, scaling by 180 inside that band and by 300 beyond it.
        float x = Input.gyro.attitude.z;
        float pos = 0;
        // An unsigned angle in degrees, 0 to 180, between the location-to-place direction and
        // (0,1). Because it carries no side, the coordinate comparisons below choose between four
        // formula sets.
        float A = Vector2.Angle(new Vector2(place[0], place[1]) - new Vector2(location[0], location[1]), new Vector2(0, 1));

        // Example: with x 0.3 and A 30, x*180 is 54 > 30, so pos = (54-30)/54 * Screen.width/2,
        // about 240 at width 1080. If x is below -0.8 no inner branch matches, so pos stays 0.
        if (location[0] > place[0] && location[1] <= place[1])//象限
        {
            if (x >= 0 && x <= 0.5f)
            {
                if (x * 180 > A)
                {
                    pos = (x * 180 - A) / (x * 180) * Screen.width / 2;

                }
                else if (x * 180 < A)
                {
                    pos = -((A - x * 180) / (90 - x * 180)) * Screen.width / 2;
                }
                else
                {
                    pos = 0;
                }
            }
            else if (x >= -0.8f && x < 0)
            {
                if (x < -0.5f)
                {
                    if (-(x + 0.5f) * 300 > A)
                    {
                        // Screen.width / 2 - 30 pins the marker 30 pixels inside a screen edge.
                        // Screen.width / 2 is integer division, so an odd width rounds down.
                        pos = -(Screen.width / 2 - 30);
                    }
                    else
                    {
                        pos = Screen.width / 2 - 30;
                    }
                }
                else
                {
                    pos = -(Screen.width / 2 - 30);
                }


            }
            else if (x > 0.5f)
            {
                pos = ((x - 0.5f) * 300 + 90 - A) / ((x - 0.5f) * 300 + 90) * Screen.width / 2;
            }
            // Only x comes from the formulas; this branch and the next two reset y and z to 0.
            transform.localPosition = new Vector3(pos, 0, 0);
        }
        else if (location[0] <= place[0] && location[1] <= place[1])
        {
            if (x >= 0 && x <= 0.5f)
            {
                pos = (x * 180 + A) / (x * 180 + 90) * Screen.width / 2;
            }
            else if (x >= -0.5f && x < 0)
            {
                if (-x * 180 <= A)
                {
                    pos = (A + x * 180) / (90 + x * 180) * Screen.width / 2;
                }
                else if (-x * 180 > A)
                {
                    pos = -((-x * 180 - A) / (-x * 180)) * Screen.width / 2;
                }
            }
            else if (x < -0.5f)
            {
                // Example: with x -0.7, -(x+0.5)*300 + 90 is 150. With A 100, pos = -(150-100)/150
                // * Screen.width/2, a sixth of the width to the left.
                pos = -(-(x + 0.5f) * 300 + 90 - A) / (-(x + 0.5f) * 300 + 90) * Screen.width / 2;
            }
            else if (x > 0.5f)
            {
                pos = Screen.width / 2 - 30;
            }
            transform.localPosition = new Vector3(pos, 0, 0);
        }
        else if (location[0] <= place[0] && location[1] >= place[1])
        {
            if (x >= 0 && x <= 0.5f)
            {
                if (x * 180 >= 180 - A)
                {
                    pos = -(Screen.width / 2 - 30);
                }
                else
                {
                    pos = Screen.width / 2 - 30;
                }
            }
            else if (x >= -0.5f && x < 0)
            {
                pos = (A + x * 180) / A * Screen.width / 2;
            }
            else if (x < -0.5f)
            {
                if (-(x + 0.5f) * 300 + 90 >= A)
                {
                    pos = -(-(x + 0.5f) * 300 + 90 - A) / (-(x + 0.5f) * 300 + 90) * Screen.width / 2;
                }
                else
                {
                    pos = (A - (-(x + 0.5f) * 300 + 90)) / (180 - (-(x + 0.5f) * 300 + 90)) * Screen.width / 2;
                }
            }
            else if (x > 0.5f)
            {
                pos = -(360 - (90 + (x - 0.5f) * 300) - A) / (90 + (90 - (x - 0.5f) * 300)) * Screen.width / 2;
            }
            transform.localPosition = new Vector3(pos, 0, 0);

        }
        else if (location[0] > place[0] && location[1] >= place[1])
        {
            if (x >= 0 && x <= 0.5f)
            {
                pos = -(Screen.width / 2 - 30);
            }
            else if (x >= -0.5f && x < 0)
            {
                pos = -(Screen.width / 2 - 30);
            }
            else if (x < -0.5f)
            {
                pos = Screen.width / 2 - 30;
            }
            else if (x > 0.5f)
            {
                if ((x - 0.5f) * 300 + 90 <= A)
                {
                    pos = -(A - ((x - 0.5f) * 300 + 90)) / (180 - ((x - 0.5f) * 300 + 90)) * Screen.width / 2;
                }
                else
                {
                    pos = ((x - 0.5f) * 300 + 90 - A) / ((x - 0.5f) * 300 + 90) * Screen.width / 2;
                }
            }
            // Only this branch lifts the marker by index. For example, index 2 puts it at y 500.
            transform.localPosition = new Vector3(pos, index * 100 + 300, 0);
        }
    }

}
