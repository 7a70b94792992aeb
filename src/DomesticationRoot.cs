/*
 * Scene root for domestication. On Start it stores itself as the static instance, opens the
 * DomesticationManager panel and spawns the model of the animal marked at home. UpdateOutAnim can
 * be called again to replace that model.
 */
using DG.Tweening;
using LitJson;
using UnityEngine;


public class DomesticationRoot : MonoBehaviour {

    public static DomesticationRoot instance;

    public Transform myAnim;
    public Transform animTrans;

    public Transform BallsParents;

    // Use this for initialization
    void Start () {
        instance = this;
        PanelMgr.instance.OpenPanel<DomesticationManager>("");

        UpdateOutAnim();
    }

    public void UpdateOutAnim()
    {

        int IDAnim = 0;
        // If several animals are marked Athome, the last one in the list wins. If none is marked,
        // IDAnim stays 0 and the current model is kept.
        for (int i = 0; i < PlayerData.Instance.AnimInfos.Count; i++)
        {
            if (PlayerData.Instance.AnimInfos[i].Athome)
            {
                IDAnim = PlayerData.Instance.AnimInfos[i].IDAnim;
            }
        }

        if (IDAnim == 0)
            return;

        if (myAnim != null)
        {
            Destroy(myAnim.gameObject);
        }

        Vector3 pos = new Vector3(-10.2f, -0.66f, 10);
        GameObject an1 = Instantiate(Resources.Load<GameObject>("Animals/" + IDAnim), pos, Quaternion.identity);
        // Multiplies the prefab's own scale by 3.9 on each axis. AnimalAI is then disabled, and a
        // DomesticationContore is added only if one is missing.
        an1.transform.localScale = new Vector3(an1.transform.localScale.x *3.9f, an1.transform.localScale.y * 3.9f, an1.transform.localScale.z * 3.9f);

        an1.GetComponent<AnimalAI>().enabled = false;
        if (an1.GetComponent<DomesticationContore>() == null)
        {
            an1.AddComponent<DomesticationContore>();
        }
        an1.GetComponentInChildren<ExploreTarget>().isExplored = false;
        an1.transform.parent = animTrans;
        myAnim = an1.transform;

    }

    // Update is called once per frame
    void Update () {
		
	}
}
