/*
 * Location update data with latitude, longitude, altitude and area code, all kept as strings.
 */
using UnityEngine;

public class UpdateLocation
{
    public string MessageName = "UpdateLocation";
    public string Latitude { get; set; }//纬度字符串
    public string Longitude { get; set; }//经度
    public string Altitude { get; set; }//高度
    public string Areacode { get; set; }//地区编码
}
