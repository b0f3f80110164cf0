/*
 * Base for objects that stay idle until their LevelScreen calls OnLevelScreenEnter. Start
 * force-respawns and registers with the level. Leaving the screen calls Respawn(false), which
 * stops movement. Subclasses extend Respawn to reset their own state.
 */
using UnityEngine;

public abstract class Respawnable : MonoBehaviour
{
	public bool isMoving;

	public LevelScreen myLevel;

	protected virtual void Start()
	{
		isMoving = false;
		Respawn(true);
		myLevel.RegisterRespawnable(this);
	}

	protected virtual void Update()
	{

	}

	protected virtual void FixedUpdate()
	{

	}

	public void OnLevelScreenEnter()
	{
		isMoving = true;
	}

	public void OnLevelScreenExit()
	{
		Respawn(false);
	}

	public virtual void Respawn(bool forceRespawn = false)
	{
		if (forceRespawn == false)
		{
			isMoving = false;
		}
	}

	void OnValidate()
	{
		FindParentLevel();
	}

	void Reset()
	{
		FindParentLevel();
	}

	protected void FindParentLevel()
	{
		myLevel = gameObject.GetComponentInParent<LevelScreen>();
	}
}
