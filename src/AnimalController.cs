/*
 * Holds one dog's id, type name, rarity, hunger and health, with properties over the public
 * fields. Only the IdDog setter adds logic: it recomputes rare from the new id through
 * GetRareByDogType.
 */
using UnityEngine;

public class AnimalController : MonoBehaviour
{
	public enum Rare//狗狗稀有程度
	{
		Low = 0,
		High = 1
	}

	public int idDog;
	public int dogId;
	public int state;
    public int starvation;
    public int healthy;
    public bool isMydog;
    private ParticleSystem psHungry;
    private ParticleSystem psSick;
	public Rare rare;
    public string typeName;
    private Animator anim;
    // Use this for initialization
    void Start()
    {
        anim = GetComponent<Animator>();
    }

    public int Starvation
    {
        get
        {
            return starvation;
        }

        set
        {
            starvation = value;
        }
    }

    public int Healthy
    {
        get
        {
            return healthy;
        }

        set
        {
            healthy = value;
        }
    }

    /// <summary>
    /// Writing the public idDog field directly, rather than through IdDog, leaves rare unchanged.
    /// </summary>
    public int IdDog
    {
        get
        {
            return idDog;
        }

        set
        {
            idDog = value;
            rare = GetRareByDogType(idDog);
        }
    }

    public string TypeName
    {
        get
        {
            return typeName;
        }

        set
        {
            typeName = value;
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Ids 100001 and 100002 map to Low; every other value, including 0 and negatives, maps to
    /// High.
    /// </summary>
    public static Rare GetRareByDogType(int dogType)
    {
        Rare ret;
        if (dogType == 100001 || dogType == 100002)
        {
            ret = Rare.Low;
        }
        else
        {
            ret = Rare.High;
        }

        return ret;
    }

    /// <summary>
    /// Fetches the Animator if Start has not run yet.
    /// </summary>
    public void Run(float speed)
    {
       
        if (anim == null)
        {
            anim = GetComponent<Animator>();
        }
    }
}
