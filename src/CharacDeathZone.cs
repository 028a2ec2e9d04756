/*
 * Kills the parent character when a trigger or collision hits an object whose DeadlyObstacle says
 * it is deadly; contact with anything else is ignored.
 */
using OHM.UnityToolkit;
using UnityEngine;

public class CharacDeathZone : MonoBehaviour {
    private Character character;

    public void Start() {
        character = GetComponentInParent<Character>();
    }

    public void OnTriggerEnter(Collider other) {
        CheckDeath(other.gameObject);
    }

    public void OnCollisionEnter(Collision collision) {
        CheckDeath(collision.gameObject);
    }

    private void CheckDeath(GameObject go) {
        var destroyer = go.GetComponent<DeadlyObstacle>();
        if (destroyer != null && destroyer.IsDeadly()) {
            character.TriggerDeath();
        }
    }
}
