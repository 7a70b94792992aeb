/*
 * Message data for an item at a location: Lid, Itemid, Count, and coordinates kept as strings.
 */
using UnityEngine;

public class GetLocationItem
{
    public string MessageName = "GetLocationItem";

    public int Lid { get; set; }
    public int Itemid { get; set; }
    public int Count { get; set; }
    public string Longitude { get; set; }//经度
    public string Latitude { get; set; }//纬度
}
