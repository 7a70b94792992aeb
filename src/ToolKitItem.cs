/*
 * Fills one bag row from a BagConfig. It loads the icon from Resources at
 * TextureUI/icon/{GoodsID}, shows the count in uses rather than units, and adds a draggable copy
 * of the icon carrying the goods ID.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
public class ToolKitItem : MonoBehaviour
{
    int toolId;
    int count;
    Image toolImg;
    Text countText;
    Text name;
    void Start()
    {

    }
    public void UpdateToolKitItem(BagConfig data)
    {
        toolImg = transform.Find("Img").GetComponent<Image>();
        countText = transform.Find("Count").GetComponent<Text>();
        name = transform.Find("Name").GetComponent<Text>();
        toolId = data.GoodsID;
        toolImg.sprite = Resources.Load("TextureUI/icon/"+ data.GoodsID, typeof(Sprite)) as Sprite;
        // Counts uses of Buff units, rounded up. For example, Amount 7 and Buff 3 give ceil(2.33)
        // = 3.
        countText.text =Mathf.CeilToInt((float)data.Amount/(float)data.Buff).ToString();
        name.text = data.Name;
       
        CreatDragObj();
    }
    //自定义拖拽物
    public void CreatDragObj()
    {
        // Each call adds another copy of the icon, with UIDragImg tagged by toolId.
        var tempImg = Instantiate(toolImg.gameObject, transform);
        tempImg.AddComponent<UIDragImg>().id= toolId;
    }

}
