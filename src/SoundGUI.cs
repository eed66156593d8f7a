/*
 * Wires the sound and music buttons among this object's children to toggle effects and music on
 * the map's sound controller. A cross image is shown over each button while that channel is off,
 * set first from TempPlayerManager and then after each click.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;

public class SoundGUI : MonoBehaviour
{
    Image xSound, xMusic;
    Image sound, music;
    // Use this for initialization
    void Start()
    {
        // Children are picked by exact object name, so renaming a child in the scene leaves its
        // button unwired or its cross image unset.
        var items = gameObject.GetComponentsInChildren<RectTransform>();
        foreach (RectTransform item in items)
        {
            switch(item.name)
            {
                case "SoundButton":
                    item.GetComponent<Button>().onClick.AddListener(() => { SilenceSFX(); });
                    sound = item.GetComponent<Image>();
                    break;
                case "MusicButton":
                    item.GetComponent<Button>().onClick.AddListener(() => { SilenceOST(); });
                    music = item.GetComponent<Image>();
                    break;
                case "soundX":
                    xSound = item.GetComponent<Image>();
                    // The cross starts hidden and is shown below only if the saved setting says
                    // that channel is off.
                    xSound.enabled = false;
                    break;
                case "musicX":
                    xMusic = item.GetComponent<Image>();
                    xMusic.enabled = false;
                    break;
            }
        }

        if (TempPlayerManager.tPM != null)
        {
            if (TempPlayerManager.tPM.sfxOn == false)
                xSound.enabled = true;
            if (TempPlayerManager.tPM.musicOn == false)
                xMusic.enabled = true;
        }
    }

    public void SilenceSFX()
    {
        // The cross follows the controller's state read back after the toggle, rather than being
        // flipped on its own.
        GUIManager.GUIMain.mainMapController.soundController.ToggleSFX();
        if (GUIManager.GUIMain.mainMapController.soundController.sfxOn)
            xSound.enabled = false;
        else
            xSound.enabled = true;
    }
    public void SilenceOST()
    {
        // Works like SilenceSFX, using the music toggle, its musicOn flag and the music cross.
        GUIManager.GUIMain.mainMapController.soundController.ToggleMusic();
        if (GUIManager.GUIMain.mainMapController.soundController.musicOn)
            xMusic.enabled = false;
        else
            xMusic.enabled = true;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
