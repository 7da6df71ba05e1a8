/*
 * Routes Unity OnMouseDown clicks to the overridable HandleMouseDown, passing this GameObject.
 */
using UnityEngine;

public class SceneMouseDown : MonoBehaviour {
    void Start() {
	
	}

    void OnMouseDown() {
        HandleMouseDown(gameObject);
	}

    protected virtual void HandleMouseDown(GameObject sender) {
	}
}
