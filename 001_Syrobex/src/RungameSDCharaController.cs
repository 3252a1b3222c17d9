/*
 * Calls objectHitDelegate, when it is set, each time this object's 2D collider begins touching
 * another collider.
 */
using UnityEngine;
using System;

public class RungameSDCharaController : MonoBehaviour {
    SDCharaView runCharacter;

    Action objectHitDelegate;

    void Start() {
	
    }

    void Update() {

    }
    public void Initialize() {

    }

    void OnCollisionEnter2D(Collision2D other) {
        if (objectHitDelegate != null) {
            objectHitDelegate();
        }
    }
}
