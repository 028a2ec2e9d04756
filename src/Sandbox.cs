/*
 * Disables its object at start and destroys it outside the editor.
 */
using UnityEngine;

public class Sandbox : MonoBehaviour {
    private void Start() {
        gameObject.SetActive(false);
        if (!Application.isEditor) {
            Destroy(gameObject);
        }
    }
}
