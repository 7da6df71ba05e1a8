/*
 * Five serializable groups of inspector widgets, one each for the PVE, trial tower, contest, world
 * boss and fight-value ranking panels. Each holds a main panel, a draggable list and a close
 * button, plus labels for the player's own standing where the panel has them. SetActive shows or
 * hides the whole panel by toggling the main panel's game object.
 */
using UnityEngine;

[System.Serializable]
public class PveRankingInfo
{
	public UIPanel panle_Main;
	public UIDraggablePanel dragPanel_ListCell;
	public UIButton button_Close;

	public UILabel lable_ranking;
	public UILabel lable_starNum;

	public void SetActive(bool active)
	{
		panle_Main.gameObject.SetActive(active);
	}
}

[System.Serializable]
public class TrialTowerRankingInfo
{
	public UIPanel panle_Main;
	public UIDraggablePanel dragPanel_ListCell;
	public UIButton button_Close;
	
	public UILabel lable_ranking;
	public UILabel lable_starNum;
	
	public void SetActive(bool active)
	{
		panle_Main.gameObject.SetActive(active);
	}
}

[System.Serializable]
public class ContestRankingInfo
{
	public UIPanel panle_Main;
	public UIDraggablePanel dragPanel_ListCell;
	public UIButton button_Close;
	
	public UILabel lable_ranking;
	public UILabel lable_integral;
	
	public void SetActive(bool active)
	{
		panle_Main.gameObject.SetActive(active);
	}
}

[System.Serializable]
public class WorldBossRankingInfo
{
	/// <summary>
	/// World boss has no standing labels, only the shared panel, list and close button.
	/// </summary>
	public UIPanel panle_Main;
	public UIDraggablePanel dragPanel_ListCell;
	public UIButton button_Close;
	public void SetActive(bool active)
	{
		panle_Main.gameObject.SetActive(active);
	}
}

[System.Serializable]
public class FightValueRankingInfo
{
	public UIPanel panle_Main;
	public UIDraggablePanel dragPanel_ListCell;
	public UIButton button_Close;

	public UILabel lable_ranking;

	public void SetActive(bool active)
	{
		panle_Main.gameObject.SetActive(active);
	}
}
