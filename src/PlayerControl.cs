/*
 * Holds the player's fall and artefact counters and their UI text. It handles Escape to the main
 * menu, clicks on nearby platform controllers, and riding moving platforms. DeadZone and
 * ArtifactControl call FallCounts and ArtefactCounts. The fourth artefact starts EndGame, which
 * disables the CharacterController, shows the black screen and then loads the main menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class PlayerControl : MonoBehaviour
{
    [SerializeField]

    //Counters
    public int FallCount;
    public Text FallCounterText;
    public int ArtefactCount;
    public Text ArtefactCounterText;

    //for endgame
    public GameObject BlackScreen;
    public Text BodyText;
    GameObject ObjectHit;

    GameObject InteractiveObject;
    CharacterController characterController;

    // Start is called before the first frame update
    void Start()
    {
        BlackScreen.SetActive(false);
        BodyText.text = string.Empty;

        FallCount = 0;
        FallCounterText.text ="Fall Count - "+ FallCount.ToString();
        ArtefactCount = 0;
        ArtefactCounterText.text = "Artefacts - "+ ArtefactCount.ToString();
        characterController = GetComponent<CharacterController>();
        characterController.enabled = true;
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadScene("MainMenu");
        }
    }

    void LateUpdate() 
    {
        if(Input.GetMouseButtonDown(0))
        {
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
            // Clicks only reach objects within 1.5 units of the camera along the cursor ray.
            if(Physics.Raycast(ray, out hit, 1.5f))
            {
                if (hit.transform.tag == "PlatformController")
                {
                    hit.transform.GetComponent<Puzzle4Function>().ControllerUse();
                }
            }
        }

        RaycastHit hitLower;
        // Parenting to a MovingPlatform found within 1 unit below makes the player follow its
        // transform. Any other ground clears the parent.
        if(Physics.Raycast(transform.position, -Vector3.up, out hitLower, 1))
        {
            ObjectHit = hitLower.transform.gameObject;
            if(ObjectHit.tag == "MovingPlatform")
            {
                transform.parent = ObjectHit.transform;
            }
            else
            {
                transform.parent = null;
            }
        }
        // Being airborne also clears the parent, so the player is not carried while off the
        // platform.
        if(!characterController.isGrounded)
        {
            transform.parent = null;
        }
    }

    //Counter Functions
    public void FallCounts()
    {
        FallCount += 1;
        FallCounterText.text = "Fall Count - "+ FallCount.ToString();
    } 
    public void ArtefactCounts()
    {
        ArtefactCount += 1;
        ArtefactCounterText.text = "Artefacts - "+ ArtefactCount.ToString();
        // The check is for equality, so pickups after the fourth don't start EndGame again.
        if(ArtefactCount == 4)
            StartCoroutine(EndGame());
    }

    IEnumerator EndGame()
    {
        yield return new WaitForSeconds(1);
        // Timing works out as one second after the fourth pickup, then three more, so the menu
        // loads about four seconds after it.
        characterController.enabled = false;
        BlackScreen.SetActive(true);
        BodyText.text ="ALL DONE!\n\nGoing back to main menu now.";
        yield return new WaitForSeconds(3);
        SceneManager.LoadScene("MainMenu");
    }
}
