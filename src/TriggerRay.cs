/*
 * Casts a ray each frame from the screen centre through the main camera and checks for an object
 * tagged interacting within raylength. On a hit it records the direction used by the Force effect.
 * When the hit state changes, it sets EventScript's found flag and item and recolours the
 * crosshair.
 */
using UnityEngine;

public class TriggerRay : MonoBehaviour
{

    private Ray _ray;

    //獲取射線碰撞物件的資訊
    private RaycastHit hit;
    public float raylength;

    public static Vector3 dir;

    void Update()
    {
        _ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0));
        if (Physics.Raycast(_ray, out hit, raylength) && hit.collider.tag == "interacting")
        {
            // Points from the hit object to this object, and keeps its last value when nothing is
            // hit.
            dir = transform.position - hit.transform.position;
        }

        if (Physics.Raycast(_ray, out hit, raylength) && hit.collider.tag == "interacting")
        {
            if (!EventScript.IsFound)
            {
                EventScript.IsFound = true;
                EventScript.sawItem = hit.transform.gameObject;

                ChangeColor.instance.ColorChange();

                Debug.Log("Find!!");
            }
        }
        else
        {
            if (EventScript.IsFound)
            {
                EventScript.IsFound = false;
                ChangeColor.instance.ColorChange();

                Debug.Log("Lost!!");
            }
        }
    }
}
