/*
 * Checks whether a bag that is about to receive items is full. If it is, it opens a two-button
 * message box whose handler sends the player to the screen for that bag. Callers pass either bag
 * types directly or an item prototype, which the second overload maps to a bag type before calling
 * the first. A true result means the prompt was shown.
 */
using UnityEngine;

public class BagCheckFull : MonoBehaviour
{
	public bool CheckBagFull( params BagType[] bagTypes )
	{
        //新手引导中 该特殊情况忽略
        NewbieGuideModule module = ModuleManager.Instance.GetModule<NewbieGuideModule>();
        if (Game.Instance.GuideScene.isOpenGuideUI || module.isNewGuideOpenUI || Game.Instance.GuideScene.guidState == NewbieGuideState.NewbieGuide_Start)
            return false;

		BagType fullType = BagType.BagType_None;
		// Only the bag type reported through fullType decides which prompt is shown. A full type
		// with no case below falls through and returns false.
		if( Utilities.CheckBagIsFull( out fullType, bagTypes ) )
		{
			switch (fullType)
			{
			case BagType.BagType_Props:
				// The last argument carries the bag type; ButtonOnClick_BagAlreadyFull casts
				// param1 to BagType to choose which screen to open.
				UIManager.Instance.OpenDoubleMessageBox(LanguageManager.Instance.GetText(100071), ButtonOnClick_BagAlreadyFull, null, BagType.BagType_Props);
				return true;
			case BagType.BagType_Treasure:
				UIManager.Instance.OpenDoubleMessageBox(LanguageManager.Instance.GetText(100074), ButtonOnClick_BagAlreadyFull, null, BagType.BagType_Treasure);
				return true;
			case BagType.BagType_Equip:
				UIManager.Instance.OpenDoubleMessageBox(LanguageManager.Instance.GetText(100072), ButtonOnClick_BagAlreadyFull, null, BagType.BagType_Equip);
				return true;
			case BagType.BagType_EquipDebris:
				// Equipment fragments share text 100072 with equipment but keep their own bag
				// type, so the handler opens the fragment list instead of the equipment list.
				UIManager.Instance.OpenDoubleMessageBox(LanguageManager.Instance.GetText(100072), ButtonOnClick_BagAlreadyFull, null, BagType.BagType_EquipDebris);
				return true;
			case BagType.BagType_Generals:
				UIManager.Instance.OpenDoubleMessageBox(LanguageManager.Instance.GetText(100073), ButtonOnClick_BagAlreadyFull, null, BagType.BagType_Generals);
				return true;
			}
		}
		return false;
	}

	public bool CheckBagFull( BasePrototype basePro )
	{
		// Both hero prototypes map to the generals bag. A null or unlisted prototype matches no
		// test and returns false without prompting.
		if (basePro is EquipmentPrototype)
		{
			return CheckBagFull(BagType.BagType_Equip);
		}
		else if (basePro is EquipmentComposePrototype)
		{
			return CheckBagFull(BagType.BagType_EquipDebris);
		}
		else if (basePro is PropsItemPrototype)
		{
			return CheckBagFull(BagType.BagType_Props);
		}
		else if (basePro is TalismanPrototype)
		{
			return CheckBagFull(BagType.BagType_Treasure);
		}
		else if (basePro is HeroPrototype || basePro is HeroComposePrototype)
		{
			return CheckBagFull(BagType.BagType_Generals);
		}
		
		return false;
	}

	private void ButtonOnClick_BagAlreadyFull(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		// With no bag type in param1 the click does nothing. Treasure and equipment fragments open
		// their parent screen on a specific list.
		if (param1 != null)
		{
			BagType type = (BagType)param1;
			switch (type)
			{
			case BagType.BagType_Props:
				UIManager.Instance.OpenMutexUI(true, EnumUIType.theBagUI);
				break;
			case BagType.BagType_Treasure:
				UIManager.Instance.OpenMutexUI(true, EnumUIType.theBagUI, EnumBagUIListType.Bag_TreasureList);
				break;
			case BagType.BagType_Equip:
				UIManager.Instance.OpenMutexUI(true, EnumUIType.theEquipUI);
				break;
			case BagType.BagType_EquipDebris:
				UIManager.Instance.OpenMutexUI(true, EnumUIType.theEquipUI, EnumEquipUIListType.equipSoulList);
				break;
			case BagType.BagType_Generals:
				UIManager.Instance.OpenMutexUI(true, EnumUIType.theHeroUI);
				break;
			}
		}
	}
}
