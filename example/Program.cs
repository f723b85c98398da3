// The start: does the engine's part. It builds the scene and its prefabs in code, feeds the
// input typed on standard input frame by frame, and prints what the screen would show.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using TMPro;

public class World {
    static readonly string[] axisNames = { "Horizontal", "Vertical", "MouseX", "MouseY" };

    public PlayerManager local, remote;
    public MobController wolf, giant;
    public MeshFilter sky;
    public int frame;

    // Each object is built inactive, its fields are set, then it is activated.
    public static World Build()
    {
        // Clears the scene, clock, input and network state held in static fields, so a second
        // Build starts from an empty scene at time 0.
        Engine.Reset();
        // Fixes the seed of UnityEngine.Random, so any script that draws from it gets the same
        // sequence on every run and the printed screens repeat.
        UnityEngine.Random.InitState(1);
        World world = new World();
        new GameObject("NetworkManager").AddComponent<NetworkManager>().StartHost();
        new GameObject("spectateCamera").AddComponent<Camera>();

        // The flare and projectile objects stay inactive as templates. The stub's frame loop and
        // FindObjectsOfType skip inactive objects, so they never get Start or Update and are not
        // counted on the screen; only clones made by Instantiate, which activates them, are.
        GameObject flare = Inactive("flare");
        flare.AddComponent<ParticleSystem>().duration = 0.5f;
        flare.AddComponent<flareBehavior>();
        GameObject projectile = Inactive("projectile");
        baseProjectileBehavior shot = projectile.AddComponent<baseProjectileBehavior>();
        shot.speed = 40;
        shot.damage = 10;
        shot.lifetime = 3;

        // The remote player stands 10 units along +z, which is straight ahead of the local player
        // at its starting rotation.
        world.local = Player(new Vector3(0, 0, 0), true, flare, projectile);
        world.remote = Player(new Vector3(0, 0, 10), false, flare, projectile);
        // The tags "specie" and "giant" are the two that baseProjectileBehavior treats as mobs and
        // damages through MobController.TakeDamage.
        world.wolf = Mob("specie", "Wolf", 50, new Vector3(25, 0, 0));
        world.giant = Mob("giant", "Giant", 200, new Vector3(-15, 0, 0));
        world.sky = Sky(20);
        return world;
    }

    static GameObject Inactive(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    static GameObject Child(string name, Transform parent, Vector3 localPosition)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.localPosition = localPosition;
        return go;
    }

    // A panel that floats over its parent and faces the local player's UI camera.
    static GameObject Panel(string name, Transform parent)
    {
        GameObject panel = Child(name, parent, new Vector3(0, 2.5f, 0));
        panel.AddComponent<RectTransform>();
        panel.AddComponent<Canvas>();
        panel.AddComponent<onObjUI>();
        return panel;
    }

    static TextMeshProUGUI Text(string name, Transform parent)
    {
        return Child(name, parent, Vector3.zero).AddComponent<TextMeshProUGUI>();
    }

