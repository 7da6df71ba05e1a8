/*
 * A click updates the login scene's triggers once with zero elapsed time.
 */
using UnityEngine;

public class LoginSceneMouseDown : SceneMouseDown {


	protected override void HandleMouseDown(GameObject sender) {
		LoginScene loginScene = Game.Instance.CurrentScene as LoginScene;
		TriggerManager.Instance.UpdateTrigger(0f, loginScene);
	}
}
