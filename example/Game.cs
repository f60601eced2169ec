// The host's part, that Unity plays for the scripts: it builds the scenes "MainMenu" and "Level" in code, runs
// frames at a fixed step in real time and reads typed commands, one a line (README). Art is blank: materials
// and clips are empty placeholders with names.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Game
{
    /// <summary>
    /// Copied into the level's TcpSocket when the Level scene is built, so a change takes effect at
    /// the next build.
    /// </summary>
    public static string ServerIP = "127.0.0.1";
    public static bool RealTime = true;
    /// <summary>
    /// The camera's offset from the player. It places the camera at build time, and goto subtracts
    /// it again so that the camera, not the player, lands in front of the target.
    /// </summary>
    static readonly Vector3 eye = new Vector3(0, 0.5f, 0);

    static void Main(string[] args)
    {
        if (args.Length > 0) ServerIP = args[0];
        Start("MainMenu");
        // Console.ReadLine blocks, so a background thread feeds this queue and the frames never
        // wait on input. CompleteAdding at end of input lets IsCompleted turn true once the queue
        // is drained.
        var lines = new BlockingCollection<string>();
        new Thread(() => { string line; while ((line = Console.ReadLine()) != null) lines.Add(line); lines.CompleteAdding(); }) { IsBackground = true }.Start();
        while (!lines.IsCompleted && !Application.quitting)
        {
            // At most one command is taken per frame, and TryTake does not wait. A failing
            // command, such as one naming an unknown object, only prints its message.
            if (lines.TryTake(out var line))
                try { Do(line); } catch (Exception e) { Console.WriteLine(e.Message); }
            Frames(1);
        }
        TcpSocket.getInstance()?.Disconnect();
    }

    /// <summary>
    /// Both builders are registered again on each call, overwriting earlier ones. LoadScene only
    /// marks the scene pending, so the frame run here builds it at its end and calls Awake. Start
    /// methods wait for the next frame.
    /// </summary>
    public static void Start(string scene)
    {
        SceneManager.builders["MainMenu"] = () => Make("Menu").Add<MainMenuFunction>();
        SceneManager.builders["Level"] = Level;
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    /// <summary>
    /// each runs before every frame, so a message it sends is seen by that frame's Update. With
    /// RealTime on, each frame is followed by a sleep of deltaTime in milliseconds.
    /// </summary>
    public static void Frames(int count, Action each = null)
    {
        for (int i = 0; i < count; i++)
        {
            each?.Invoke();
            Engine.Frame();
            if (RealTime) Thread.Sleep((int)(Time.deltaTime * 1000));
        }
    }

    /// <summary>
    /// Looks through every object of the current scene, inactive ones included, and gives the first
    /// with that name, or null.
    /// </summary>
    static GameObject Named(string name) => Engine.objects.FirstOrDefault(o => o.name == name);
    public static GameObject Find(string name) => Named(name) ?? throw new ArgumentException("no object " + name);

    public static void Do(string line)
    {
        var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        // The second word names the target, except after wait (where it is seconds) and in look
        // away. An unknown name throws here before the command runs, and with one word the target
        // is null.
        var target = words.Length > 1 && words[0] != "wait" && words[1] != "away" ? Find(words[1]) : null;
        var player = Named("Player")?.transform;
        var camera = Named("Camera")?.transform;
        switch (words[0])
        {
            case "play": Find("Menu").SendMessage("PlayGame"); break;
            case "quit": Find("Menu").SendMessage("QuitGame"); break;
            // Keys and mouse buttons share one set that Engine.Frame clears at its end, so a press
            // is seen only by the frame that follows. A boxed KeyCode.Escape never equals the
            // boxed int 27, so the two cannot clash.
            case "esc": Input.down.Add(KeyCode.Escape); break;
            case "click": Input.down.Add(0); break;
            // Unparenting stops a moving platform from carrying the player on. The player is then
            // placed so the camera ends one unit before the target, facing +z. For Valve at (65,
            // 0, 0), the player goes to (65, -0.5, -1) and the camera to (65, 0, -1).
            case "goto":
                player.parent = null;
                player.position = target.transform.position - new Vector3(0, 0, 1) - eye;
                camera.forward = new Vector3(0, 0, 1);
                break;
            case "look":
                // Dividing by the length from the origin makes the direction unit length. With no
                // target, as in look away, the camera faces straight up.
                var to = target == null ? Vector3.up : target.transform.position - camera.position;
                camera.forward = to * (1 / Vector3.Distance(to, default));
                break;
            case "stand":
                player.parent = null;
                player.position = target.transform.position + Vector3.up;
                player.GetComponent<CharacterController>().isGrounded = true;
                break;
            case "jump": player.GetComponent<CharacterController>().isGrounded = false; break;
            // Stands in for a physics trigger. The player's Collider found here is its
            // CharacterController, which derives from Collider.
            case "enter": target.SendMessage("OnTriggerEnter", player.GetComponent<Collider>()); break;
            case "exit": target.SendMessage("OnTriggerExit", player.GetComponent<Collider>()); break;
            // For example, drag Valve 1 sends OnMouseDrag before each of 50 frames, prints the
            // valve, then releases it with OnMouseUp.
            case "drag":
                Frames(Steps(words[2]), () => target.SendMessage("OnMouseDrag"));
                Print(target);
                target.SendMessage("OnMouseUp");
                break;
            case "wait": Frames(Steps(words[1])); break;
            case "show":
                Console.WriteLine($"Scene {SceneManager.loaded}, cursor {Cursor.lockState}, {(Cursor.visible ? "visible" : "hidden")}");
                foreach (var o in Engine.objects.Where(o => o.activeInHierarchy)) Print(o);
                break;
            default: Console.WriteLine("unknown command: " + line); break;
        }
    }

    static void Print(GameObject o) => Console.WriteLine($"  {o.name} [{o.tag}]: {string.Join("; ", o.components)}");

    /// <summary>
    /// Rounds seconds to whole frames at the fixed step: 0.9 / 0.02 gives 45. Text that float.Parse
    /// rejects throws, and Main prints the error.
    /// </summary>
    static int Steps(string seconds) => (int)Math.Round(float.Parse(seconds) / Time.deltaTime);

    /// <summary>
    /// The position is set before the parent, and setting the parent keeps the world position, so x
    /// and y are world coordinates. Controller at 45 under Controls at 45 gets a local x of 0.
    /// </summary>
    static GameObject Make(string name, float x = 0, float y = 0, string tag = "Untagged", Transform parent = null)
    {
        var made = new GameObject(name) { tag = tag };
        made.transform.position = new Vector3(x, y, 0);
        made.transform.parent = parent;
        return made;
    }

    /// <summary>
    /// During a scene build, Awake waits until the whole scene exists, so fields set here are in
    /// place when Awake runs. Outside a build, Awake runs inside AddComponent, before set.
    /// </summary>
    static T Add<T>(this GameObject to, Action<T> set = null) where T : Component, new()
    {
        var added = to.AddComponent<T>();
        set?.Invoke(added);
        return added;
    }

    static T Art<T>(string name) where T : UnityEngine.Object, new() => new T { name = name };

    static GameObject Solid(string name, float x, float y = 0, string tag = "Untagged", Transform parent = null)
    {
        var made = Make(name, x, y, tag, parent);
        made.Add<Collider>();
        made.Add<Renderer>(r => r.material = Art<Material>("Stone"));
        return made;
    }

    // The player stands at z -6 facing the row of objects at z 0, 5 units apart.
    static void Level()
    {
        var player = Make("Player", tag: "Player");
        player.transform.position = new Vector3(0, 1, -6);
        player.Add<CharacterController>(c => { c.radius = 1; c.isGrounded = true; });
        player.Add<AudioSource>();
        var camera = Make("Camera", tag: "MainCamera", parent: player.transform);
        camera.transform.position = player.transform.position + eye;
        camera.Add<Camera>();
        // A reach of 3. From the start at z -6 the camera is over 6 units from every object in the
        // row, so nothing can be used until goto brings it within one unit.
        camera.Add<TriggerRay>(t => t.raylength = 3);
        player.Add<PlayerControl>(p =>
        {
            p.FallCounterText = Make("FallCounter").Add<Text>();
            p.ArtefactCounterText = Make("ArtefactCounter").Add<Text>();
            p.BlackScreen = Make("BlackScreen");
            p.BlackScreen.Add<Image>(i => i.color = new Color(0, 0, 0));
            p.BodyText = Make("BodyText").Add<Text>();
        });
        var crosshair = Make("Crosshair");
        crosshair.Add<Image>();
        crosshair.Add<ChangeColor>();
        Make("Events").Add<EventScript>();
        var network = Make("Network");
        network.Add<Init>();
        network.Add<TcpSocket>(t => t.ServerIP = ServerIP);

        for (int i = 1; i <= 4; i++)
            Make("Artefact" + i, 5 * i).Add<Collider>().gameObject.Add<ArtifactControl>(a => a.Collected = Art<AudioClip>("Chime"));
        // ResetPosition is a copy of the player's starting point (0, 1, -6), taken before anything
        // moves.
        Make("DeadZone", 0, -20).Add<Collider>(c => c.radius = 10).gameObject.Add<DeadZone>(d => d.ResetPosition = player.transform.position);
        Solid("MovingPlatform", 25, 0, "MovingPlatform").Add<PlatformMove>(m => { m.TimeLength = 4; m.SetDistance = 1; m.MoveXAxis = true; });

        // The template is built like any solid but taken out of the object list, so it neither
        // runs nor shows. Instantiate can still copy its components.
        var prefab = Solid("AppearedPlatform", 0);
        Engine.objects.Remove(prefab);
        Make("AppearTrigger", 30).Add<Collider>().gameObject.Add<PlatformAppearance>(a => a.PlatformPrefab = prefab);
        foreach (var (name, x) in new[] { ("IllusionPlatform", 35), ("SteppingPlatform", 40) })
        {
            var platform = Solid(name, x);
            platform.Add<AudioSource>();
            platform.Add<PlatformIllusion>(p =>
            {
                p.isIllusion = x == 35;
                p.Platform = platform;
                p.PlatformSounds = new[] { Art<AudioClip>("Hum"), Art<AudioClip>("Step") };
                p.PlatformMaterials = new[] { Art<Material>("Stone"), Art<Material>("Glow") };
            });
        }

        var controls = Make("Controls", 45);
        var controller = Solid("Controller", 45, 0, "PlatformController", controls.transform);
        controller.Add<AudioSource>(a => a.clip = Art<AudioClip>("Click"));
        // Built inactive before the setter runs, so that Find, which also sees inactive objects,
        // can hand it over.
        Solid("PuzzlePlatformB", 55).SetActive(false);
        controller.Add<Puzzle4Function>(p =>
        {
            p.NewPlacing = Make("ControlsPlace", 60).transform;
            p.ControlsGroup = controls;
            p.PlatformsToHide = new[] { Solid("PuzzlePlatformA", 50) };
            p.PlatformsToShow = new[] { Find("PuzzlePlatformB") };
        });

        var valve = Solid("Valve", 65);
        valve.Add<AudioSource>(a => a.clip = Art<AudioClip>("Creak"));
        valve.Add<ValveControl>(v => { v.ControlledGroup = Make("ValveGroup", 65, 3).transform; v.RotateSpeed = 45; v.isRotY = true; });

        var lamp = Make("Lamp", 70, 3);
        lamp.Add<Light>();
        Item("LightSwitch", 70, ItemDoSomeThing.ItemEffect.Light).TargetObj = lamp;
        Item("Turner", 75, ItemDoSomeThing.ItemEffect.Turn).TurnEurl = new Vector3(0, 90, 0);
        Item("Door", 80, ItemDoSomeThing.ItemEffect.Door).gameObject.Add<Animator>();
        Item("Box", 85, ItemDoSomeThing.ItemEffect.Force).gameObject.Add<Rigidbody>();

        var decoration = Make("Decoration", 90, 3);
        decoration.Add<Renderer>();
        decoration.Add<AutoRotate>(r => r.RotateSpeedY = 45);
        decoration.Add<RandomMaterial>(r => r.RandomMaterials = new[] { Art<Material>("Red"), Art<Material>("Green"), Art<Material>("Blue") });
    }

    static ItemDoSomeThing Item(string name, float x, ItemDoSomeThing.ItemEffect effect) =>
        Solid(name, x, 0, "interacting").Add<ItemDoSomeThing>(i => i.Myeffect = effect);
}
