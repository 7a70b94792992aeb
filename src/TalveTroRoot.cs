/*
 * Drives the scene's objects: it keeps a static instance, spawns the player's deployed animal,
 * wild animals and food, and turns taps on scene objects into actions on TalveTroManager and other
 * panels. Start sends the first-entry notice or shows a no-pet tip, opens TalveTroManager, then
 * calls UpdateOutAnim. Food arrives through UpdateFoods after a random delay. In AR mode it is
 * placed near the camera; otherwise it goes to a fixed or random spot near the origin. Update
 * reacts only while TalveTroManager shows the Friend or ToolKit panel, raycasting each tap and
 * branching on the hit collider's tag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using LitJson;

public class TalveTroRoot : MonoBehaviour
{
    public static TalveTroRoot instance;
    /// <summary>
    /// dogTrans parents spawned animals, and otherTrans parents spawned food.
    /// </summary>
    public Transform dogTrans,otherTrans;
    Vector3 pos;
    string dogstatus;
    /// <summary>
    /// The player's deployed animal instance; it is destroyed and replaced each time the animal is
    /// respawned.
    /// </summary>
    public Transform myAnim;
    /// <summary>
    /// Set by Update on tapping a collectible: false for one under a parent named Location, true
    /// for one under Other.
    /// </summary>
    public bool isLocation;
    public Camera mainCam;
    public Transform EasyAR_Setup;
    public Transform SurfaceTarget;
    // Start is called before the first frame update
    void Start()
    {
        instance = this;

        // When TalveTroScene is 0, only the first-entry notice is sent to the server. The "no pets
        // yet" tip is shown only on later entries.
        if(PlayerData.Instance.PlayerFirstInfo.TalveTroScene == 0)
        {
            //首次进山海引导
            if(PlayerData.Instance.GuidanceConfig.IsFirstEnterScene)
            {
                UpdateEnterSHScene();
            }
        }
        else
        {
            if (PlayerData.Instance.AnimInfos.Count < 1)
            {
                PanelMgr.instance.OpenPanel<Tips>("", "亲爱的御兽师，您现在还没有宠物哦！可以在交易行获得宠物幼崽哦！");
            }
        }

        // The TalveTroManager panel is opened before UpdateOutAnim. Spawning and Update read
        // TalveTroManager.instance.
        PanelMgr.instance.OpenPanel<TalveTroManager>();
        UpdateOutAnim();
    }
    public void UpdateEnterSHScene()
    {
        var js = new EnterTalveTroScene();
        string msg = JsonMapper.ToJson(js);
        WSManager.instance.Send(msg);
    }
    public void UpdateFoods()
    {
        // The int overload of Random.Range gives a whole-second delay from 60 to 199.
        StartCoroutine(StartCreateFood(UnityEngine.Random.Range(60, 200)));
    }

    IEnumerator StartCreateFood(float time)
    {
        yield return new WaitForSeconds(time);
        if (Global.Smode == ScenceMode.AR)
        {
            CreatFoodPrefab(2001001);          
        }
        else
        {
            CreatModesFoodPrefab(2001001);
        }
    }
    public void CreatExplorePrefab(int exploreId) 
    {
        // Only IDs 100010 to 100013 spawn anything; other IDs are ignored.
        if (exploreId >= 100010 && exploreId < 100014)
        {
            Vector3 pos;
            if(Global.Smode == ScenceMode.Camera)
            {
                pos = new Vector3(0,0,0);
            }
            else
            {
                pos = GetDogRandomPos(mainCam.transform);
            }
            // The prefab name comes from AnimTypeList, looked up by the explore ID, not from the
            // ID itself.
            GameObject obj = Instantiate(Resources.Load<GameObject>("Animals/" + PlayerData.Instance.AnimTypeList[exploreId]), pos, Quaternion.EulerRotation(0, 180, 0));
            // Marking it as not the player's lets Update's animCollider branch act on it when
            // tapped within 5 units.
            obj.GetComponent<AnimalAI>().isMyAnim = false;
            obj.GetComponent<AnimalAI>().capturedType = CapturedType.Location;
            obj.transform.parent = dogTrans;
            TalveTroManager.instance.targetTrans = obj.transform;
            // The stored explore ID is the spawn ID with a digit 1 appended, so 100012 becomes
            // 1000121.
            TalveTroManager.instance.exploreId = int.Parse(exploreId.ToString() + "1");
        }
    }
    public void CreatFoodPrefab(int exploreId) 
    {
        // The range check accepts only 2001001, the ID that StartCreateFood passes.
        if (exploreId >= 2001001 && exploreId < 2001002)
        {
            Vector3 pos = GetFoodRandomPos(mainCam.transform);
            GameObject obj = Instantiate(Resources.Load<GameObject>("Foods/" + exploreId), pos, Quaternion.identity);
            obj.GetComponentInChildren<ExploreTarget>().isExplored = true;
            obj.transform.parent = otherTrans;
            TalveTroManager.instance.targetTransF = obj.transform;
            TalveTroManager.instance.exploreId = exploreId;
            // targetTransF and exploreId are set before StartUpExplore is called, so it starts
            // with this food as its target.
            TalveTroManager.instance.StartUpExplore();
        }
    }
    public void CreatModesFoodPrefab(int exploreId)
    {
        if (exploreId >= 2001001 && exploreId < 2001002)
        {
            Vector3 pos;
            if(PlayerData.Instance.isFirstCatch)
            {
                // On the first catch, food goes to a fixed spot 0.9 units along negative z; later
                // food lands at a random x and z within ±1.
                pos = new Vector3(0,0.1f,-0.9f);
            }
            else
            {
                pos = new Vector3(Random.Range(-1f,1f),0.1f,Random.Range(-1f,1f));
            }
            
            GameObject obj = Instantiate(Resources.Load<GameObject>("Foods/" + exploreId), pos, Quaternion.identity);
            obj.GetComponentInChildren<ExploreTarget>().isExplored = true;
            obj.transform.parent = otherTrans;
            TalveTroManager.instance.targetTransF = obj.transform;
            TalveTroManager.instance.exploreId = exploreId;
            TalveTroManager.instance.StartUpExplore();
        }
    }
    /// <summary>
    /// 状态出战加载动物特效
    /// </summary>
    public void UpdateOutAnim()
    {
        int idAnimal = 0;
        // If several animals are marked Athome, the last one in the list wins; 0 means none is
        // out, and nothing changes.
        for (int i = 0; i < PlayerData.Instance.AnimInfos.Count; i++)
        {
            if (PlayerData.Instance.AnimInfos[i].Athome)
            {
                
                idAnimal = PlayerData.Instance.AnimInfos[i].IDAnim;
            }
        }
            
        if (idAnimal == 0) return;
        if (myAnim != null)
        {
            // The previous instance is removed before spawning, so repeated calls keep a single
            // deployed animal in myAnim.
            Destroy(myAnim.gameObject);
        }
        Vector3 pos;
        if(Global.Smode == ScenceMode.Camera)
        {
            pos = new Vector3(0,0,0);
        }
        else
        {
            pos = GetDogRandomPos(mainCam.transform);
        }
        GameObject obj = Instantiate(Resources.Load<GameObject>("Animals/" + idAnimal), pos, Quaternion.EulerRotation(0, 180, 0));
        obj.GetComponent<AnimalAI>().isMyAnim = true;
        obj.transform.parent = dogTrans;
        myAnim = obj.transform;
    }
    /// <summary>
    /// 状态出战加载动物特效
    /// </summary>
    public void UpdateAnimCoteState()
    {
        int idAnimal = 0;
        for (int i = 0; i < PlayerData.Instance.AnimInfos.Count; i++)
        {
            if (PlayerData.Instance.AnimInfos[i].Athome)
            {
                idAnimal = PlayerData.Instance.AnimInfos[i].IDAnim;
            }
        }
        
        // Clears every child of dogTrans, including wild animals from CreatExplorePrefab. If
        // dogTrans is already empty, the method returns without spawning anything.
        if(dogTrans.transform.childCount >0)
        {
            foreach (Transform item in dogTrans)
            {
                Destroy(item.gameObject);
            }
        }
        else
        {
            return;
        }
        if (idAnimal == 0) return;
        if (myAnim != null)
        {
            Destroy(myAnim.gameObject);
        }
        Vector3 pos;
        if(Global.Smode == ScenceMode.Camera)
        {
            pos = new Vector3(0,0,0);
        }
        else
        {
            pos = GetDogRandomPos(mainCam.transform);
        }
        GameObject obj = Instantiate(Resources.Load<GameObject>("Animals/" + idAnimal), pos, Quaternion.identity);
        obj.GetComponent<AnimalAI>().isMyAnim = true;
        // Unlike UpdateOutAnim, this spawn uses identity rotation and sets the child ExploreTarget
        // to not explored.
        obj.GetComponentInChildren<ExploreTarget>().isExplored = false;
        obj.transform.parent = dogTrans;
        myAnim = obj.transform;
    }
    private Vector3 GetDogRandomPos(Transform cameraPos)
    {
        // Rejection sampling: x within ±1 of the camera, z from 0.2 to camera z + 2, height equal
        // to the camera's, retried until under 5 units away. With the camera at (0, 1.5, 0), every
        // sample lies within about 2.24 units, so the first one is accepted.
        while (true)
        {
            float x = UnityEngine.Random.Range(cameraPos.position.x - 1f, cameraPos.position.x + 1f);
            float z = UnityEngine.Random.Range(0.2f, cameraPos.position.z + 2);
            Vector3 pos = new Vector3(x, cameraPos.position.y, z);
            if (Vector3.Distance(pos, cameraPos.position) < 5f)
            {
                return pos;
               

            }
        }

    }
     private Vector3 GetFoodRandomPos(Transform cameraPos)
    {
        // Same sampling as GetDogRandomPos, used for food placement.
        while (true)
        {
            float x = UnityEngine.Random.Range(cameraPos.position.x - 1f, cameraPos.position.x + 1f);
            float z = UnityEngine.Random.Range(0.2f, cameraPos.position.z + 2);
            Vector3 pos = new Vector3(x, cameraPos.position.y - 0f, z);
            if (Vector3.Distance(pos, cameraPos.position) < 5f)
            {
                return pos;
            }
        }

    }

    // Update is called once per frame
    void Update()
    {
        // Taps are handled only while the Friend or ToolKit panel is current; under any other
        // panel, scene objects do nothing here.
        if(TalveTroManager.instance.currentPanel == TalveTroManager.CurentPanel.Friend || TalveTroManager.instance.currentPanel == TalveTroManager.CurentPanel.ToolKit)
        {
            if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
            {
                RaycastHit objHit;
                if (Physics.Raycast(mainCam.ScreenPointToRay(Input.mousePosition), out objHit))
                {
                    // The UI check runs only after the ray has hit something. It passes the
                    // fingerId for touches and -1 for the mouse, and a tap over UI is dropped.
                    if (EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1))
                    {
                        UnityEngine.Debug.Log("当前触摸在UI上");
                        return;
                    }
                    else
                    {
                        
                        if (objHit.collider.tag == "Food" || objHit.collider.tag == "Suipian")
                        {
                            // Collectibles are told apart by their parent's name. Location items
                            // need the camera within 5 units and carry their goods data into
                            // GetGoods.
                            if(objHit.transform.parent.name == "Location")
                            {
                                isLocation = false;
                                if(Vector3.Distance(mainCam.transform.position,objHit.transform.position) <= 5)
                                {
                                    PanelMgr.instance.OpenPanel<GetGoods>();
                                    // GetGoods.instance is filled right after OpenPanel, from the
                                    // LocationGoodsInfo on the hit object.
                                    GetGoods.instance.mapID = objHit.transform.name;
                                    GetGoods.instance.goodID = objHit.transform.GetComponent<LocationGoodsInfo>().goodID;
                                    GetGoods.instance.Longitude = objHit.transform.GetComponent<LocationGoodsInfo>().Longitude;
                                    GetGoods.instance.Latitude = objHit.transform.GetComponent<LocationGoodsInfo>().Latitude;
                                    GetGoods.instance.goodClass = objHit.transform.GetComponent<LocationGoodsInfo>().goodClass;
                                    
                                    TalveTroManager.instance.targetTrans = objHit.transform;
                                }
                                else
                                {
                                    PanelMgr.instance.OpenPanel<ShowTips>("","距离有点远，请再走近一些！");
                                }
                                
                            }
                            else if(objHit.transform.parent.name == "Other")
                            {
                                // Items under Other open GetGoods without a distance check and are
                                // handed over through targetTransF instead of targetTrans.
                                PanelMgr.instance.OpenPanel<GetGoods>();
                                isLocation = true;
                                TalveTroManager.instance.targetTransF = objHit.transform;
                            }
                           
                        }
                        else if(objHit.collider.tag == "animCollider")
                        {
                            // Only animals not owned by the player react. The hit collider sits on
                            // a child, so the AnimalAI and the capture target are its parent.
                            if(objHit.transform.parent.GetComponent<AnimalAI>().isMyAnim == false)
                            {
                                if(Vector3.Distance(mainCam.transform.position,objHit.transform.position) <= 5)
                                {
                                    TalveTroManager.instance.targetTrans = objHit.transform.parent;
                                    // Disabling the box collider stops later tap raycasts from
                                    // hitting this animal again.
                                    objHit.transform.GetComponent<BoxCollider>().enabled = false;
                                    TalveTroManager.instance.OnZhuaBuBtnClick();
                                }
                                else
                                {
                                    PanelMgr.instance.OpenPanel<ShowTips>("","距离有点远，请再走近一些！");
                                }
                                
                            }
                            
                        }
                        else if (objHit.collider.tag == "jiaoyihang")
                        {
                            UnityEngine.Debug.Log("我点着交易行了");
                            TalveTroManager.instance.OpenSHJYH();
                        }
                        
                    }
                    
                }
                
            }
        }
    }
}
