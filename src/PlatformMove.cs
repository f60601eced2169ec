using UnityEngine;

public class PlatformMove : MonoBehaviour
{  
    public float TimeLength;
    public float SetDistance;
    private float Starting;
    Vector3 OriginalPos;
    public bool MoveXAxis;
    public bool MoveYAxis;
    public bool MoveZAxis;
    
    // Start is called before the first frame update
    void Start()
    {
        OriginalPos = transform.position;
        // Starting at three quarters of the period makes the sine begin at -1, so with SetDistance
        // 2 the platform starts at the original position and swings to +4.
        Starting = (3*TimeLength)/4;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 setPos = transform.position;
        if(MoveXAxis)
        {
            // The offset ranges from 0 to 2 × SetDistance, always on the positive side of
            // OriginalPos.
            setPos.x = OriginalPos.x + SetDistance + SetDistance * Mathf.Sin((2*Mathf.PI)/TimeLength * Starting);
        }
        if(MoveYAxis)
        {
            setPos.y = OriginalPos.y + SetDistance + SetDistance * Mathf.Sin((2*Mathf.PI)/TimeLength * Starting);
        }
        if(MoveZAxis)
        {
            setPos.z = OriginalPos.z + SetDistance + SetDistance * Mathf.Sin((2*Mathf.PI)/TimeLength * Starting);
        }
        // Starting advances once a frame, so every enabled axis keeps the same phase and period.
        Starting += Time.deltaTime;
        transform.position = setPos;
    }
}
