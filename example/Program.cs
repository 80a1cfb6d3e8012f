// Plays the engine's part for the two scripts: holds the scene, steps them as Unity would, and takes
// taps and tilt from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Load builds the scene by hand and calls Awake. Step then plays one 0.02 s tick, the trigger
/// checks and one GUI pass, in that order, so OnGUI sees the state left by that tick's collisions.
/// </summary>
public static class Program {
    public static slalom game;
    public static Collider player;
    /// <summary>
    /// These are the cubes that overlap the player now. They are kept between steps so that
    /// OnTriggerEnter fires once per entry, not once per step.
    /// </summary>
    static HashSet<GameObject> touching = new HashSet<GameObject>();

    public static void Main(string[] args) {
        Load(args.Contains("iphone"));
        string line;
        while ((line = Console.ReadLine()) != null) {
            float tilt;
            // A number sets the sideways tilt, so "0.3" gives acceleration (0.3, 0, 0). Other
            // non-blank text names the button to tap. A blank line only lets time pass.
            if (float.TryParse(line, NumberStyles.Float, CultureInfo.InvariantCulture, out tilt)) {
                Input.acceleration = new Vector3(tilt, 0, 0);
            }
            else if (line.Trim() != "") {
                GUI.tapped = line.Trim();
            }
            // Each input line plays 50 ticks, which is one second of game time. Afterwards the tap
            // is cleared, so a label that matched no button is not carried over to the next line.
            for (var k = 0; k < 50; k++) {
                Step();
            }
            GUI.tapped = null;
            Console.WriteLine(string.Join(" | ", GUI.drawn));
        }
    }

    public static slalom Load(bool iphone) {
        Application.platform = iphone ? RuntimePlatform.IPhonePlayer : RuntimePlatform.LinuxPlayer;
        // The stubs keep the scene, clock, input and GUI in statics, so each load resets them
        // before building anew.
        GameObject.scene.Clear();
        touching.Clear();
        Time.time = 0;
        Input.acceleration = new Vector3(0, 0, 0);
        Screen.width = 640;
        Screen.height = 1136;
        GUI.tapped = null;
        var chic = new GameObject("chic");
        chic.tag = "Player";
        player = chic.AddComponent<Collider>();
        var co = new GameObject("scenery");
        co.tag = "co";
        co.transform.position = new Vector3(0, 0, -50);
        GameObject.scene.Add(chic);
        GameObject.scene.Add(co);
        // The gate, koi and sound objects are never added to the scene list. Only copies made
        // through Instantiate, which adds them, are found by tag searches or by Step.
        game = new GameObject("slalom").AddComponent<slalom>();
        game.chic = chic.transform;
        game.co = co.transform;
        var hit = Sound("hit");
        game.cube1 = Gate("cube1", hit);
        game.cube2 = Gate("cube2", hit);
        game.koi = new GameObject("koi").transform;
        game.koi.tag = "koi";
        game.se1 = Sound("beep");
        game.se2 = Sound("go");
        game.se3 = Sound("crash");
        game.tit = Art("tit");
        game.arr = Art("arr");
        game.arl = Art("arl");
        game.phone = Art("phone");
        game.skin = new GUISkin();
        // Awake is called by hand, and only after every field is set, because AddComponent here
        // runs no engine messages.
        game.Awake();
        return game;
    }

    public static void Step() {
        Time.time += 0.02f;
        game.FixedUpdate();
        foreach (var cube in GameObject.scene.Where(g => g.name == "Cube")) {
            var d = cube.transform.position - player.transform.position;
            // A cube touches the player when it is within 1 unit in both x and z; y is ignored.
            // For example, d = (0.5, 3, -0.8) touches.
            if (Math.Abs(d.x) > 1 || Math.Abs(d.z) > 1) {
                touching.Remove(cube);
            }
            else if (touching.Add(cube)) {
                cube.GetComponent<collide>().OnTriggerEnter(player);
            }
        }
        GUI.drawn.Clear();
        game.OnGUI();
    }

    static Transform Gate(string name, AudioSource hit) {
        var gate = new GameObject(name);
        gate.AddComponent<Rigidbody>();
        var cube = new GameObject("Cube");
        cube.transform.parent = gate.transform;
        cube.AddComponent<collide>().se4 = hit;
        return gate.transform;
    }

    static AudioSource Sound(string name) {
        return new GameObject(name).AddComponent<AudioSource>();
    }

    static Texture Art(string name) {
        var art = new Texture();
        art.name = name;
        return art;
    }
}
