/*
 * Recycle messages: a config query, and RecycleGoods naming an ID, a DogID and a Count.
 */
using UnityEngine;

public class GetRecycleConfig
{
    public static string MessageName = "GetRecycleConfig";
}

public class RecycleGoods
{
    public static string MessageName = "RecycleGoods";
    public int ID;
    public int DogID;
    public int Count;
}
