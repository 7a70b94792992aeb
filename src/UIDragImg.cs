using UnityEngine;

/// <summary>
/// 道具栏拖拽物
/// </summary>
public class UIDragImg : MonoBehaviour
{
    //道具ID
    public int id;
}
