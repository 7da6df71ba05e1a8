/// <summary>
/// Values as the callers use them, numbered in order from 1: ArenaUI starts with none of them chosen (0), so that
/// opening it chooses the first tab and asks for its list.
/// </summary>
public enum EnumArenaCheckBox
{
    Checkbox_Athletics = 1,
    Checkbox_Ranking,
    Checkbox_Exchange,
}
