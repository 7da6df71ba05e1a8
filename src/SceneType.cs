/// <summary>
/// Scene ids and the prototype tables whose rows are registered as scenes (table id = first four digits
/// of a prototype id).
/// </summary>
public static class SceneType
{
    public const int Dungeon = 1010;
    public const int Elite = 1012;
    public const int Acivity = 1051;
    public const int Tower = 1048;
    public const int HideTowerLevel = 1049;
    public const int lottery = 6; // hero draw scene
    public const int ACTIVITY = 3; // main city
    public const int Wolf = 3; // main city
}
