/*
 * Drives the example host with its own command strings and checks the scene state that results,
 * with frames run back to back. The engine, the cursor, the socket instance and the relay server
 * are all static and shared, so tests run one at a time. The static constructor starts the server
 * once, the constructor resets state a previous test may leave, and Dispose disconnects the
 * client. Network checks poll with WaitFor because replies arrive on other threads and only take
 * effect during frames.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the scenes that the example builds, through its commands, with frames run at once.
public class GameTests : IDisposable
{
    /// <summary>
    /// Runs once before the first test: every test connects to this one server on port 8877.
    /// Turning RealTime off removes the sleep from each frame.
    /// </summary>
    static GameTests()
    {
        GameServer.Listen(8877);
        Game.RealTime = false;
    }

    /// <summary>
    /// xUnit makes a new instance for each test, so this resets static state that the previous test
    /// may have changed, EventScript.IsFound among it.
    /// </summary>
    public GameTests()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = false;
        EventScript.IsFound = false;
    }

    public void Dispose() => TcpSocket.getInstance()?.Disconnect();

    /// <summary>
    /// Game.Start builds the scene and runs Awake; the extra frame runs the Start methods.
    /// </summary>
    static void Level()
    {
        Game.Start("Level");
        Game.Frames(1);
    }

    /// <summary>
    /// One frame after each command, as the host's own loop does.
    /// </summary>
    static void Do(params string[] lines)
    {
        foreach (var line in lines) { Game.Do(line); Game.Frames(1); }
    }

    static T Get<T>(string name) => Game.Find(name).GetComponent<T>();
    static string Text(string name) => Get<Text>(name).text;
    static Vector3 Position(string name) => Game.Find(name).transform.position;

    /// <summary>
    /// Up to 300 rounds of a 10 ms sleep and one frame: about 3 s of wall time and 6 s of game
    /// time. On timeout it returns quietly, and the assertion that follows fails.
    /// </summary>
    static void WaitFor(Func<bool> done)
    {
        for (int i = 0; i < 300 && !done(); i++) { Thread.Sleep(10); Game.Frames(1); }
    }

    /// <summary>
    /// The key in the socket's response table whose entry targets this item's script. Single throws
    /// unless exactly one entry matches.
    /// </summary>
    static string Id(GameObject item) => TcpSocket.getInstance().response.Single(r => r.Value.Target == item.GetComponent<ItemDoSomeThing>()).Key;

    /// <summary>
    /// Reads a non-public instance field of the object's runtime type by reflection.
    /// </summary>
    static T Private<T>(object of, string field) => (T)of.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(of);

    [Fact]
    public void MainMenuFreesTheCursorAndItsButtonsPlayAndQuit()
    {
        Game.Start("MainMenu");
        Game.Frames(1);
        Assert.Equal(CursorLockMode.Confined, Cursor.lockState);
        Assert.True(Cursor.visible);
        // quit only sets a flag, so the menu still answers play afterwards.
        Do("quit");
        Assert.True(Application.quitting);
        Do("play");
        // The load waits until the end of the frame run inside Do, so Level is loaded once Do
        // returns.
        Assert.Equal("Level", SceneManager.loaded);
    }

    [Fact]
    public void LevelStartsWithAnEmptyHudAndEscapeGoesBackToTheMenu()
    {
        Level();
        Assert.Equal("Fall Count - 0", Text("FallCounter"));
        Assert.Equal("Artefacts - 0", Text("ArtefactCounter"));
        Assert.False(Game.Find("BlackScreen").activeSelf);
        Assert.Equal("", Text("BodyText"));
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(Cursor.visible);
        Do("esc");
        Assert.Equal("MainMenu", SceneManager.loaded);
    }

    [Fact]
    public void FourArtefactsEndTheGame()
    {
        Level();
        Do("enter Artefact1", "enter Artefact2", "enter Artefact3", "enter Artefact4");
        var audio = Get<AudioSource>("Player");
        Assert.Equal("Chime", audio.clip.name);
        Assert.True(audio.isPlaying);
        Assert.Equal("Artefacts - 4", Text("ArtefactCounter"));
        Assert.DoesNotContain(Engine.objects, o => o.GetComponent<ArtifactControl>() != null);
        // 1.1 s is 55 frames, plus the frame Do adds.
        Do("wait 1.1");
        Assert.False(Get<CharacterController>("Player").enabled);
        Assert.True(Game.Find("BlackScreen").activeSelf);
        Assert.StartsWith("ALL DONE!", Text("BodyText"));
        Do("wait 3");
        Assert.Equal("MainMenu", SceneManager.loaded);
    }

    [Fact]
    public void TheEndStartsAtTheFourthArtefactOnlyAndKeepsItsDelays()
    {
        Level();
        Do("enter Artefact1", "enter Artefact2", "enter Artefact3", "wait 2");
        Assert.False(Game.Find("BlackScreen").activeSelf);
        // Counting from the fourth enter, the enter and wait 0.9 make 47 frames (0.94 s), too
        // early, and wait 0.2 brings 58 (1.16 s), black. Then wait 2.8 reaches 199 frames (3.98
        // s), still the level, and wait 0.2 reaches 210 (4.2 s), the menu.
        Do("enter Artefact4", "wait 0.9");
        Assert.False(Game.Find("BlackScreen").activeSelf);
        Do("wait 0.2");
        Assert.True(Game.Find("BlackScreen").activeSelf);
        Do("wait 2.8");
        Assert.Equal("Level", SceneManager.loaded);
        Do("wait 0.2");
        Assert.Equal("MainMenu", SceneManager.loaded);
    }

    [Fact]
    public void FallingPutsThePlayerBackAndCountsIt()
    {
        Level();
        var start = Position("Player");
        // goto moves the player away first, so the check shows that the reset brings it back to
        // where it started.
        Do("goto Valve", "enter DeadZone");
        Assert.Equal(0, Vector3.Distance(start, Position("Player")), 3);
        Assert.Equal("Fall Count - 1", Text("FallCounter"));

        // Exceptions thrown by message methods are logged rather than thrown, so a failure here
        // would only show in the console output. The output is captured for the check and then
        // restored.
        var log = new StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        Game.Find("DeadZone").SendMessage("OnTriggerEnter", Get<Collider>("Box"));
        Console.SetOut(console);
        Assert.DoesNotContain("Exception", log.ToString());
        Assert.Equal("Fall Count - 1", Text("FallCounter"));
    }

    [Fact]
    public void AMovingPlatformSwingsAndCarriesThePlayer()
    {
        Level();
        Do("stand MovingPlatform");
        var platform = Game.Find("MovingPlatform").transform;
        Assert.Same(platform, Game.Find("Player").transform.parent);
        var offset = Position("Player") - platform.position;
        float least = 99, most = 0;
        // 200 frames are 4 s. With precision 1, the platform's x must reach both 25 and 27 to
        // within about 0.05, and the player's offset from it must not change.
        Game.Frames(200, () => { least = Math.Min(least, platform.position.x); most = Math.Max(most, platform.position.x); });
        Assert.Equal(25, least, 1);
        Assert.Equal(27, most, 1);
        Assert.Equal(0, Vector3.Distance(offset, Position("Player") - platform.position), 3);
    }

    [Fact]
    public void ThePlayerLeavesAMovingPlatformWhenNotGroundedOrOnAnotherOne()
    {
        Level();
        Do("stand MovingPlatform", "jump");
        Assert.Null(Game.Find("Player").transform.parent);
        // stand itself clears the parent, so this checks that standing on another platform does
        // not give the player back to the moving one.
        Do("stand MovingPlatform", "stand SteppingPlatform");
        Assert.Null(Game.Find("Player").transform.parent);
    }

    [Fact]
    public void AnAppearingPlatformComesWithThePlayerAndGoesWhenTheyLeave()
    {
        Level();
        Do("enter AppearTrigger");
        var platform = Engine.objects.Single(o => o.name == "AppearedPlatform(Clone)");
        // The copy appears at the trigger's position and is named as Instantiate names clones.
        Assert.Equal(0, Vector3.Distance(Position("AppearTrigger"), platform.transform.position), 3);
        Do("exit AppearTrigger");
        Assert.DoesNotContain(platform, Engine.objects);
    }

    [Fact]
    public void AnIllusionVanishesForFourSecondsAndASteppingPlatformLightsUp()
    {
        Level();
        Do("enter IllusionPlatform");
        Assert.Equal("Step", Get<AudioSource>("IllusionPlatform").lastOneShot.name);
        Assert.False(Get<Collider>("IllusionPlatform").enabled);
        Assert.False(Get<Renderer>("IllusionPlatform").enabled);
        // Counting from the enter, wait 3.8 makes 192 frames (3.84 s), still hidden; wait 0.2
        // makes 203 (4.06 s), back.
        Do("wait 3.8");
        Assert.False(Get<Collider>("IllusionPlatform").enabled);
        Do("wait 0.2");
        Assert.True(Get<Collider>("IllusionPlatform").enabled);
        Assert.True(Get<Renderer>("IllusionPlatform").enabled);

        Do("enter SteppingPlatform");
        Assert.Equal("Step", Get<AudioSource>("SteppingPlatform").lastOneShot.name);
        Assert.Equal("Glow", Get<Renderer>("SteppingPlatform").material.name);
        Do("exit SteppingPlatform");
        Assert.Equal("Stone", Get<Renderer>("SteppingPlatform").material.name);
    }

    [Fact]
    public void ThePuzzleControllerSwapsThePlatformsWhenClickedWithinReach()
    {
        Level();
        Assert.False(Game.Find("PuzzlePlatformA").activeSelf);
        // From the start, the camera at (0, 1.5, -6) is about 45 units from the controller, beyond
        // the ray's 3, so the click changes nothing.
        Do("look Controller", "click");
        Assert.False(Game.Find("PuzzlePlatformB").activeSelf);
        Assert.False(Get<AudioSource>("Controller").isPlaying);
        Do("goto Controller", "click");
        Assert.False(Game.Find("PuzzlePlatformA").activeSelf);
        Assert.True(Game.Find("PuzzlePlatformB").activeSelf);
        Assert.True(Get<AudioSource>("Controller").isPlaying);
        Assert.Equal(0, Vector3.Distance(Position("ControlsPlace"), Position("Controls")), 3);
    }

    [Fact]
    public void DraggingTheValveInReachTurnsItsGroupWithItsSound()
    {
        Level();
        var valve = Game.Find("Valve");
        // Out of reach, 50 frames of dragging must leave the valve and its group unturned.
        Do("drag Valve 1");
        Assert.Equal(0, valve.transform.eulerAngles.y);
        Assert.Equal(0, Game.Find("ValveGroup").transform.eulerAngles.y);
        Do("goto Valve");
        Game.Frames(50, () => valve.SendMessage("OnMouseDrag"));
        Assert.True(Get<AudioSource>("Valve").isPlaying);
        Assert.Equal(90, valve.transform.eulerAngles.y, 1);
        // Vector3.ToString rounds to two decimals, so comparing the strings allows small float
        // error.
        Assert.Equal(new Vector3(0, 45, 0).ToString(), Game.Find("ValveGroup").transform.eulerAngles.ToString());
        valve.SendMessage("OnMouseUp");
        Assert.False(Get<AudioSource>("Valve").isPlaying);
    }

    [Fact]
    public void DecorationTurnsSteadilyWithARandomMaterial()
    {
        Level();
        var before = Game.Find("Decoration").transform.eulerAngles.y;
        Game.Frames(50);
        // 50 frames are 1 s, so a RotateSpeedY of 45 must give 45 degrees to within about 0.05.
        Assert.Equal(45, Game.Find("Decoration").transform.eulerAngles.y - before, 1);
        Assert.Contains(Get<Renderer>("Decoration").material.name, new[] { "Red", "Green", "Blue" });
    }

    [Fact]
    public void TheCrosshairFindsItemsAndAClickUsesLightAndTurn()
    {
        Level();
        Do("goto LightSwitch");
        Assert.Equal(Color.red, Get<Image>("Crosshair").color);
        Do("click");
        Assert.False(Get<Light>("Lamp").enabled);
        // look away points the camera straight up, off every item, so the crosshair turns white
        // again.
        Do("look away");
        Assert.Equal(Color.white, Get<Image>("Crosshair").color);
        Do("goto Turner", "click");
        Assert.Equal(90, Game.Find("Turner").transform.eulerAngles.y);
    }

    [Fact]
    public void TheCrosshairOnlyFindsInteractingItemsWithinReach()
    {
        Level();
        // The switch is too far from the start, and the valve is in reach but not tagged
        // interacting. Leaving the switch for the valve must clear the flag.
        Do("look LightSwitch");
        Assert.False(EventScript.IsFound);
        Do("goto Valve");
        Assert.False(EventScript.IsFound);
        Do("goto LightSwitch", "goto Valve");
        Assert.False(EventScript.IsFound);
        Assert.Equal(Color.white, Get<Image>("Crosshair").color);
    }

    [Fact]
    public void DoorAndForceActOnTheServersEchoForEveryClient()
    {
        Level();
        var socket = TcpSocket.getInstance();
        WaitFor(() => Private<Socket>(socket, "serverSocket")?.Connected == true);
        var door = Game.Find("Door");
        var open = door.GetComponent<Animator>();
        // No frame runs during the sleep, so the door stays shut until frames handle the server's
        // echo.
        door.SendMessage("ItemDO");
        Thread.Sleep(200);
        Assert.False(open.GetBool("door_open"));
        WaitFor(() => open.GetBool("door_open"));
        Assert.True(open.GetBool("door_open"));

        using (var other = new TcpClient("127.0.0.1", 8877))
        {
            // The same JSON shape as msg, with the door's id and value 0.
            var message = "{\"key\":\"" + Id(door) + "\",\"value\":0}";
            other.Client.Send(Encoding.UTF8.GetBytes(message));
            WaitFor(() => !open.GetBool("door_open"));
            Assert.False(open.GetBool("door_open"));
            // An unknown key must change nothing.
            other.Client.Send(Encoding.UTF8.GetBytes("{\"key\":\"none\",\"value\":0}"));
            Do("wait 0.5");
            Assert.False(open.GetBool("door_open"));

            // Two messages before one frame, then three in one chunk: each reaches the door.
            foreach (var (chunks, opened) in new[] { (new[] { message, message }, false), (new[] { message + message + message }, true) })
            {
                // The 200 ms gaps make each send arrive as its own chunk. The expected states fit
                // one flip per message: two flips from closed leave the door closed, and three
                // open it.
                foreach (var chunk in chunks) { other.Client.Send(Encoding.UTF8.GetBytes(chunk)); Thread.Sleep(200); }
                Game.Frames(1);
                Assert.Equal(opened, open.GetBool("door_open"));
            }
        }

        Do("goto Box", "click");
        WaitFor(() => Get<Rigidbody>("Box").force.z != 0);
        Assert.Equal(new Vector3(0, 0, 250).ToString(), Get<Rigidbody>("Box").force.ToString());

        socket.Disconnect();
        // Disconnect must end the connecting thread within 2 s and close the socket.
        Assert.True(Private<Thread>(socket, "connectThread").Join(2000));
        Assert.False(Private<Socket>(socket, "serverSocket").Connected);
    }

    [Fact]
    public void AReloadedLevelKeepsItsIdsAndTheThreadEndsWhenTheServerCloses()
    {
        Level();
        var id = Id(Game.Find("Door"));
        Do("esc", "play");
        Game.Frames(1);
        // The door's id is the same after the level is reloaded.
        Assert.Equal(id, Id(Game.Find("Door")));

        var socket = TcpSocket.getInstance();
        WaitFor(() => Private<Socket>(socket, "serverSocket")?.Connected == true);
        // The server's side of this connection is the accepted socket whose remote end is the
        // client's local end. The lock matches the server's accepting thread.
        var local = Private<Socket>(socket, "serverSocket").LocalEndPoint;
        WaitFor(() => { lock (GameServer.clients) return GameServer.clients.Any(c => c.RemoteEndPoint.Equals(local)); });
        // Shutting down the server's sockets must end the client's thread within 2 s.
        lock (GameServer.clients) GameServer.clients.ForEach(c => c.Shutdown(SocketShutdown.Both));
        Assert.True(Private<Thread>(socket, "connectThread").Join(2000));
    }
}
