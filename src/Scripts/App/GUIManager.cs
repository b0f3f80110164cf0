/*
 * Toggles the map panel when Cancel is released, unless blockGui is set. It pauses time while the
 * panel shows and restores the earlier time scale when it closes; guiShown is static so other
 * scripts can check it.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIManager : MonoBehaviour
{
	public static GUIManager Instance { get; private set; }

	public static bool guiShown;

	public bool blockGui;

	public Text coinsCounter, gemsCounter, bulletsCounter;

	public Image playerIcon;

	public GameObject panel;

	protected float timeScaleBeforeShow = 1;

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		if (!blockGui && Input.GetButtonUp("Cancel"))
		{
			guiShown = !panel.activeSelf;
			panel.SetActive(guiShown);
			if (guiShown)
			{
				timeScaleBeforeShow = Time.timeScale;
				Time.timeScale = 0;
			}
			else
			{
				Time.timeScale = timeScaleBeforeShow;
			}
		}
	}
}
