/*
 * Sets up the scene once, at start, for the chosen simulated platform. The enum value is used as
 * an index into each per-platform array, to pick the background color, the display and GUI
 * materials, the interlace sprite and the camera. The shadow displays show only for
 * SomeToyAdvanced. Post-processing runs only for InvertedGreenPC, and effects play at a lower
 * pitch only for BlackWhiteTV.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Audio;

public class SimulatedPlatform : MonoBehaviour
{
    /// <summary>
    /// Each value's integer position indexes every per-platform array below, so each array needs
    /// one entry per value, in this order.
    /// </summary>
    public enum VirtualPlatform
    {
        SomeToy = 0,
        SomeToyAdvanced,
        Maple,
        BlackWhiteTV,
        InvertedGreenPC,
        ColorNSBOS,
        Emulator
    }
    public VirtualPlatform selectedPlatform;

    public Color[] bgColors;
    public Material[] materials;
    public Material[] guiMaterials;
    public Sprite[] interlaceSprites;


    public GameObject display, shadowDisplay, interlaceCamera, interlace, guiDisplay, guiShadowDisplay, guiDisplayBg, guiScreenCamera;
    public Camera[] platformCameras;
    public int[] minOrthos;
    public AudioMixer masterAudio;

    void Start()
    {
        int select = (int)selectedPlatform;
        shadowDisplay.SetActive(selectedPlatform == VirtualPlatform.SomeToyAdvanced);
        guiShadowDisplay.SetActive(selectedPlatform == VirtualPlatform.SomeToyAdvanced);
        // A null sprite slot keeps the interlace overlay off for that platform.
        interlaceCamera.SetActive(interlaceSprites[select] != null);
        if (interlaceCamera.activeSelf)
            interlace.GetComponent<SpriteRenderer>().sprite = interlaceSprites[select];
        GetComponent<Camera>().backgroundColor = bgColors[select];
        guiDisplayBg.GetComponent<Renderer>().material.color = bgColors[select];
        display.GetComponent<Renderer>().material = materials[select];
        guiDisplay.GetComponent<Renderer>().material = guiMaterials[select];
        for (int i = 0; i < platformCameras.Length; i++)
        {
            if (i == select)
            {
                platformCameras[i].transform.parent.gameObject.SetActive(true);
                // Below 1080 pixels high, the orthographic size is half the screen height (integer
                // division), raised to at least minOrthos. For example, height 720 gives 360,
                // which becomes 400 if minOrthos holds 400. The camera then shifts by 400 - 540 =
                // -140, or by -80 for Emulator, and ColorNSBOS does not shift.
                if(Screen.height < 1080)
                {
                    platformCameras[i].orthographicSize = Mathf.Max(Screen.height / 2, minOrthos[select]);
                    if(selectedPlatform != VirtualPlatform.ColorNSBOS)
                    {
                        if(selectedPlatform == VirtualPlatform.Emulator)
                            platformCameras[i].transform.localPosition += new Vector3(0, (platformCameras[i].orthographicSize - 540) / 1.75f, 0);
                        else
                            platformCameras[i].transform.localPosition += new Vector3(0, platformCameras[i].orthographicSize - 540, 0);
                    }
                }
            }
            else
                platformCameras[i].transform.parent.gameObject.SetActive(false);
        }
        masterAudio.SetFloat("SfxPitch", selectedPlatform == VirtualPlatform.BlackWhiteTV ? .8f : 1f);

        GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>().enabled = selectedPlatform == VirtualPlatform.InvertedGreenPC;
        guiScreenCamera.GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>().enabled = selectedPlatform == VirtualPlatform.InvertedGreenPC;
    }

}
