/*
 * Runs a tilt-steered slalom game as a state machine on the static md. At 0 the title screen is
 * shown, 1 is play, 3 is a one-step crash flag and 2 shows the retry screen. OnGUI buttons call
 * start, which resets state, clears koi-tagged objects and queues five gates through add.
 * FixedUpdate turns tilt into sideways motion and calls Upd, which scrolls objects toward +z,
 * removes or wraps them, spawns further gates and adds to the distance m. When md reaches 3, from
 * the side limits here or from collide, FixedUpdate saves and reports the best distance and then
 * sets md to 2.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
[System.Serializable]
public class slalom : MonoBehaviour {
    public Transform chic;

    public Transform koi;

    public Transform cube1;

    public Transform cube2;

    public Transform flag;

    public Transform co;

    public float[] x;

    public float[] y;

    public float[] z;

    public float[] r;

    public float[] g;

    public float[] b;

    public float vx;

    public float vz;

    public float mx;

    public float mz;

    public float fz;

    public float fps;

    public float bt;

    public float m;

    public float nm;

    public float hm;

    public float lv;

    public float nf;

    public int cb;

    public int ct;

    public int tm;

    public int fl;

    public float sp;

    public int max;

    /// <summary>
    /// Static, so collide reads and writes the same value through the class name, and every
    /// instance sees each change.
    /// </summary>
    [System.NonSerialized]
    public static int md;

    public string s;

    public Texture tit;

    public Texture arr;

    public Texture arl;

    public Texture phone;

    public AudioSource se1;

    public AudioSource se2;

    public AudioSource se3;

    public GUISkin skin;

    /// <summary>
    /// Counts sessions in cb and keeps it under PlayerPrefs key "cb". On every third call it wraps
    /// to 0 and sets "ad" to 1; for example cb 2 becomes 3, then resets to 0.
    /// </summary>
    public virtual void chart() {
        cb++;
        if (cb >= 3) {
            cb = 0;
            PlayerPrefs.SetInt("ad", 1);
        }
        PlayerPrefs.SetInt("cb", cb);
    }

    public virtual void Awake() {
        // The best distance and the session count survive restarts through PlayerPrefs.
        hm = PlayerPrefs.GetFloat("hm");
        cb = PlayerPrefs.GetInt("cb");
        x = new float[200];
        y = new float[200];
        r = new float[200];
        g = new float[200];
        b = new float[200];
        md = 0;
        max = 10;
        nm = 10;
        nf = 30;
        bt = Time.time;
        // Marks the first 100 slots at -100 so init, which checks y <= -10, treats them as free.
        for (var i = 0; i < 100; i++) {
            y[i] = -100;
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            Social.localUser.Authenticate(delegate(bool success) {
                if (success) {
                    Debug.Log("Authentication successful");
                    var userInfo = "Username: " + Social.localUser.userName + "\nUser ID: " + Social.localUser.id + "\nIsUnderage: " + Social.localUser.underage;
                    Debug.Log(userInfo);
                }
                else Debug.Log("Authentication failed");
            });
        }
        TapForTap.initialize("YOUR_TAPFORTAP_APP_ID");
        TapForTap.CreateAdView(TapForTapVerticalAlignment.Bottom, TapForTapHorizontalAlignment.Right);
        // Counts the launch itself as a session.
        chart();
    }

    public virtual void init() {
        // Only slot 0 is checked. When it is free it gets a random x in [-7,7] and z = -10 - i*10,
        // which is -10 here, and a koi is spawned there with a random yaw.
        for (var i = 0; i < 1; i++) {
            if (y[i] <= -10) {
                x[i] = Random.Range(- 7f, 7f);
                y[i] = (- 10) - (i * 10);
                r[i] = Random.Range(0f, 1f);
                g[i] = Random.Range(0f, 1f);
                b[i] = Random.Range(0f, 1f);
                var v3 = new Vector3(x[i], 1f, y[i]);
                Instantiate(koi, v3, Quaternion.Euler(0, Random.Range(0, 360), 0));
            }
        }
    }

    /// <summary>
    /// Places the next gate at depth fz. The spread lv is m/30, capped at 4.5; at m=60, lv=2, so
    /// cube1 lands at x in [-2,0] and cube2 at [0,2].
    /// </summary>
    public virtual void add() {
        print("add:");
        // This local x hides the field array x inside this method.
        var x = default(float);
        var t = default(Transform);
        lv = m / 30f;
        if (lv > 4.5f) {
            lv = 4.5f;
        }
        if (fl == 0) {
            x = Random.Range(0f, - lv);
            t = ((Transform)(Instantiate(cube1, (new Vector3(x, 0.3f, fz)), Quaternion.Euler(0, 0, 0))));
        }
        else {
            x = Random.Range(0f, lv);
            t = ((Transform)(Instantiate(cube2, (new Vector3(x, 0.3f, fz)), Quaternion.Euler(0, 0, 0))));
        }
        // The tag lets Upd scroll the gate and start destroy it.
        t.rigidbody.tag = "koi";
        // Consecutive gates sit 20 units apart, and fl alternates them between left and right.
        fz -= 20;
        fl = 1 - fl;
    }

    public virtual void start() {
        // Starts a countdown: FixedUpdate counts up, beeps at -80 and -40, plays the go sound at
        // 0, and distance accrues only from 0 on.
        tm = - 100;
        m = 0;
        mx = 0;
        mz = 0;
        vx = 0;
        vz = 0;
        md = 0;
        fz = - 20;
        max = 10;
        nm = 10;
        nf = 10;
        var p = chic.position;
        p.z = 0;
        chic.position = p;
        // These edit raw quaternion components, not Euler angles.
        var rx = chic.rotation;
        rx.x = 0;
        chic.rotation = rx;
        var rz = chic.rotation;
        rz.z = 0;
        chic.rotation = rz;
        var gg = GameObject.FindGameObjectsWithTag("koi");
        foreach (var g in gg) {
            foreach (Transform t in g.transform) {
                Destroy(t.gameObject);
            }
            Destroy(g);
        }
        // With fz at -20, five calls place gates at z -20 to -100 and leave fz at -120.
        add();
        add();
        add();
        add();
        add();
        md = 1;
        TapForTap.RemoveAdView();
    }

    /// <summary>
    /// Takes the leading integer from the underscore-separated s and consumes it: "12_7_" returns
    /// 12 and leaves "7_". It returns 0 for an empty s, a missing underscore or an empty token;
    /// int.Parse throws on a non-numeric token.
    /// </summary>
    public virtual int tk() {
        if (s == "") {
            return 0;
        }
        var n = s.IndexOf('_');
        if (n < 0) {
            return 0;
        }
        var a = s.Substring(0, n);
        if (a.Length == 0) {
            return 0;
        }
        s = s.Substring(n + 1);
        return int.Parse(a);
    }

    public virtual void FixedUpdate() {
        tm++;
        if (tm == - 80 || tm == - 40) {
            se1.Play();
        }
        if (tm == 0) {
            se2.Play();
        }
        if (md == 1) {
            // Tilt adds to vx with no damping, so sideways speed builds until the player tilts
            // back.
            vx += Input.acceleration.x / 75f;
        }
        vz = 0.15f;
        // vz is the larger of 0.15 and sp, so forward speed rises only past m=390
        // ((0.15-0.02)*3000) and reaches the 0.3 cap at m=840.
        sp = 0.02f + m / 3000f;
        if (sp > 0.3f) {
            sp = 0.3f;
        }
        if (vz < sp) {
            vz = sp;
        }
        mx += vx;
        mz += vz;
        // Going past x ±7 clamps the position and counts as a crash.
        if (mx < - 7f) {
            mx = - 7f;
            vx = 0;
            md = 3;
        }
        if (mx > 7f) {
            mx = 7f;
            vx = 0;
            md = 3;
        }
        // Upd runs before the crash check, so the crash step still scrolls the world.
        Upd();
        if (md == 3) {
            se3.Play();
            chart();
            TapForTap.CreateAdView(TapForTapVerticalAlignment.Bottom, TapForTapHorizontalAlignment.Right);
            if (m > hm) {
                hm = m;
                PlayerPrefs.SetFloat("hm", hm);
                // The score is truncated to whole meters: hm 123.47 gives 1234, then 123.4, then
                // 123.
                Social.ReportScore((long)(((int)(hm * 10)) / 10f), "gsscore", null);
            }
            md = 2;
        }
    }

    public virtual void Upd() {
        var rnd = default(float);
        var gg = GameObject.FindGameObjectsWithTag("koi");
        foreach (var g in gg) {
            // Each object drifts along its own forward by (1 + m/60)/1000 per step, which is 0.001
            // at m=0, and then moves +z by vz with the world.
            g.transform.position = g.transform.position + ((g.transform.forward * ((0.02f + m / 3000f) / 0.02f / 1000f)));
            var gZ = g.transform.position.z + vz;
            var v = g.transform.position;
            v.z = gZ;
            g.transform.position = v;
            rnd = Random.Range(0f, 0.1f);
            // Objects past z 40 are destroyed along with their children.
            if (g.transform.position.z > 40) {
                foreach (Transform t in g.transform) {
                    Destroy(t.gameObject);
                }
                Destroy(g);
            }
        }
        // fz moves with the scrolling world. A gate is added whenever fz rises above -(100+nf), so
        // nf sets how much track is queued ahead. nf shrinks with m, from about 60 at m=0 to the
        // floor of 25 from about m=700.
        fz += vz;
        if (fz + 100 > - nf) {
            nf = 60 - m / 20f + Random.Range(0f, 3f);
            if (nf < 25f) {
                nf = 25f;
            }
            add();
        }
        gg = GameObject.FindGameObjectsWithTag("co");
        foreach (var g in gg) {
            g.transform.position = g.transform.position + ((g.transform.forward * ((0.02f + m / 3000f) / 0.02f / 1000f)));
            var gZ = g.transform.position.z + vz;
            var v = g.transform.position;
            v.z = gZ;
            g.transform.position = v;
            // Objects tagged co are not destroyed but moved back 270 units, so that scenery
            // repeats.
            if (g.transform.position.z > 40) {
                var k = g.transform.position.z - 270;
                var v0 = g.transform.position;
                v0.z = k;
                g.transform.position = v0;
            }
        }
        nm += vz;
        // nm cycles through 0 to 15 as the world scrolls.
        if (nm > 15) {
            nm = 0;
        }
        if (md == 1) {
            if (tm >= 0) {
                m += vz;
            }
            // max grows as 5 + m/10 and stops at 30 from m=250.
            max = ((int)(5 + m / 10f));
            if (max > 30) {
                max = 30;
            }
            // The player's x is mirrored from mx, and the raw quaternion y follows vx, so the
            // model leans in the direction of its motion.
            var v2 = - mx;
            var v3 = chic.position;
            v3.x = v2;
            chic.position = v3;
            var t0 = vx;
            var v4 = chic.localRotation;
            v4.y = t0;
            chic.localRotation = v4;
        }
        else if (md == 2) {
            // After a crash the player slides back 0.5 per step while its rotation components keep
            // growing.
            var z = chic.position.z - 0.5f;
            var v5 = chic.position;
            v5.z = z;
            chic.position = v5;
            var z0 = chic.rotation.x + 0.2f;
            var v6 = chic.rotation;
            v6.x = z0;
            chic.rotation = v6;
            var z1 = chic.rotation.z + 0.1f;
            var v7 = chic.rotation;
            v7.z = z1;
            chic.rotation = v7;
        }
        ct++;
        // fps is the number of steps counted per elapsed second of Time.time.
        if (Time.time - bt > 1f) {
            fps = ct / (Time.time - bt);
            ct = 0;
            bt = Time.time;
        }
    }

    public virtual void OnGUI() {
        GUI.skin = skin;
        // Every rect is a fraction of the screen width i and height j.
        var i = Screen.width;
        var j = Screen.height;
        GUI.skin.label.fontSize = 32;
        if (md == 0) {
            var v = GUI.color;
            v.a = 0.5f;
            GUI.color = v;
            GUI.Box((new Rect(i * 0.2f, j * 0.2f, i * 0.6f, i * 0.4f)), tit);
            var v0 = GUI.color;
            v0.a = 1;
            GUI.color = v0;
            if (GUI.Button((new Rect(i * 0.3f, j * 0.6f, i * 0.4f, j * 0.08f)), "Start")) {
                start();
            }
            if (Application.platform == RuntimePlatform.IPhonePlayer) {
                if (GUI.Button(new Rect(i * 0.3f, j * 0.75f, i * 0.4f, j * 0.08f), "Game Center")) {
                    Social.ShowLeaderboardUI();
                }
            }
        }
        else if (md == 1) {
            // The tilt instructions show only during the countdown.
            if (tm < 0) {
                GUI.Box((new Rect(i * 0.15f, j * 0.7f, i * 0.7f, i * 0.3f)), "");
                GUI.Label((new Rect(i * 0.3f, j * 0.7f, i * 0.1f, i * 0.1f)), arl);
                GUI.Label((new Rect(i * 0.6f, j * 0.7f, i * 0.1f, i * 0.1f)), arr);
                GUI.Label((new Rect(i * 0.45f, j * 0.7f, i * 0.1f, i * 0.1f)), phone);
                GUI.skin.box.fontSize = 32;
                GUI.Label((new Rect(i * 0.2f, j * 0.8f, i * 0.6f, i * 0.1f)), "Tilt phone to turn");
            }
        }
        else if (md == 2) {
            if (GUI.Button((new Rect(i * 0.2f, j * 0.5f, i * 0.6f, i * 0.08f)), "Retry")) {
                // Frees one y slot for each koi-tagged object, then respawns slot 0 and restarts.
                var gg = (GameObject.FindGameObjectsWithTag("koi"));
                for (var i0 = 0; i0 < gg.Length; i0++) {
                    y[i0] = - 10;
                }
                init();
                start();
            }
            if (Application.platform == RuntimePlatform.IPhonePlayer) {
                if (GUI.Button(new Rect(i * 0.2f, j * 0.6f, i * 0.6f, i * 0.08f), "Share on facebook")) {
                    // On iPhone the score is stored under "fb" or "tw" in PlayerPrefs; elsewhere
                    // the Twitter button opens a web compose page.
                    PlayerPrefs.SetInt("fb", (int)m);
                }
            }
            if (GUI.Button(new Rect(i * 0.2f, j * 0.7f, i * 0.6f, i * 0.08f), "Share on twitter")) {
                if (Application.platform == RuntimePlatform.IPhonePlayer) {
                    PlayerPrefs.SetInt("tw", (int)m);
                }
                else {
                    Application.OpenURL(("https://mobile.twitter.com/compose/tweet?status=I scored " + (int)m) + "pts in SmartPhone game Tiny Soccer 3D.Try it -> http://games.example/t.php");
                }
            }
            // Going back to the title also counts as a session.
            if (GUI.Button(new Rect(i * 0.2f, j * 0.8f, i * 0.6f, i * 0.08f), "TITLE")) {
                md = 0;
                chart();
            }
        }
        var v1 = GUI.color;
        v1.a = 0.3f;
        GUI.color = v1;
        GUI.Box((new Rect(0, 0, i, i * 0.1f)), "");
        var v2 = GUI.color;
        v2.a = 1;
        GUI.color = v2;
        // Distance and best show one decimal by truncation: m=12.37 gives 123, then 12.3.
        GUI.Label((new Rect(0, j * 0.01f, i, i * 0.1f)), (" " + ((int)(m * 10)) / 10f + "m "));
        GUI.Label((new Rect(i * 0.45f, j * 0.01f, i, i * 0.1f)), ("Best " + ((int)(hm * 10)) / 10f + "m "));
    }

     public virtual void Main() {
    }

     /// <summary>
     /// Logs the authentication result and, on success, the local user's name, id and underage
     /// flag, just as the callback in Awake does.
     /// </summary>
     internal void OnAuthenticated(bool success) {
        if (success) {
            Debug.Log("Authentication successful");
            var userInfo = "Username: " + Social.localUser.userName + "\nUser ID: " + Social.localUser.id + "\nIsUnderage: " + Social.localUser.underage;
            Debug.Log(userInfo);
        }
        else Debug.Log("Authentication failed");
    }
}
