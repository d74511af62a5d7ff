// Does Unity's part for the game's scripts and no more: builds a scene in code from the real components of src/,
// reads the keyboard as typed lines on standard input, runs frames through the stand-in's player loop and prints,
// after each line, one line of what the scene shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Scene {
    public GameController gameController;
    public GameObject player;
    public Checkpoint checkpoint;
    public WinPoint winPoint;
    public Beater beatIndicator;
    public ScoreCounter scoreCounter;
    public BeatRecorder recorder;
    public Transform camera;
    public readonly List<GameObject> pieces = new List<GameObject>();
    string kind;

    static readonly Dictionary<string, KeyCode> keys = new Dictionary<string, KeyCode> {
        { "left", KeyCode.LeftArrow }, { "right", KeyCode.RightArrow }, { "up", KeyCode.UpArrow }, { "down", KeyCode.DownArrow },
        { "space", KeyCode.Space }, { "b", KeyCode.B }, { "pageup", KeyCode.PageUp }, { "pagedown", KeyCode.PageDown }, { "escape", KeyCode.Escape }
    };

    static Scene Begin(string kind, bool playing) {
        PlayerLoop.Clear();
        Application.isPlaying = playing;
        Scene scene = new Scene { kind = kind };
        scene.gameController = new GameObject("GameController") { tag = "GameController" }.AddComponent<GameController>();
        return scene;
    }

    void AddPlayer() {
        beatIndicator = new GameObject("BeatIndicator").AddComponent<RectTransform>().gameObject.AddComponent<Beater>();
        player = new GameObject("Player") { tag = "Player" };
        player.transform.position = new Vector3(0, 1, 0);
        player.AddComponent<AudioSource>();
    }

    static GameObject Box(string name, string tag, float x, float y, float z, Vector3 size, bool trigger) {
        GameObject box = new GameObject(name) { tag = tag };
        box.transform.position = new Vector3(x, y, z);
        BoxCollider collider = box.AddComponent<BoxCollider>();
        collider.size = size;
        collider.isTrigger = trigger;
        return box;
    }

    static GameObject Particles(string name) {
        GameObject particles = new GameObject(name);
        particles.AddComponent<ParticleSystem>();
        return particles;
    }

    // The player starts at (0, 1, 0). Right (+z): a lane with a block to climb at z = 2, a step down behind it, a
    // WinPoint over its end at z = 6. Left (-z): a Checkpoint over z = -1, then a gap. Up (-x): two tiles, then a gap.
    // Down (+x): a drop onto a ledge two tiles below. A DeathZone trigger lies under the whole level.
    public static Scene Play(string controllerName) {
        Scene scene = Begin("play", true);
        scene.gameController.startingPitchIndex = 2;
        scene.AddPlayer();
        GameObject player = scene.player;
        Component controller = player.AddComponent(typeof(GameController).Assembly.GetType(controllerName));
        player.AddComponent<Rigidbody>().isKinematic = true;
        CapsuleCollider capsule = player.AddComponent<CapsuleCollider>();
        capsule.height = 1;
        capsule.radius = 0.25f;
        capsule.enabled = false;    // as on Unity's Ignore Raycast layer: the player's rays do not meet the player
        player.AddComponent<Animator>();

        GameObject multiplier = new GameObject("Multiplier").AddComponent<RectTransform>().gameObject;
        scene.scoreCounter = multiplier.AddComponent<ScoreCounter>();
        scene.scoreCounter.TextObj_ = new GameObject("MultiplierText").AddComponent<RectTransform>().gameObject;
        scene.scoreCounter.TextObj_.AddComponent<Text>();
        if (controller is PlayerController4 controller4) {
            controller4.falling = new GameObject("Falling").AddComponent<AudioSource>();
            controller4.beatIndicator = scene.beatIndicator;
            controller4.scoreCounter = scene.scoreCounter;
        }

        GameObject camera = new GameObject("Camera");
        camera.transform.position = new Vector3(6, 6, -6);
        camera.AddComponent<CameraController>().target = player.transform;
        scene.camera = camera.transform;

        Vector3 tile = new Vector3(1, 1, 1), marker = new Vector3(0.5f, 0.5f, 0.5f);
        for (int z = -1; z <= 6; z++) Box("Tile", "Untagged", 0, 0, z, tile, false);
        Box("Block", "Untagged", 0, 1, 2, tile, false);
        for (int x = -2; x <= -1; x++) Box("Tile", "Untagged", x, 0, 0, tile, false);
        for (int x = 1; x <= 3; x++) Box("Ledge", "Untagged", x, -2, 0, tile, false);
        Box("DeathZone", "DeathZone", 0, -6, 0, new Vector3(40, 2, 40), true);

        scene.checkpoint = Box("Checkpoint", "Checkpoint", 0, 2, -1, marker, true).AddComponent<Checkpoint>();
        scene.checkpoint.particlePoints = new[] { Particles("CheckpointParticles"), Particles("CheckpointParticles") };
        GameObject win = Box("WinPoint", "WinPoint", 0, 2, 6, marker, true);
        win.AddComponent<ParticleSystem>();
        scene.winPoint = win.AddComponent<WinPoint>();
        scene.winPoint.winParticles = Particles("WinParticles");
        return scene;
    }

    public static Scene Record() {
        Scene scene = Begin("record", true);
        scene.AddPlayer();
        scene.recorder = new GameObject("BeatRecorder").AddComponent<BeatRecorder>();
        scene.recorder.UI = scene.beatIndicator.gameObject;
        return scene;
    }

    public static Scene Edit() {
        return Begin("edit", false);
    }

    // A level piece named by its class, at x y z, turned about y, with the MeshRenderer and material it needs.
    public GameObject Piece(string name, float x, float y, float z, float turn) {
        GameObject piece = new GameObject(name);
        piece.transform.position = new Vector3(x, y, z);
        piece.transform.rotation = Quaternion.Euler(0, turn, 0);
        piece.AddComponent<MeshRenderer>().sharedMaterial = new Material();
        if (name == "WinPoint") {
            piece.AddComponent<ParticleSystem>();
            piece.AddComponent<WinPoint>().winParticles = Particles("WinParticles");
        } else {
            piece.AddComponent(typeof(GameController).Assembly.GetType(name));
        }
        pieces.Add(piece);
        return piece;
    }

    // A line of keys pressed together and a number of frames (50 when none is given); in the editor, a tile size or a piece.
    public void Run(string line) {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (kind == "edit") {
            float[] numbers = words.Skip(1).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
            if (words[0] == "tileSize") gameController.tileSize = numbers[0];
            else Piece(words[0], numbers[0], numbers[1], numbers[2], numbers.Length > 3 ? numbers[3] : 0);
            PlayerLoop.Frame();
            return;
        }
        int frames;
        if (words.Length > 0 && int.TryParse(words[words.Length - 1], out frames)) words = words.Take(words.Length - 1).ToArray();
        else frames = 50;
        PlayerLoop.Frame(words.Select(w => keys[w]).ToArray());
        for (int i = 1; i < frames; i++) PlayerLoop.Frame();
    }

    public string Show() {
        string time = Time.time.ToString("F2", CultureInfo.InvariantCulture);
        string beat = beatIndicator?.transform.localScale.x.ToString("F2", CultureInfo.InvariantCulture);
        if (kind == "record") return $"t={time} beats={recorder.beats_.Count} beat={beat}";
        if (kind == "play") {
            return $"t={time} player={player.transform.position} pitch={player.GetComponent<AudioSource>().pitch}"
                + $" checkpoint={checkpoint.particlePoints[0].GetComponent<ParticleSystem>().isPlaying}"
                + $" win={winPoint.winParticles.GetComponent<ParticleSystem>().isPlaying}"
                + $" bops={player.GetComponent<Animator>().triggered.Count(t => t == "Bop")} beat={beat}"
                + $" multiplier={scoreCounter.TextObj_.GetComponent<Text>().text} camera={camera.position}";
        }
        return $"tileSize={gameController.tileSize}" + string.Concat(pieces.Select(p => $"\n{p.name} position={p.transform.position}"
            + $" rotation={p.transform.rotation.eulerAngles} scale={p.transform.localScale}"
            + (p.name.StartsWith("Tile") ? $" grid={p.GetComponent<MeshRenderer>().sharedMaterial.GetFloat("_GridThickness")}"
                + $"/{p.GetComponent<MeshRenderer>().sharedMaterial.GetFloat("_GridOpacity")}" : "")));
    }
}

public static class Program {
    public static void Main(string[] args) {
        string name = args.Length > 0 ? args[0] : "play";
        Scene scene;
        if (name == "record") {
            Directory.SetCurrentDirectory("src");   // the Unity project's folder, as in Unity
            scene = Scene.Record();
        } else if (name == "edit") {
            scene = Scene.Edit();
        } else {
            scene = Scene.Play(args.Length > 1 ? args[1] : "PlayerController4");
        }
        string line;
        while ((line = Console.ReadLine()) != null) {
            scene.Run(line);
            Console.WriteLine(scene.Show());
        }
    }
}
