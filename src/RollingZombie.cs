/*
 * A zombie that rolls from where it stands to a target over time seconds, takes damage through
 * GetHit and dies at zero HP. Init starts the roll animation and the MoveTo coroutine. Restart
 * stops the coroutine, resets HP and position, and hides the object. Death adds score and kills,
 * throws body parts and hides the zombie with its HP restored for reuse.
 */
using UnityEngine;
using System.Collections;

public class RollingZombie : JalnovexBehavior
{
    public Vector3 basePosition;
    public Transform targetPosition;
    public Animator anim;
    /// <summary>
    /// Current health; set to initialHP in Awake, Restart and after Die.
    /// </summary>
    int HP;
    public GameObject HpBarObject;
    FatZombieHpBar hpbar;
    [SerializeField]
    int initialHP;
    public GameObject[] bodyParts;
    [HideInInspector]
    public bool countTowardsCombo = true;

    public float time = 1;

    void Awake()
    {
        HP = initialHP;
        // A bar is built only when none is assigned.
        if (HpBarObject == null)
        {
            HpBarObject = Instantiate(Resources.Load("Prefabs/HpBar") as GameObject, transform.position,
                transform.rotation) as GameObject;
            HpBarObject.transform.parent = transform;
            HpBarObject.transform.localPosition = new Vector3(0, 5.2f, 0);
        }
        hpbar = HpBarObject.GetComponent<FatZombieHpBar>();
    }

    public void Init()
    {
		anim.SetBool ("reset",false);
        anim.SetTrigger("roll");
        // Started by name so that the string StopCoroutine calls in Restart and Die can find and
        // stop it.
        StartCoroutine("MoveTo");
        hpbar.Init();
        HpBarObject.gameObject.SetActive(true);
	}
	public void Restart() {
		HP = initialHP;
		anim.SetBool ("reset",true);
        StopCoroutine("MoveTo");
        transform.localPosition = basePosition;
		gameObject.SetActive(false);
    }
    IEnumerator MoveTo()
    {
		
        Vector3 start = transform.position;
        // The end point keeps the zombie's own height and takes only the target's x and z.
        Vector3 end = new Vector3(targetPosition.position.x,transform.position.y,targetPosition.position.z);
        float t = 0;
        while (t < 1)
        {
            yield return null;
            // A paused game freezes the roll; t rises by the frame's time, so the roll takes
            // time seconds.
            if(Time.timeScale > 0){
                t += Time.deltaTime / time;
                transform.position = Vector3.Lerp(start, end, t);
            }
        }
        transform.position = end;
    }

	public void GetHit(int dmg)
    {
        HP -= Mathf.RoundToInt(dmg);
        hpbar.UpdateHpBar(HP, initialHP);
        MainGameManager.instance.zombieBloodPool.InstantiatePool(new Vector3(this.transform.position.x, this.transform.position.y + 0.2f, this.transform.position.z), Quaternion.identity, 1f);
        // At or below zero the zombie dies and HP is clamped to 0; for example, 10 HP hit for 15
        // ends at 0.
        if (HP <= 0)
        {
            HP = 0;
			Die();
        }
    }
    void Die()
    {
        HpBarObject.gameObject.SetActive(false);
        StopCoroutine("MoveTo");
        // Three counter increments and three rank kills make this one zombie count as three kills.
        GameManager.action.AddZombieCounter();
        GameManager.action.AddZombieCounter();
        GameManager.action.AddZombieCounter();
        Data.action.rank.AddZombieKills(3);
        // An eyeball drops only when CalculateZombieKilled returns true.
        if (GameManager.action.CalculateZombieKilled())
        {
            Instantiate(MainGameManager.instance.eyeballObject, transform.position + Vector3.up * 0.7f, transform.rotation);
        }
        Data.action.AddScore(150, true);
        MainGameManager.instance.zombieBloodPool.InstantiatePool(new Vector3(this.transform.position.x, this.transform.position.y + 0.2f, this.transform.position.z), Quaternion.identity, 1f);
        for (int i = 0; i < bodyParts.Length; i++)
        {
            // Each part spawns 1.8 to 2.3 units up with a random spin and an upward push tilted up
            // to 0.8 sideways, and is destroyed after 1.5 seconds.
            GameObject body = Instantiate(bodyParts[i], new Vector3(this.transform.position.x, this.transform.position.y + Random.Range(1.8f, 2.3f), this.transform.position.z), Quaternion.identity) as GameObject;
            body.transform.rotation = Random.rotation;
            Vector3 dir = new Vector3(UnityEngine.Random.Range(-0.8f, 0.8f), 1f, UnityEngine.Random.Range(-0.8f, 0.8f));
            body.GetComponent<Rigidbody>().AddTorque (UnityEngine.Random.Range(-200, 200), UnityEngine.Random.Range(-200, 200), UnityEngine.Random.Range(-200, 200));
            body.GetComponent<Rigidbody>().AddForce(dir * 70);
            Destroy(body, 1.5f);
        }
        this.gameObject.SetActive(false);

		// HP is restored so that a reused zombie starts at full health.
		HP = initialHP;
    }
}
