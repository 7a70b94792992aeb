/*
 * Keeps an on-screen marker (Tips) for a world object. Each LateUpdate writes the camera distance,
 * with two decimals, into the marker's text. When the object's viewport position lies within 5% of
 * an edge or beyond it, the marker is shown clamped to that edge; otherwise it is hidden. A
 * repeating two-second check destroys both object and marker once the object's name is no longer a
 * mapID in PlayerData.Instance.locationgolist.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LocationGoodsInfo : MonoBehaviour
{
    /// <summary>
    /// Each instance's Start overwrites this, so it refers to the last instance started.
    /// </summary>
    public static LocationGoodsInfo intance = null;
    public string goodID = "";
    public string goodClass = "";
    public string Longitude = "";
    public string Latitude = "";

    bool ishave;
    bool isCheck;
    Vector3 Pos;
    float distance;

    public GameObject Tips;
    void Start()
    {
        intance = this;
        ishave = false;
        isCheck = true;
        distance = Vector3.Distance(this.transform.position, Camera.main.transform.position);
        this.Tips.transform.Find("Text").GetComponent<Text>().text = distance.ToString("#0.00") + "米";

    }

    void LateUpdate()
    {
        // The coroutine clears isCheck at once and sets it again only after a passing check, so at
        // most one check is pending at a time.
        if (isCheck)
        {
            StartCoroutine(UpdateLoactionInfo());
        }
        distance = Vector3.Distance(this.transform.position, Camera.main.transform.position);
        this.Tips.transform.Find("Text").GetComponent<Text>().text = distance.ToString("#0.00") + "米";

        Pos = Camera.main.WorldToViewportPoint(this.gameObject.transform.position);
        // Each edge test shows the marker before clamping. A clamped value equals exactly 0.05 or
        // 0.95, so the strict test at the end fails and the marker stays visible.
        if (Pos.x <= 0.05f)
        {

            Pos.x = 0.05f;
            this.Tips.SetActive(true);
        }
        if (Pos.x >= 0.95f)
        {

            this.Tips.SetActive(true);
            Pos.x = 0.95f;
        }
        if (Pos.y <= 0.05f)
        {

            this.Tips.SetActive(true);
            Pos.y = 0.05f;
        }
        if (Pos.y >= 0.95f)
        {

            this.Tips.SetActive(true);
            Pos.y = 0.95f;
        }
        // Maps viewport 0..1 to an offset around the parent's centre; for example, x 0.05 gives
        // (0.05-0.5)*1080 = -486. A negative z means the object is behind the camera, so x is
        // mirrored and y is pinned to -960, the value y 0 would give.
        if (Pos.z >= 0)
        {
            this.Tips.transform.localPosition = new Vector3((Pos.x - 0.5f) * 1080, (Pos.y - 0.5f) * 1920, 0);

        }
        else
        {
            this.Tips.transform.localPosition = new Vector3(-(Pos.x - 0.5f) * 1080, -960, 0);
        }
        if (Pos.x > 0.05f && Pos.x < 0.95f && Pos.y > 0.05f && Pos.y < 0.95f)
        {
            this.Tips.SetActive(false);
        }
    }

    IEnumerator UpdateLoactionInfo()
    {
        isCheck = false;
        ishave = false;
        yield return new WaitForSeconds(2);
        // An empty list ends the check by destroying the marker as well as the object.
        if (PlayerData.Instance.locationgolist.Count < 1)
        {
            Destroy(this.Tips);
            Destroy(this.gameObject);
            yield break;
        }

        for (int i = 0; i < PlayerData.Instance.locationgolist.Count; i++)
        {
            if (transform.name == PlayerData.Instance.locationgolist[i].mapID)
            {
                ishave = true;
                break;
            }
        }
        if (!ishave)
        {
            Destroy(this.Tips);
            Destroy(this.gameObject);
            yield break;
        }
        isCheck = true;
    }


    void OnGUI()
    {

    }

}
