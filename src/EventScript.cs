/*
 * Holds the shared found flag and the object under the crosshair. On a left click while something
 * is found, it asks that object to run its ItemDO.
 */
using UnityEngine;

public class EventScript : MonoBehaviour
{
    public enum ItemName
    {
        none,
        Key1,
        Key2,
        Key3,
        Key4,
        Key5,

    }

    public static EventScript instance;

    public static GameObject sawItem;

    public static bool IsFound;

    public ItemName nowitem;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0) && IsFound)
        {
            sawItem.SendMessage("ItemDO");
            Debug.Log("ClickToUse");
        }
    }
}