    // The player prefab.
    public static PlayerManager Player(Vector3 position, bool isLocal, GameObject flare, GameObject projectile)
    {
        GameObject root = Inactive("player");
        // baseProjectileBehavior looks for this tag before it calls PlayerManager.TakeDmg.
        root.tag = "Player";
        root.transform.position = position;
        CharacterController controller = root.AddComponent<CharacterController>();
        // With this centre, the box spans 0 to 2 above the feet and ±0.5 on x and z. At the origin
        // that is (-0.5, 0, -0.5) to (0.5, 2, 0.5).
        controller.size = new Vector3(1, 2, 1);
        controller.center = new Vector3(0, 1, 0);
        PlayerManager manager = root.AddComponent<PlayerManager>();
        playerMove move = root.AddComponent<playerMove>();
        move.horizontalInputName = "Horizontal";
        move.verticalInputName = "Vertical";
        move.moveSpeed = 5;
        move.jumpKey = KeyCode.Space;
        // Under the stub's linear curve, the factor falls from 1 at 0 s to 0 at 0.5 s. At 0.25 s
        // it is 0.5.
        move.jumpFallOff = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 0));
        move.jumpMultiplier = 10;

        Child("playerBody", root.transform, Vector3.zero).AddComponent<MeshRenderer>();
        // The eye sits 1.6 above the feet, inside the player's own box. The stub's Raycast never
        // reports a collider that holds the ray's origin, so rays cast from the eye skip this
        // player.
        GameObject eye = Child("mainCamera", root.transform, new Vector3(0, 1.6f, 0));
        Camera mainCamera = eye.AddComponent<Camera>();
        playerLook look = eye.AddComponent<playerLook>();
        look.mouseXInputName = "MouseX";
        look.mouseYInputName = "MouseY";
        look.mouseSensitivity = 60;
        look.minXAxisAngle = -60;
        look.maxXAxisAngle = 60;
        look.playerBody = root.transform;
        Transform side = Child("sideMarker", eye.transform, new Vector3(0.3f, -0.3f, 0.5f)).transform;
        Transform aim = Child("aimMarker", eye.transform, new Vector3(0, -0.2f, 0.5f)).transform;
        // The gun starts at the side marker's offset.
        GameObject gun = Child("gun", eye.transform, side.localPosition);
        gunController gunScript = gun.AddComponent<gunController>();
        gunScript.sideMarker = side;
        gunScript.aimMarker = aim;
        gunScript.baseChargeTime = 1;
        gunScript.minFOV = 30;
        // Looking straight ahead, the barrel sits at (0.3, 1.3, 1.0) from the feet: the eye, plus
        // the side offset, plus 0.5 forward. That is outside the player's box, which ends at z
        // 0.5.
        Transform barrel = Child("barrel", gun.transform, new Vector3(0, 0, 0.5f)).transform;

        // The UI camera is a child of the root, not of the eye, so turning the eye transform does
        // not carry over to it. Only its position copies the eye's.
        GameObject uiEye = Child("UICamera", root.transform, eye.transform.localPosition);
        manager.playerUICamera = uiEye.AddComponent<Camera>();
        simpleFOVonUICam fov = uiEye.AddComponent<simpleFOVonUICam>();
        fov.mainCam = mainCamera;
        fov.uiCam = manager.playerUICamera;

        manager.clientGUI = Child("clientGUI", root.transform, Vector3.zero);
        GUISystem hud = manager.clientGUI.AddComponent<GUISystem>();
        Child("targetLine", manager.clientGUI.transform, Vector3.zero).AddComponent<LineRenderer>();
        hud.playerHP = Text("playerHP", manager.clientGUI.transform);
        hud.endPositionUILine = Child("endPositionUILine", manager.clientGUI.transform, new Vector3(0.3f, 1.3f, 1)).transform;
        hud.infoTarget = Child("infoTarget", manager.clientGUI.transform, Vector3.zero);
        hud.targetName = Text("targetName", hud.infoTarget.transform);
        hud.targetCurrentMaxHP = Text("targetCurrentMaxHP", hud.infoTarget.transform);
        manager.visualMarker = Panel("visualMarker", root.transform);

        // These three arrays hold one entry each, and the same index pairs a barrel with its
        // projectile and fire effect.
        manager.gunBarrelsTransform = new[] { barrel };
        manager.projectilesPrefabs = new[] { projectile };
        manager.gunFireEffects = new[] { flare };
        NetworkServer.AddPlayer(root, isLocal);
        return manager;
    }

    public static MobController Mob(string tag, string name, float maxHP, Vector3 position)
    {
        GameObject root = Inactive(name);
        root.tag = tag;
        root.transform.position = position;
        // The box spans ±1 on x and z around the mob and 0 to 2 in height, as the stub's Collider
        // places it.
        MeshCollider box = root.AddComponent<MeshCollider>();
        box.size = new Vector3(2, 2, 2);
        box.center = new Vector3(0, 1, 0);
        MobController mob = root.AddComponent<MobController>();
        mob.mobName = name;
        mob.maxHP = maxHP;
        Panel("panel", root.transform);
        // Mobs are activated here, unlike players, whose root is left inactive for
        // NetworkServer.AddPlayer.
        root.SetActive(true);
        return mob;
    }

    // A flat grid of gridSize x gridSize vertices, row by row, high above the players.
    public static MeshFilter Sky(int gridSize)
    {
        GameObject root = Inactive("sky");
        root.transform.position = new Vector3(0, 100, 0);
        MeshFilter filter = root.AddComponent<MeshFilter>();
        filter.mesh = new Mesh();
        List<Vector3> grid = new List<Vector3>();
        for (int i = 0; i < gridSize; i++)
        {
            // Vertex i * gridSize + j lies at (10j, 0, 10i). For 20 that gives 400 vertices
            // covering 0 to 190 on x and z.
            for (int j = 0; j < gridSize; j++) grid.Add(new Vector3(10 * j, 0, 10 * i));
        }
        filter.mesh.SetVertices(grid);
        generateSky morph = root.AddComponent<generateSky>();
        morph.gridSize = gridSize;
        morph.secToGenerate = 4;
        morph.minHigh = -20;
        morph.maxHigh = 20;
        root.SetActive(true);
        return filter;
    }

    public static int Count<T>()
    {
        // Only components on active objects are found, and a destroyed object leaves the scene at
        // the end of its frame. The count therefore covers live clones only.
        return GameObject.FindObjectsOfType<T>().Length;
    }

    // One line of input: a number of frames, then the axes (Name=value) and keys held during
    // them. It runs them at 1/60 s each and returns what the screen shows.
    public string Run(string line)
    {
        string[] words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        int frames = 0;
        // If the first word is not an integer, no frames run and that word is read as an input
        // word. For example, "Space" alone sets the held keys and prints the screen unchanged.
        bool counted = words.Length > 0 && int.TryParse(words[0], out frames);
        Dictionary<string, float> axes = new Dictionary<string, float>();
        List<KeyCode> keys = new List<KeyCode>();
        List<string> unknown = new List<string>();
        foreach (string word in words.Skip(counted ? 1 : 0))
        {
            string[] pair = word.Split('=');
            // An axis needs one of the four names and an invariant-culture number, as in
            // "MouseX=-1.5". A bad value falls through to the key test and then to unknown.
            if (pair.Length == 2 && axisNames.Contains(pair[0]) && float.TryParse(pair[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float value)) axes[pair[0]] = value;
            else if (System.Enum.GetNames(typeof(KeyCode)).Contains(word)) keys.Add(System.Enum.Parse<KeyCode>(word));
            else unknown.Add(word);
        }
        // Each line replaces everything held before, so axes and keys it does not name go back to
        // 0 and released. The stub's GetKeyDown compares against the previous frame, so a key
        // named on consecutive lines counts as pressed only once.
        Input.Hold(axes, keys.ToArray());
        // Frames are 1/60 s each, so "60" advances the clock by one second.
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame(1 / 60f);
            frame++;
        }
        return Screen() + (unknown.Count > 0 ? " | unknown: " + string.Join(" ", unknown) : "");
    }

    string Screen()
    {
        // The root holds no camera and mainCamera is added before UICamera, so the depth-first
        // search finds the eye's camera first.
        Transform body = local.transform, eye = local.GetComponentInChildren<Camera>().transform;
        GUISystem hud = local.clientGUI.GetComponent<GUISystem>();
        int gridSize = sky.GetComponent<generateSky>().gridSize;
        string target = hud.infoTarget.activeSelf ? hud.targetName.text + " " + hud.targetCurrentMaxHP.text : "none";
        // The stub's bool conversion is false for a destroyed object, which prints a killed mob as
        // "gone". "shown" or "hidden" reflects whether its panel's Canvas is enabled.
        string mobs = string.Join(", ", new[] { wolf, giant }.Select(m => !m ? "gone" :
            m.mobName + " " + m.getMobHp + (m.GetComponentInChildren<Canvas>().enabled ? " shown" : " hidden")));
        return string.Format(CultureInfo.InvariantCulture,
            "frame {0}: pos {1} yaw {2:F1} pitch {3:F1} | fov {4:F1}/{5:F1} | cursor {6} | HP {7} | target {8} | remote HP {9} | {10} | flares {11} projectiles {12} | sky {13:F2}",
            frame, body.position, Degrees(System.Math.Atan2(body.forward.x, body.forward.z)), Degrees(System.Math.Asin(eye.forward.y)),
            eye.GetComponent<Camera>().fieldOfView, local.playerUICamera.fieldOfView, Cursor.lockState, hud.playerHP.text, target,
            remote.getCurrentHP, mobs, Count<flareBehavior>(), Count<baseProjectileBehavior>(), sky.mesh.vertices[gridSize / 2 * (gridSize + 1)].y);
    }

    static double Degrees(double radians)
    {
        return radians * 180 / System.Math.PI;
    }
}

public static class Program {
    public static void Main()
    {
        World world = World.Build();
        string line;
        while ((line = System.Console.ReadLine()) != null) System.Console.WriteLine(world.Run(line));
    }
}
