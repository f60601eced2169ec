/*
 * Collectible pickup that reacts only to a Player-tagged collider entering its trigger.
 */
using UnityEngine;

public class ArtifactControl : MonoBehaviour
{
    public AudioClip Collected;

    private void OnTriggerEnter (Collider hit) 
    {
        if (hit.gameObject.tag == "Player")
        {
            // The clip plays on the player's AudioSource, so it keeps sounding after this pickup
            // is destroyed.
            hit.GetComponent<AudioSource>().clip = Collected;
            hit.GetComponent<AudioSource>().Play();
            hit.GetComponent<PlayerControl>().ArtefactCounts();
            Destroy(gameObject);
        }
    }
}
