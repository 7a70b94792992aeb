/*
 * Toggles TalveTroManager's exploreImgTrans indicator for an explored object. The indicator is
 * shown when the object leaves view and hidden when it comes back with world z at or above 0. It
 * is shown if the object comes back with negative z, and hidden when the object is destroyed.
 */
using UnityEngine;

public class ExploreTarget : MonoBehaviour
{
    public bool isExplored;   //是否被探索过
    // Start is called before the first frame update
    void Start()
    {

    }
    private void OnBecameInvisible()
    {
        if (isExplored)
        {
            TalveTroManager.instance?.exploreImgTrans.gameObject.SetActive(true);
        }
    }
    private void OnBecameVisible()
    {
        if (isExplored)
        {
            if (transform.position.z >= 0)
            {
                TalveTroManager.instance?.exploreImgTrans.gameObject.SetActive(false);
            }
            else
            {
                TalveTroManager.instance?.exploreImgTrans.gameObject.SetActive(true);
            }
        }
    }
    private void OnDestroy()
    {
        if (TalveTroManager.instance?.exploreImgTrans != null)
        {
            TalveTroManager.instance?.exploreImgTrans.gameObject.SetActive(false);
        }
    }
}
