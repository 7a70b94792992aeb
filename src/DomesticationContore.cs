/*
 * Drives the animal in the lane game. During the Game state, a left click on a ground lane picks
 * one of three fixed target points, and the animal turns toward it and runs until close enough,
 * then returns to idle. Update handles the movement first and the click second, so a run already
 * started keeps going even after the shared state leaves Game.
 */
using BestHTTP.WebSocket;
using LitJson;
using UnityEngine;

public class DomesticationContore : MonoBehaviour
{
    public enum AnimalStatus
    {
        Idle,
        Feed,
        Follow,
        Run,
        Hunker,
        Grovel,
        Whirl,
        None
    }

    Vector3 targetPos;
    AnimalStatus animCurrentStatus;
    Animator anim;
    Coroutine nextAnimatorCountDown;
    /// <summary>
    /// Distance at which a run counts as arrived; AnimRunToTaget sets it to 0.1 for each new
    /// target.
    /// </summary>
    float stopDistance = 0;
    bool startRun = false;

    void Start()
    {
        anim = GetComponent<Animator>();
    }

    void Update()
    {
        if (startRun)
        {
            transform.LookAt(targetPos);
            if (Vector3.Distance(transform.position, targetPos) > stopDistance)
            {
                // At a fixed 3.2 units per second, a 60 fps frame moves about 0.053 units, less
                // than the 0.1 stop distance.
                transform.Translate(Vector3.forward * Time.deltaTime * 3.2f);
            }
            else
            {
                startRun = false;
                anim.Play("A_idle");
                animCurrentStatus = AnimalStatus.Idle;
            }
        }

        switch (DomesticationManager.instance.domStatus)
        {
            case DomesticationManager.DomesticatioStatus.Ready:
                break;
            case DomesticationManager.DomesticatioStatus.Game:
                if (Input.GetMouseButtonDown(0))
                {
                    RaycastHit hit;
                    // The ray reaches 100 units and only hits colliders on the dimian layer. Among
                    // those, only ones tagged PlayWay and named One, Two or Three set a target.
                    if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100f, 1 << LayerMask.NameToLayer("dimian")))
                    {
                        string name = "";
                        if (hit.collider.tag == "PlayWay")
                        {
                            name = hit.transform.name;
                            switch (name)
                            {
                                case "One":
                                    // The three lanes share y and z and sit 1.7 units apart on x,
                                    // at -11.9, -10.2 and -8.5.
                                    targetPos = new Vector3(-11.9f, -0.66f, 10f);
                                    AnimRunToTaget(targetPos);
                                    break;
                                case "Two":
                                    targetPos = new Vector3(-10.2f, -0.66f, 10f);
                                    AnimRunToTaget(targetPos);
                                    break;
                                case "Three":
                                    targetPos = new Vector3(-8.5f, -0.66f, 10f);
                                    AnimRunToTaget(targetPos);
                                    break;
                            }
                        }
                    }
                }
                break;
            case DomesticationManager.DomesticatioStatus.Fail:

                break;
            case DomesticationManager.DomesticatioStatus.Succesful:

                break;
        }
    }

    void AnimRunToTaget(Vector3 Pos)
    {
        startRun = true;
        animCurrentStatus = AnimalStatus.None;
        stopDistance = 0.1f;
        anim.Play("A_run");
    }
}
