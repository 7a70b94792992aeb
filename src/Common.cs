/*
 * Shared static map from integer keys to GameObjects that lasts for the whole process.
 */
using System.Collections.Generic;
using UnityEngine;

public class Common
{
    public static Dictionary<int, GameObject> minicamAnimDic = new Dictionary<int, GameObject>();
}
