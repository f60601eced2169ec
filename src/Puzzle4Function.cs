/*
 * Platform puzzle switch. Start hides PlatformsToHide. ControllerUse, which PlayerControl calls
 * when this object is clicked, hides them again, shows PlatformsToShow, plays the sound and moves
 * ControlsGroup to NewPlacing.
 */
using UnityEngine;

public class Puzzle4Function : MonoBehaviour
{

    public Transform NewPlacing;
    public GameObject ControlsGroup;
    public  GameObject[] PlatformsToHide;
    public  GameObject[] PlatformsToShow;
    AudioSource audiosource;

    void Start()
    {
        audiosource = GetComponent<AudioSource>();
        foreach(GameObject ToHide in PlatformsToHide)
        {
            ToHide.SetActive(false);
        }
    }

    public void ControllerUse()
    {
        foreach(GameObject ToHide in PlatformsToHide)
        {
            ToHide.SetActive(false);
        }
        foreach(GameObject ToShow in PlatformsToShow)
        {
            ToShow.SetActive(true);
        }
        audiosource.Play();
        ControlsGroup.transform.position = NewPlacing.position;
    }
}
