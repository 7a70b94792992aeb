/*
 * Drives one pet's idle animation cycle, player-directed moves, feeding and following the camera,
 * all through one Animator. Update runs a small state machine in which each state starts a
 * NextAnimatorCountDown coroutine and switches at once to None. The coroutine later writes the
 * next state and fires its animator action. Movement goes through targetPos, stopDistance and
 * startRun: clicks, StartRun, FollowMe and Feed set them, and Update consumes them, returning the
 * state to Idle on arrival. UpdateAnimState turns hunger and health ratios into emoji, tips and
 * the isHealth flag that gates click-driven moves.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class AnimalAI : MonoBehaviour
{
    /// <summary>
    /// States of the cycle; None means a countdown is pending, and the switch in Update does
    /// nothing until the coroutine writes the next state.
    /// </summary>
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

    /// <summary>
    /// Its default value is Idle, so the first Update starts the cycle.
    /// </summary>
    private AnimalStatus animCurrentStatus;
    private bool isUpdate;
    private int random;
    private int time;
    private Animator anim;
    public bool isMyAnim;
    private bool isFeeding;
    /// <summary>
    /// Destination that Update walks to while startRun is true; in SLAM mode Start also uses the
    /// pet's spawn position as the base for the camera offset.
    /// </summary>
    private Vector3 targetPos;
    /// <summary>
    /// Arrival radius: 0.1 for ground clicks, 1 for wandering and the AR approach, 1 or 2 for
    /// following.
    /// </summary>
    private float stopDistance;
    private bool startRun;
    /// <summary>
    /// Pending countdown, stopped before any player-driven move, feed or follow so that it cannot
    /// later overwrite the new state.
    /// </summary>
    private Coroutine nextAnimatorCountDown;
    public bool isShowing;
    public int dogID;
    private int hunger;
    private Transform AnimState;
    /// <summary>
    /// False while the hunger ratio is at or below 0.3; while false, clicks re-run UpdateAnimState
    /// instead of moving the pet.
    /// </summary>
    private bool isHealth;
    private Vector3 offset;
    public CapturedType capturedType;

    void Start()
    {
        isHealth = true;
        anim = GetComponent<Animator>();
        AnimState = transform.Find("State").transform;
        if (isMyAnim)
        {
            UpdateAnimState();
            // The follow check first runs after 5 seconds and then every 5 seconds, only for the
            // player's own pet.
            InvokeRepeating("CheckIsFollow", 5, 5);
        }

        if (Global.Smode == ScenceMode.SLAM)
        {
            // SLAM mode puts the camera at a fixed spot and records its offset from the pet, which
            // LateUpdate then keeps.
            TalveTroRoot.instance.mainCam.transform.position = new Vector3(0,0.78f,-2.55f);
            targetPos = transform.position;
            offset = TalveTroRoot.instance.mainCam.transform.position - targetPos;
        }
    }

    private void UpdateAnimState()
    {
        AnimData currentAnimData = PlayerData.Instance.GetCurrentAnimData();
        hunger = currentAnimData.Starvation;
        // Ratio of Starvation to the type's MaxStarvation. For example, 25 of 100 gives 0.25,
        // which lands here: the hunger emoji and a tip show and isHealth is cleared. The max goes
        // through a string to become a float, so the division is not integer division.
        if (hunger / float.Parse(PlayerData.Instance.GetAnimTypeInfoFromID(currentAnimData.IDAnim).MaxStarvation.ToString()) <= 0.3f)
        {
            AnimState.Find("Emoji_Hunger").gameObject.SetActive(true);
            PanelMgr.instance.OpenPanel<ShowTips>("", "主人，我太饿啦，我要吃！吃!吃！");
            isHealth = false;
        }
        else if (hunger / float.Parse(PlayerData.Instance.GetAnimTypeInfoFromID(currentAnimData.IDAnim).MaxStarvation.ToString()) <= 0.6f)
        {
            isHealth = true;
            // Between 0.3 and 0.6 the pet may move again; the health emoji and tip show only if
            // Healthy/MaxHealth is at most 0.5, for example 40 of 100.
            if (currentAnimData.Healthy / float.Parse(PlayerData.Instance.GetAnimTypeInfoFromID(currentAnimData.IDAnim).MaxHealth.ToString()) <= 0.5f)
            {
                AnimState.Find("Emoji_Hunger").gameObject.SetActive(false);
                AnimState.Find("Emoji_health").gameObject.SetActive(true);
                PanelMgr.instance.OpenPanel<ShowTips>("", "主人，我生病了，只有吃饱了，或吃药，才能恢复健康！");
            }
            else
            {
                AnimState.Find("Emoji_Hunger").gameObject.SetActive(false);
                AnimState.Find("Emoji_health").gameObject.SetActive(false);
            }
        }
        else
        {
            // Above 0.6 both emoji are hidden, whatever the health value.
            AnimState.Find("Emoji_Hunger").gameObject.SetActive(false);
            AnimState.Find("Emoji_health").gameObject.SetActive(false);
        }
    }

    void LateUpdate()
    {
        if (Global.Smode == ScenceMode.SLAM)
        {
            // The lerp factor is deltaTime, so at 60 fps the camera closes about 1/60 of its gap
            // to the pet plus offset each frame.
            TalveTroRoot.instance.mainCam.transform.position = Vector3.Lerp(TalveTroRoot.instance.mainCam.transform.position, transform.position + offset, 1 * Time.deltaTime);
        }
    }

    void Update()
    {
        // Faces targetPos and walks forward at 1 unit per second until within stopDistance.
        if (startRun)
        {
            transform.LookAt(targetPos);
            if (Vector3.Distance(transform.position, targetPos) > stopDistance)
            {
                transform.Translate(Vector3.forward * Time.deltaTime * 1f);
            }
            else
            {
                // On arrival it forces idle and resets all five pose triggers so none set during
                // the run fires later; it then restarts the cycle at Idle.
                startRun = false;

                anim.Play("A_idle");
                anim.ResetTrigger("zhan2zuo");
				anim.ResetTrigger("zuo2zhan");
				anim.ResetTrigger("zuo2pa");
				anim.ResetTrigger("pa2zuo");
				anim.ResetTrigger("pa2zhan");

                animCurrentStatus = AnimalStatus.Idle;
            }
        }
		switch (animCurrentStatus)
		{
			case AnimalStatus.Idle:
				#region Idle
				// random is 0–99, and time is 3, 4 or 5 seconds because the integer Range excludes
				// the max. Values 0–29 lead to Run, 31–59 to Hunker, 61–79 to Idle again, and 30,
				// 60 and 80–99 to Whirl.
				random = UnityEngine.Random.Range(0, 100);
				time = UnityEngine.Random.Range(3, 6);
				if (random < 30)
				{
					nextAnimatorCountDown = StartCoroutine(NextAnimatorCountDown(time, AnimalStatus.Run));
				}
				else if (random > 30 && random < 60)
				{
					nextAnimatorCountDown = StartCoroutine(NextAnimatorCountDown(time, AnimalStatus.Hunker, () =>
					{
						anim.SetTrigger("zhan2zuo");
						anim.SetInteger("play", UnityEngine.Random.Range(1, 11));
					}));
				}
				else if (random > 60 && random < 80)
				{
					nextAnimatorCountDown = StartCoroutine(NextAnimatorCountDown(time, AnimalStatus.Idle));
				}
				else
				{
					nextAnimatorCountDown = StartCoroutine(NextAnimatorCountDown(time, AnimalStatus.Whirl, () =>
					{
						anim.SetBool("zhuanquan", true);
					}));
				}

				// Setting None right away keeps the switch from starting another countdown on
				// every frame.
				animCurrentStatus = AnimalStatus.None;
				#endregion
				break;
			case AnimalStatus.Run:
				#region Run
				// While isShowing the pet does not move and returns to Idle after 2 seconds;
				// otherwise StartRun starts a wander.
				if (isShowing)
				{
					nextAnimatorCountDown = StartCoroutine(NextAnimatorCountDown(2f, AnimalStatus.Idle));
				}
				else
				{
					StartRun();
				}
				animCurrentStatus = AnimalStatus.None;
				#endregion
				break;
			case AnimalStatus.Hunker:
				#region Hunker
				// Values 0–29 go to Idle with zuo2zhan, 31–59 go to Grovel with zuo2pa, and 30 and
				// 60–99 stay in Hunker with a new play value from 1 to 10.
				random = UnityEngine.Random.Range(0, 100);
				time = UnityEngine.Random.Range(3, 6);
				if (random < 30)
				{
					nextAnimatorCountDown = StartCoroutine(NextAnimatorCountDown(time, AnimalStatus.Idle, () =>
					{
						anim.SetTrigger("zuo2zhan");
					}));
				}
				else if (random > 30 && random < 60)
				{
					nextAnimatorCountDown = StartCoroutine(NextAnimatorCountDown(time, AnimalStatus.Grovel, () =>
					{
						anim.SetTrigger("zuo2pa");
						anim.SetInteger("play", UnityEngine.Random.Range(1, 11));
					}));
				}
				else
				{
					nextAnimatorCountDown = StartCoroutine(NextAnimatorCountDown(time, AnimalStatus.Hunker, () =>
					{
						anim.SetInteger("play", UnityEngine.Random.Range(1, 11));
					}));
				}

				animCurrentStatus = AnimalStatus.None;
				#endregion
				break;
			case AnimalStatus.Grovel:
				#region Grovel
				// Values 0–29 go to Idle with pa2zhan, 31–69 stay in Grovel with a new play value,
				// and 30 and 70–99 go to Hunker with pa2zuo.
				random = UnityEngine.Random.Range(0, 100);
				time = UnityEngine.Random.Range(3, 6);
				if (random < 30)
				{
					nextAnimatorCountDown = StartCoroutine(NextAnimatorCountDown(time, AnimalStatus.Idle, () =>
					{
						anim.SetTrigger("pa2zhan");
					}));
				}
				else if (random > 30 && random < 70)
				{
					nextAnimatorCountDown = StartCoroutine(NextAnimatorCountDown(time, AnimalStatus.Grovel, () =>
					{
						anim.SetInteger("play", UnityEngine.Random.Range(1, 11));
					}));
				}
				else
				{
					nextAnimatorCountDown = StartCoroutine(NextAnimatorCountDown(time, AnimalStatus.Hunker, () =>
					{
						anim.SetTrigger("pa2zuo");
						anim.SetInteger("play", UnityEngine.Random.Range(1, 11));
					}));
				}

				animCurrentStatus = AnimalStatus.None;
				#endregion
				break;
			case AnimalStatus.Whirl:
				#region Whirl
				// Whirl lasts 2 seconds; the action clears zhuanquan as the state returns to Idle.
				nextAnimatorCountDown = StartCoroutine(NextAnimatorCountDown(2, AnimalStatus.Idle, () =>
				{
					anim.SetBool("zhuanquan", false);
				}));

				animCurrentStatus = AnimalStatus.None;
				#endregion
                break;
		}

		#region 点击移动
		// Clicks are handled only on the game panel and only for the player's own pet; a press
		// over UI, or any press while feeding, ends Update here.
		if (TalveTroManager.instance.currentPanel == TalveTroManager.CurentPanel.GamePanel)
		{
            if (isMyAnim)
            {
                // Acts on a mouse press or on the start of the first touch.
                if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
                {
                    RaycastHit hit;

                    if (Physics.Raycast(TalveTroRoot.instance.mainCam.ScreenPointToRay(Input.mousePosition), out hit))
                    {
                        // Passes the first touch's fingerId for touch input and -1 for the mouse
                        // pointer.
                        if (EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1))
                        {//如果点击到了UI上
                            Debug.Log("当前触摸在UI上");
                            return;
                        }

                        if (isFeeding)
                        {
                            PanelMgr.instance.OpenPanel<Tips>("", "正在进食中。。。");
                            return;
                        }
                        // A ground hit walks the pet to the hit point and stops it within 0.1.
                        if (hit.collider.tag == "dimian")
                        {
                            if (isHealth)
                            {
                                targetPos = hit.point;
                                startRun = true;
                                // The countdown is stopped first so it cannot write a state
                                // mid-run. The zuo2zhan and pa2zhan triggers and a cleared
                                // zhuanquan take the animator out of its pose before A_run.
                                StopCoroutine(nextAnimatorCountDown);
                                animCurrentStatus = AnimalStatus.None;
                                anim.SetTrigger("zuo2zhan");
                                anim.SetTrigger("pa2zhan");
                                anim.SetBool("zhuanquan", false);
                                stopDistance = 0.1f;
                                anim.Play("A_run");
                            }
                            else
                            {
                                UpdateAnimState();
                            }
                        }
                        else if (hit.collider.tag == "dimianout")
                        {
                            PanelMgr.instance.OpenPanel<ShowTips>("", "该区域无法到达！");
                        }
                        else if (hit.collider.tag == "animCollider")
                        {
                            if (isHealth)
                            {
                                // Plays a sound about half the time (0–9999 below 5000): clip 2
                                // for Stage below 3, clip 3 otherwise.
                                if (UnityEngine.Random.Range(0, 10000) < 5000)
                                {
                                    if (PlayerData.Instance.GetCurrentAnimData().Stage < 3)
                                    {
                                        AudioManager.Instance.PlayOneSound(2);
                                    }
                                    else
                                    {
                                        AudioManager.Instance.PlayOneSound(3);
                                    }
                                }
                                if (Global.Smode == ScenceMode.AR)
                                {
                                    // In AR mode the pet walks toward the camera's x and z at its
                                    // own height and stops 1 unit away; in other modes this hit
                                    // only plays the sound.
                                    targetPos = new Vector3(TalveTroRoot.instance.mainCam.transform.position.x, this.transform.position.y, TalveTroRoot.instance.mainCam.transform.position.z);
                                    startRun = true;
                                    StopCoroutine(nextAnimatorCountDown);
                                    animCurrentStatus = AnimalStatus.None;
                                    anim.SetTrigger("zuo2zhan");
                                    anim.SetTrigger("pa2zhan");
                                    stopDistance = 1f;
                                    anim.Play("A_run");
                                }
                            }
                            else
                            {
                                UpdateAnimState();
                            }


                        }
                        else if (hit.collider.tag == "hunger" || hit.collider.tag == "health")
                        {
                            // A hunger or health hit opens the tools through TalveTroManager.
                            TalveTroManager.instance.OnClick_ToolsBtn();
                        }
                    }
				}
			}
		}
		#endregion
	}

	/// <summary>
	/// Waits time seconds, then sets the next state and runs the optional action in the same frame,
	/// so the state and its animation change together.
	/// </summary>
	private IEnumerator NextAnimatorCountDown(float time, AnimalStatus animalStatus, UnityEngine.Events.UnityAction action = null)
	{
		yield return new WaitForSeconds(time);

		animCurrentStatus = animalStatus;
		if (action != null)
			action();
	}

	/// <summary>
	/// Starts feeding: it cancels the pending countdown and any pose, then hands control to Feed,
	/// and Update stays in None until Feed sets Idle.
	/// </summary>
	public void StartFeed(Transform targetTrans)
	{
		StopCoroutine(nextAnimatorCountDown);
		animCurrentStatus = AnimalStatus.None;
		anim.SetTrigger("zuo2zhan");
		anim.SetTrigger("pa2zhan");
		anim.SetBool("zhuanquan", false);
		StartCoroutine(Feed(targetTrans));
	}

	/// <summary>
	/// isFeeding here and on TalveTroManager stays true until eating ends. The pet stops 0.125 units
	/// from the food.
	/// </summary>
	IEnumerator Feed(Transform targetTrans)
	{
	    TalveTroManager.instance.isFeeding = true;
	    // Clearing startRun stops any move driven by Update, so only the loop below moves the pet.
	    startRun = false;
		isFeeding = true;
		yield return new WaitForSeconds(1);
		anim.Play("A_run");
		while (true)
		{
			// Steps about every 0.02 seconds toward the food's current position, so a moving
			// target is tracked, and targetPos is kept in step with it.
			yield return new WaitForSeconds(0.02f);
			transform.LookAt(targetTrans.position);
			targetPos = targetTrans.position;
			if (Vector3.Distance(transform.position, targetTrans.position) > 0.125f)
			{
				transform.Translate(Vector3.forward * Time.deltaTime * 1f);
			}
			else
			{
				break;
			}
		}

		anim.Play("A_idle");
		yield return new WaitForSeconds(1);
		anim.Play("A_eat");
		yield return new WaitForSeconds(3);
		anim.Play("A_idle");

		// The food object is destroyed after eating, so targetTrans is invalid from here on.
		Destroy(targetTrans.gameObject);

		anim.ResetTrigger("zhan2zuo");
		anim.ResetTrigger("zuo2zhan");
		anim.ResetTrigger("zuo2pa");
		anim.ResetTrigger("pa2zuo");
		anim.ResetTrigger("pa2zhan");

		animCurrentStatus = AnimalStatus.Idle;

		TalveTroManager.instance.UpdateInfo();
        isFeeding = false;
	    TalveTroManager.instance.isFeeding = false;

        // Runs last, after both feeding flags clear and after TalveTroManager.UpdateInfo, so the
        // hunger check reads the data as they stand after the meal.
        UpdateAnimState();
	}

	private void StartRun()
	{
		// SLAM mode picks a point in a fixed area; other modes pick one within 3 units per axis of
		// the pet. The move stops within 1 unit.
		if (Global.Smode == ScenceMode.SLAM)
		    targetPos = GetAnimRandomPos();
	    else
	    {
	        targetPos = GetDogRandomPos(transform);
	    }

	    stopDistance = 1;
		startRun = true;
	    anim.Play("A_run");
    }

	void CheckIsFollow()
	{
	    // Skips following while feeding, so Feed's movement is not overridden.
	    if (isFeeding)
	        return;

	    // The pet follows only when it is more than 5 units from the camera.
	    if (Vector3.Distance(transform.position, TalveTroRoot.instance.mainCam.transform.position) > 5)
		{
			FollowMe();
		}
	}

	private void FollowMe()
	{
		// Cancels the countdown before moving, as the click path does.
		StopCoroutine(nextAnimatorCountDown);
		animCurrentStatus = AnimalStatus.None;
		anim.SetBool("zhuanquan", false);
		Vector3 tmpTargetPos;
		Vector3 tmpCamPos;
        if (Global.Smode == ScenceMode.SLAM)
        {
            tmpTargetPos = GetAnimRandomPos();
            // The SLAM target uses height 0; other modes pick a spot near the camera at the pet's
            // own height.
            tmpCamPos = new Vector3(tmpTargetPos.x, 0, tmpTargetPos.z);
        }
        else
        {
            tmpTargetPos = GetDogRandomPos(TalveTroRoot.instance.mainCam.transform);
            tmpCamPos = new Vector3(tmpTargetPos.x, transform.position.y, tmpTargetPos.z);

        }

        anim.Play("A_run");
		targetPos = tmpCamPos;
		// The integer Range gives 1 or 2.
		stopDistance = UnityEngine.Random.Range(1, 3);
		startRun = true;
	}

    private Vector3 GetAnimRandomPos()
    {
        // x is in -2..5 and z in -2..2, with y fixed at 0.02.
        float x = UnityEngine.Random.Range(-2.0f, 5.0f);
        float z = UnityEngine.Random.Range(-2.0f, 2.0f);
        return new Vector3(x,0.02f, z);

    }

	private Vector3 GetDogRandomPos(Transform trans)
	{
		float distance = 0;
		Vector3 pos;
		do
		{
			// Each point lies in a 6-by-6 square around trans at its height, so its distance is at
			// most about 4.24, under the loop's limit of 5.
			float x = UnityEngine.Random.Range(trans.position.x - 3, trans.position.x + 3);
			float z = UnityEngine.Random.Range(trans.position.z - 3, trans.position.z + 3);
			pos = new Vector3(x, trans.position.y, z);
			distance = Vector3.Distance(pos, trans.position);
		} while (!(distance < 5));

		return pos;
	}
}
