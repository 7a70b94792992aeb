/*
 * Starts the device location service, waits for it, and converts the fix with
 * ConvertGPS.Gpsgps84_To_Gcj02. The two coordinate parts and the altitude are shown in three Text
 * fields. StartGPS stops with a tip panel if location is disabled, if initialization passes 20
 * seconds, or if the status is Failed. Update rewrites the labels every frame from the stored
 * strings and the live altitude.
 */
using System.Collections;
using GMap.NET.Util;
using UnityEngine;
using UnityEngine.UI;

public class GetGPS : MonoBehaviour
{
	string lat; // 纬度：lat
	string lon; // 经度：long
	string Coordinate;

	public Text latText; // 纬度：lat
	public Text lonText; // 经度：long
	public Text haiba;

	private const float EARTH_RADIUS = 6.37101e+06f;

	void Start()
	{
		latText.text = "经度：";
		lonText.text = "纬度：";
		haiba.text = "海拔:";
		StartCoroutine(StartGPS ());
	}

	// Update is called once per frame
	void Update()
	{
		latText.text = "经度：" + lat;
		lonText.text = "纬度：" + lon;
        haiba.text = "海拔:" + Input.location.lastData.altitude.ToString();
	}

	// 定位
	public IEnumerator StartGPS()
	{
		// 等待定位允许
		if (!Input.location.isEnabledByUser)
		{
			Debug.Log("请启用GPS定位");
            PanelMgr.instance.OpenPanel<Tips>("","请启用GPS定位");
            yield break;
		}
		
		// Desired accuracy and update distance are both 10 metres.
		Input.location.Start(10.0f,10.0f);
		
		// Polls once a second, at most 20 times.
		int maxWait = 20;
		while (Input.location.status == LocationServiceStatus.Initializing && maxWait > 0)		
		{			
			yield return new WaitForSeconds(1);			
			maxWait--;		
		}

		if (maxWait < 1)
		{
			Debug.Log("GPS服务超时");
            PanelMgr.instance.OpenPanel<Tips>("", "GPS服务超时");
            yield break;
		}

		if (Input.location.status == LocationServiceStatus.Failed)		
		{			
			Debug.Log("无法确定设备位置");
            PanelMgr.instance.OpenPanel<Tips>("", "无法确定设备位置");
            yield break;
		}

        PanelMgr.instance.OpenPanel<Tips>("", "获取信息");

        // 访问当前位置			
        Debug.Log("N:" + Input.location.lastData.latitude + " ;E:" + Input.location.lastData.longitude);
        Debug.Log(" Time:" + Input.location.lastData.timestamp);

        Coordinate = ConvertGPS.Gpsgps84_To_Gcj02(Input.location.lastData.latitude, Input.location.lastData.longitude);

        // The converted string is split at its last '|': the part before goes to lat and the part
        // after goes to lon.
        lat = Coordinate.Substring(0, Coordinate.LastIndexOf("|"));
        lon = Coordinate.Substring(Coordinate.LastIndexOf("|") + 1);
        latText.text = "经度：" + lat;
        lonText.text = "纬度：" + lon;
        haiba.text = "海拔:" + Input.location.lastData.altitude.ToString();
        Debug.Log(lat + ":::" + lon);
        yield return new WaitForSeconds(1f);
    }

    // 停止定位服务
    private void StopGPS()
	{
		Input.location.Stop();
	}
}
