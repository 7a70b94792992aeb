/*
 * Lets a toolbar item icon be dragged. While the icon is held, ToolKit shows the item's details.
 * On release the icon returns to its start and the details are hidden. If a main-camera ray
 * through the release point hits a collider, the hit point becomes ToolKit.toolPos and the item is
 * used.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 道具栏拖拽物
/// </summary>
public class UIDragImg : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    //道具ID
    public int id;
    //拖拽开始的位置
    private Vector3 startPos;

    public void OnBeginDrag(PointerEventData eventData)
    {
        startPos = transform.position;
        //按住道具时显示道具明细
        ToolKit.instance.SetProbInfo(id, true);
    }

    public void OnDrag(PointerEventData eventData)
    {
        //图标跟随手指
        transform.position = eventData.position;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        //无论是否拖到场景中，图标都回到原位
        transform.position = startPos;
        ToolKit.instance.SetProbInfo(id, false);
        //松手处射线检测，拖到场景中就在该位置放置食物
        RaycastHit hit;
        // A release over empty space or UI with nothing behind it uses nothing.
        if (Physics.Raycast(TalveTroRoot.instance.mainCam.ScreenPointToRay(eventData.position), out hit))
        {
            ToolKit.instance.toolPos = hit.point;
            ToolKit.instance.UseTool(id);
        }
    }
}
