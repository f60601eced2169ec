/*
 * Drag-operated valve. Update allows operation only while the main camera is within 1.5 units.
 * Dragging the mouse over the valve then turns it 90 degrees per second about Y, keeps its sound
 * playing and rotates ControlledGroup on each flagged axis. Releasing the mouse stops the sound.
 */
using UnityEngine;

public class ValveControl : MonoBehaviour
{
    public Transform ControlledGroup;
    public int RotateSpeed;
    public bool isRotX;
    public bool isRotY;
    public bool isRotZ;

    AudioSource Audiosource;
    GameObject MainCamera;
    bool CanOperate;
    void Start()
    {
        Audiosource = GetComponent<AudioSource>();
        MainCamera = GameObject.FindWithTag("MainCamera");
        CanOperate = false;
    }   
    
    public void Update()
    {
        if(Vector3.Distance(transform.position, MainCamera.transform.position) <= 1.5f)
        {
            CanOperate = true;
        }
        else
            CanOperate = false;
    }

    void ControlledGroupFunction()
    {
        // The flags are checked separately, so several axes can turn in one frame, each at
        // RotateSpeed degrees per second.
        if(isRotX == true)
            ControlledGroup.Rotate( RotateSpeed * Time.deltaTime,
                                 0,
                                 0);
        if(isRotY == true)
            ControlledGroup.Rotate( 0,
                                RotateSpeed * Time.deltaTime,
                                 0);
        if(isRotZ == true)
            ControlledGroup.Rotate( 0,
                                0,
                                 RotateSpeed * Time.deltaTime);
    }

    void OnMouseDrag()
    {
       if(CanOperate == true)
       {
            transform.Rotate( 0,
                              90 * Time.deltaTime,
                               0);

            // Starting playback only when idle keeps the clip from restarting on every drag frame.
            if(Audiosource.isPlaying == false)
                Audiosource.Play();
            ControlledGroupFunction();
       }      
    }

    void OnMouseUp()
    {
        Audiosource.Stop();
    }
}
