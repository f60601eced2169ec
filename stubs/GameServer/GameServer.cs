// Stand-in for the game's TCP server, which cannot be had here. It listens on 127.0.0.1, port 8877 unless
// given another, and relays every chunk that it receives to every connected client, the sender included.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public static class GameServer
{
    public static readonly List<Socket> clients = new List<Socket>();

    static void Main(string[] args)
    {
        Listen(args.Length > 0 ? int.Parse(args[0]) : 8877);
        Thread.Sleep(Timeout.Infinite);
    }

    public static void Listen(int port)
    {
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("Game server stand-in on " + listener.LocalEndpoint);
        new Thread(() =>
        {
            while (true)
            {
                var client = listener.AcceptSocket();
                lock (clients) clients.Add(client);
                new Thread(() => Relay(client)) { IsBackground = true }.Start();
            }
        }) { IsBackground = true }.Start();
    }

    static void Relay(Socket client)
    {
        var chunk = new byte[1024];
        int length;
        try
        {
            while ((length = client.Receive(chunk)) > 0)
                lock (clients)
                    foreach (var other in clients)
                        try { other.Send(chunk, length, SocketFlags.None); } catch (SocketException) { }
        }
        catch (SocketException) { }
        lock (clients) { clients.Remove(client); client.Close(); }
    }
}
