/*
 * Breakable object that registers with GameProgress at Start and reports breaks to it, passing
 * true on a live Break and false when restoring. In the editor it takes the lowest id no other
 * Destructible in the scene uses, unless lockedId is set. Save writes the id and then the flag.
 * Load reads only the flag, so the reader must already be past the id.
 */
using UnityEngine;

public class Destructible : MonoBehaviour
{
	public int destructibleId = -1;
	public bool isBroken;
	public GameObject mapShortcutHide;
	public bool lockedId;

	private Animator anim;

	private void Awake()
	{
		anim = GetComponent<Animator>();
	}

	private void Start()
	{
		GameProgress.Instance.RegisterDestructible(this);
	}

	public void Break()
	{
		anim.SetBool("Broken", true);
		GetComponent<Collider2D>().enabled = false;
		GetComponent<AudioSource>().Play();
		
		if (mapShortcutHide != null)
		{
			mapShortcutHide.SetActive(false);
		}

		GameProgress.Instance.BreakDestructible(this, true);
	}

	// Used for generating destructible IDs in the editor
	void OnValidate()
	{
		GenerateId();
	}
	
	void Reset()
	{
		GenerateId();
	}

	void GenerateId()
	{
		if (lockedId)
		{
			return;
		}
		// Clearing to -1 first stops this object's own current id from counting as taken in the
		// search below.
		destructibleId = -1;
		Destructible[] destructibles = FindObjectsOfType<Destructible>();

		int id = 0;
		while (destructibleId == -1)
		{
			bool valid = true;
			foreach (Destructible destructible in destructibles)
			{
				if (id == destructible.destructibleId)
				{
					valid = false;
					break;
				}
			}

			if (valid == true)
			{
				destructibleId = id;
				break;
			}

			++id;
		}
	}

	public void Save(System.IO.BinaryWriter writer)
	{
		writer.Write(destructibleId);
		writer.Write(isBroken);
	}

	public void Load(System.IO.BinaryReader reader)
	{
		isBroken = reader.ReadBoolean();
		if (isBroken)
		{
			anim.SetBool("BrokenOnLoad", true);
			GetComponent<Collider2D>().enabled = false;
			if (mapShortcutHide != null)
			{
				mapShortcutHide.SetActive(false);
			}
			GameProgress.Instance.BreakDestructible(this, false);
		}
	}
}
