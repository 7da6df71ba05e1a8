/// <summary>
/// Raised by SceneRender when the fighters have walked to the next stage's center point.
/// </summary>
public delegate void SceneRenderMoveComplete();
