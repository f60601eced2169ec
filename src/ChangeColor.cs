/*
 * Tints the attached Image red while something is found and white otherwise. TriggerRay calls
 * ColorChange whenever that state flips.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeColor : MonoBehaviour
{
    public static ChangeColor instance;

    void Awake()
    {
        instance = this;
    }

    public void ColorChange()
    {
        if (EventScript.IsFound)
        {
            GetComponent<Image>().color = Color.red;
        }
        if (!EventScript.IsFound)
        {
            GetComponent<Image>().color = Color.white;
        }
    }


}
