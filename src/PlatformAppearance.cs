/*
 * Spawns a copy of PlatformPrefab at this trigger's position when the player enters, and destroys
 * it when a collider leaves.
 */
using UnityEngine;

public class PlatformAppearance : MonoBehaviour
{
    public GameObject PlatformPrefab;
    GameObject Platform;

    private void Start() 
    { 
        Platform = null;
    }

     private void OnTriggerEnter(Collider hit) 
    {
        if (hit.gameObject.tag == "Player")
        {
            // Each Player entry overwrites Platform, so only the latest copy is tracked for
            // destruction.
            Platform = Instantiate(PlatformPrefab, transform.position, Quaternion.identity);
        }
    }
    private void OnTriggerExit(Collider exit) 
    {
        Destroy(Platform);
    }
}
