using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

public class TcpSocket : MonoBehaviour
{

    private static TcpSocket instance;

    private Socket serverSocket;
    private IPAddress ip;
    private IPEndPoint ipEnd;
    private byte[] recvData = new byte[1024];
    private byte[] sendData = new byte[1024];
    private string recvStr;
    private int recvLen;
    private Thread connectThread;
    private Queue<string> received = new Queue<string>();

    public string ServerIP = "192.168.30.19";

    public Dictionary<string, Action<int>> response = new Dictionary<string, Action<int>>();

    public static TcpSocket getInstance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
        InitSocket();
    }

    public void Disconnect()
    {
        Debug.Log("Disconnect");
        if (serverSocket != null)
        {
            SocketQuit();
        }
    }

    public void InitSocket()
    {
        // Server address from ServerIP and a fixed port; the connect runs on the background thread so
        // Awake never blocks.
        ip = IPAddress.Parse(ServerIP);
        ipEnd = new IPEndPoint(ip, 8877);
        connectThread = new Thread(new ThreadStart(SocketReceive));
        connectThread.IsBackground = true;
        connectThread.Start();
    }

    private void SocketConnect()
    {
        if (serverSocket != null)
        {
            serverSocket.Close();
        }
        serverSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        serverSocket.Connect(ipEnd);
        Debug.Log("Connected");
    }

    public void SendMsg(string key,int value)
    {
        msg m = new msg();
        m.key = key;
        m.value = value;

        string s=JsonUtility.ToJson(m);

        sendData = System.Text.Encoding.UTF8.GetBytes(s);
        // Nothing can be sent before the connection thread has connected.
        if (serverSocket == null || !serverSocket.Connected)
        {
            Debug.Log("Not connected");
            return;
        }
        serverSocket.Send(sendData, sendData.Length, SocketFlags.None);
    }

    private void SocketReceive()
    {
        SocketConnect();
        while (true)
        {
            recvData = new byte[1024];
            // Blocks until data arrives; zero means the server closed the connection. One Receive
            // may hold several whole JSON messages back to back; one split across two still breaks
            // parsing.
            recvLen = serverSocket.Receive(recvData);
            if (recvLen == 0)
                break;
            recvStr = System.Text.Encoding.UTF8.GetString(recvData, 0, recvLen);
            // Each message waits in the queue, under its lock, until Update hands it on.
            lock (received)
                foreach (string one in recvStr.Replace("}{", "}\n{").Split('\n'))
                    received.Enqueue(one);
            Debug.Log(recvStr);
        }
    }


    void Update()
    {
        // Hands the received messages to the main thread, because Unity objects may only be
        // touched there.
        lock (received)
            while (received.Count > 0)
                loom(received.Dequeue());
    }

    public void loom(string recvStr)
    {
        // Every registered handler with a matching key gets the echoed value; unknown keys are
        // ignored.
        msg data=JsonUtility.FromJson<msg>(recvStr);
        foreach(KeyValuePair<string, Action<int>> kv in response)
        {
            if(kv.Key==data.key)
            {
                kv.Value.Invoke(data.value);
            }
        }
    }



    private void SocketQuit()
    {
        if (connectThread != null)
        {
            // Abort is needed because Receive blocks and Interrupt alone does not end it; it comes
            // first, since an Interrupt pending when the abort is raised crashes Mono now and then.
            connectThread.Abort();
            connectThread.Interrupt();
        }
        if (serverSocket != null)
            serverSocket.Close();
    }

    public void addDic(string s,Action<int> a)
    {
        response.Add(s, a);
    }
}
