/*
 * Static fields for a team screen: both panels, current index, offset, hero count, partner
 * position, move time and partner flag.
 */
using UnityEngine;

public class BattleTeamUIData
{
    public static GameObject staticRolePanel;
    public static GameObject staticControlPanel;
    public static int list_currentIndex = 0;
    public static int list_offset;
	public static int teamHeroCount = 0;

	public static Vector3 move_PartnerPos = Vector3.one;
	public static float move_Time;

	public static bool isMoveToPartner = false;
}
