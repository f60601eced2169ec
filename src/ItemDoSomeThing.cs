/*
 * Gives an interactive object one effect, which ItemDO runs when the player clicks it. Door and
 * Force are not applied locally. They are sent to the server under this object's id, and the
 * server's reply returns through response, registered in Start, so every client applies them
 * together. Light and Turn apply at once on this client only.
 */
using UnityEngine;

public class ItemDoSomeThing : MonoBehaviour
{
    public enum ItemEffect
    {
        Door,Light,Key,Turn,Force,GetItem
    }

    public Vector3 TurnEurl;

    public ItemEffect Myeffect;

    public GameObject TargetObj;

    private string id;

    public float thrust=250.0f;

    void Start()
    {
        // Ids come from a counter reset on each level load, so they follow the order in which
        // Start runs on these objects.
        id = Init.getID();
        TcpSocket.getInstance().addDic(id, response);
    }

    public void response(int value)
    {
        // value is the ItemEffect number that SendMsg sent; for example, 4 selects Force.
        switch ((ItemEffect)value)
        {
            case ItemEffect.Door:
                // Reads and inverts the door_open flag, so each reply toggles the door between
                // open and closed.
                this.gameObject.GetComponent<Animator>().SetBool("door_open", !this.gameObject.GetComponent<Animator>().GetBool("door_open"));
                break;
            case ItemEffect.Light:
                if(TargetObj != null)
                {
                    TargetObj.GetComponent<Light>().enabled= !TargetObj.GetComponent<Light>().enabled;
                }
                Debug.Log("Light!!");
                break;
            case ItemEffect.Key:
                break;
            case ItemEffect.Turn:
                transform.Rotate(TurnEurl);
                Debug.Log("Turn!!");
                break;
            case ItemEffect.Force:
                // Pushes away from the player: dir points from the object to the camera, so the
                // force is negated; dir is not normalised, so a farther player pushes harder.
                GetComponent<Rigidbody>().AddForce(-TriggerRay.dir * thrust);
                Debug.Log("Force!!");
                break;
            case ItemEffect.GetItem:
                break;

        }
        
    }

    public void ItemDO()
    {
        switch(Myeffect)
        {
            case ItemEffect.Door:
                TcpSocket.getInstance().SendMsg(id, (int)ItemEffect.Door);
                break;
            case ItemEffect.Light:
                if (TargetObj != null)
                {
                    TargetObj.GetComponent<Light>().enabled = !TargetObj.GetComponent<Light>().enabled;
                }
                Debug.Log("Light!!");
                break;
            case ItemEffect.Key:
                break;
            case ItemEffect.Turn:
                transform.Rotate(TurnEurl);
                Debug.Log("Turn!!");
                break;
            case ItemEffect.Force:
                TcpSocket.getInstance().SendMsg(id, (int)ItemEffect.Force);
                Debug.Log("Force!!");
                break;
            case ItemEffect.GetItem:
                break;

        }
    }

}
