/*
 * Fills one debris row from a DebrisConfig. Each call looks up the Img, Count and Name children,
 * takes the sprite from the shared Shop atlas by DebrisID, and shows the raw amount and name.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ToolKitDebrisItem : MonoBehaviour
{
    int toolId;
    int count;
    Image toolImg;
    Text countText;
    Text name;
    void Start()
    {

    }
    public void UpdateToolKitItem(DebrisConfig data)
    {
        toolImg = transform.Find("Img").GetComponent<Image>();
        countText = transform.Find("Count").GetComponent<Text>();
        name = transform.Find("Name").GetComponent<Text>();
        toolId =data.DebrisID;
        toolImg.sprite = AtlasData.Instance.shopAtlas.GetSprite(data.DebrisID.ToString());
        countText.text = data.Amount.ToString();
        name.text = data.Name;
    }

}
