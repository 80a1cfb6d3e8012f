/*
 * Ends a run on trigger contact. When deb is 0 and slalom.md is 1, a hit on an object named Cube
 * or by a Player-tagged collider sets md to 3 and plays se4.
 */
using System;
using UnityEngine;
[System.Serializable]
public class collide : MonoBehaviour {
     public virtual void Awake() {
        deb = 0;
    }

     public virtual void OnTriggerEnter(Collider other) {
        print((",") + other.gameObject.name);
        if (deb == 0 && slalom.md == 1) {
            if (gameObject.name == "Cube" || other.gameObject.tag == "Player") {
                slalom.md = 3;
                se4.Play();
            }
        }
    }

     public virtual void Main() {
    }

    public int deb;
    public AudioSource se4;
}
