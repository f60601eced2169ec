/*
 * Trigger volume that moves any entering collider to ResetPosition and counts a fall when it is
 * tagged Player.
 */
using UnityEngine;

public class DeadZone : MonoBehaviour
{
    [SerializeField]
    public Vector3 ResetPosition;

    private void OnTriggerEnter(Collider hit) 
    {
       hit.transform.position = ResetPosition;
       if (hit.gameObject.tag == "Player")
           hit.transform.GetComponent<PlayerControl>().FallCounts();
    }
}
