/*
 * Reacts to the player entering a platform's trigger. An illusion platform plays a sound, then
 * loses its collider and renderer for four seconds before they return. A solid one plays the same
 * sound and switches to its second material until a collider leaves the trigger. Start caches the
 * platform's collider and renderer and this object's AudioSource, and the trigger handlers depend
 * on those.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlatformIllusion : MonoBehaviour
{
    public bool isIllusion;
    public GameObject Platform;
    public AudioClip[] PlatformSounds;
    AudioSource PlatformAudio;
    public Material[] PlatformMaterials;
    Renderer rend;
    Collider colliderUnit;

    private void Start()
    {
        colliderUnit = Platform.GetComponent<Collider>();
        PlatformAudio = GetComponent<AudioSource>();
        rend = Platform.GetComponent<Renderer>();
        // Material index 0 is the resting look, which OnTriggerExit restores.
        rend.material = PlatformMaterials[0];
    }
    IEnumerator IllusionUse()
    {
        PlatformAudio.PlayOneShot(PlatformSounds[1]);
        colliderUnit.enabled = false;
        rend.enabled = false;
        // While the collider is off, the player has nothing to stand on here.
        yield return new WaitForSeconds(4);
        colliderUnit.enabled = true;
        rend.enabled = true;
    }
     private void OnTriggerEnter(Collider hit) 
    {
        if (hit.gameObject.tag == "Player")
        {
            if (isIllusion)
            {
                StartCoroutine(IllusionUse());
            }
            else
            {
                PlatformAudio.PlayOneShot(PlatformSounds[1]);
                rend.material = PlatformMaterials[1];
            }
        }
    }
    private void OnTriggerExit(Collider exit) 
    {
        rend.material = PlatformMaterials[0];
    }
}
