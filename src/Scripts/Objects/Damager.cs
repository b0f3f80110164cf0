using System.Collections;
using UnityEngine;

public class Damager : MonoBehaviour {
    //Indicates whether the player will take damage from it (false) or if it will be killed by it (true)
    public bool isVulnerable;
    //If the enemy is vulnerable, it will blink its renderer and hide after being killed
    public bool hideOnKill;
    //The animator
    private Animator anim;
    //Defines if the enemy is dead
    protected bool isDead;
    //The parent level
    public LevelScreen myLevel;
    //The dir in which the player is falling
    public Player.DeathDirection deathDirection = Player.DeathDirection.Down;
    //If it's killable, it will hide after this amount of time;
    public float onKillHideDelay = 1f;

    private void Awake()
    {
        if (isVulnerable)
        {
            anim = GetComponent<Animator>();
        }
    }

    // Use this for initialization
    protected virtual void Start () {
		//If the damager is vulnerable
        if (isVulnerable)
        {
            if(myLevel != null)
                myLevel.RegisterEnemy(this);
            else
                Debug.LogWarning("Missing parent level screen for damager: " + gameObject.name);
        }
	}

    void OnTriggerEnter2D (Collider2D collision)
    {
        if(collision.tag.Equals("Player"))
        {
            collision.GetComponent<Player>().Die(deathDirection);
        }
    }

    //Called when the enemy is killed
    public virtual void Die()
    {
        if (isVulnerable)
        {
            isDead = true;
            anim.SetTrigger("Die");
            GetComponent<Collider2D>().enabled = false;

            if(hideOnKill)
            {
                StartCoroutine(Hide());
            }

            if (GetComponent<AudioSource>() != null)
            {
                GetComponent<AudioSource>().Play();
            }
        }
    }

    protected IEnumerator Hide()
    {
        yield return new WaitForSeconds(onKillHideDelay);

        for (int i = 0; i < 2; i++)
        {
            GetComponent<Renderer>().enabled = false;
            yield return new WaitForSeconds(.2f);
            GetComponent<Renderer>().enabled = true;
            yield return new WaitForSeconds(.2f);
        }
        GetComponent<Renderer>().enabled = false;
    }

    //Called by the parent level when the screen refreshes
    public virtual void Respawn()
    {
		//If the damager is vulnerable and was dead
		if (isVulnerable && isDead)
		{
			//Set is dead to false
			isDead = false;
			//Enable the collider
			GetComponent<Collider2D>().enabled = true;
            GetComponent<Renderer>().enabled = true;
            //If I'm hiding, stop it
            if(hideOnKill)
            {
                StopAllCoroutines();
            }
			//Set the respawn trigger
			anim.SetTrigger("Respawn");
		}
	}

    //OnValidate is called in the editor when values are changed
    void OnValidate()
    {
        //Find the parent level
        FindParentLevel();
    }

    //Reset is called once when the component is first created in the editor
    void Reset()
    {
        //Find the parent level
        FindParentLevel();
    }

    //Looks for a parent level
    protected void FindParentLevel()
    {
        //If this is a vulnerable enemy
        if(isVulnerable)
        {
            //Find the parent level screen
            myLevel = gameObject.GetComponentInParent<LevelScreen>();
        }
    }
}
