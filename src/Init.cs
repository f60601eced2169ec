using UnityEngine;

public class Init : MonoBehaviour
{
    public static int ID = 0;
    void Awake()
    {
        // Each load of the level counts from the start again, as every other client does.
        ID = 0;
    }

    void Start()
    {
        TcpSocket.getInstance();
    }

    public static string getID()
    {
        // Starts at 1 and must be called in the same Start order on every client so ids match the
        // server's echo.
        ID++;
        return ID.ToString();
    }

}
