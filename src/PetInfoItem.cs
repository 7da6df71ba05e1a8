/*
 * Draws one pet card in the pet list and handles taps and swipes on it. InitData binds a pet
 * prototype and its compose recipe. It needs to run before Start, whose first show reads that
 * prototype; Refresh redraws the card later. show looks the pet and its shards up in PetModule. An
 * owned pet gets its stats, its rank and a level-up button once its shards cover the next rank. A
 * pet not owned is drawn dark, with an unlock button once its shards cover the recipe. A tap opens
 * the pet's details or fills an inheritance slot in PetUI, and a swipe moves the parent list and
 * steps PetUI.curSelectIndex.
 */
using UnityEngine;

public class PetInfoItem : MonoBehaviour {
    public UISprite Sp_Pet;
    public UISprite Sp_Lock;
    public UILabel Lbl_Shard;
    public UILabel Lbl_Name;
    public UILabel Lbl_Level;
    public UILabel Lbl_FightValue;
    public UILabel Lbl_Rank;
    public UILabel Lbl_RankDesc;
    public UILabel Lbl_LevelName;
    public UILabel Lbl_FightValueName;
    public UIButton Btn_Unlock;
    public UIButton Btn_LevelUp;
 
    /// <summary>
    /// Set by each show, false when the player owns the pet; OnClick ignores taps on locked cards.
    /// </summary>
    private bool isLock = true;
 
    /// <summary>
    /// Swipe direction flags: OnDrag sets them and OnPress reads and then clears them, so each
    /// gesture moves the selection only once.
    /// </summary>
    private bool isRight;
    private bool isLeft;
    /// <summary>
    /// Set by any drag past the threshold, so that the tap ending the drag is swallowed by OnClick
    /// instead of opening a view.
    /// </summary>
    public bool isOnDrag;

    /// <summary>
    /// The list container that this card moves while dragged; it is cached in Start.
    /// </summary>
    private Transform parentTransform;

	private PetModule petModule;

    private PetPrototype petPrototype;
    private PetItemData petItem;
    private PetFragmentData fragment;
    private PetComposePrototype petComposePrototype;
    private int currentIndex;

    private void Start()
    {
        parentTransform = transform.parent;

		petModule = ModuleManager.Instance.GetModule<PetModule>();

        UIManager.SetButtonEventHandler(Btn_LevelUp.gameObject, EnumButtonEvent.OnClick, Btn_LevelUp_Click);
        UIManager.SetButtonEventHandler(Btn_Unlock.gameObject, EnumButtonEvent.OnClick, Btn_Unlock_Click);

        show();
    }

    public void InitData(PetPrototype pp,int index)
    {
        petPrototype = pp;
        currentIndex = index;
        // Recipe whose target is this pet; it supplies the shard count needed to unlock. If none
        // matches, the locked branch of show shows a target of 0 and no unlock button.
        petComposePrototype = PrototypeManager.Instance.GetPrototypeList<PetComposePrototype>(1024).Find(p => p.TargetId == petPrototype.PrototypeId);
    }

    public void Refresh()
    {
        show();
    }

    private void show()
    {
		petModule = ModuleManager.Instance.GetModule<PetModule>();

        // Both buttons start hidden and come back on only when the shard count qualifies, so a
        // redraw never leaves a stale button showing.
        Btn_LevelUp.gameObject.SetActive(false);
        Btn_Unlock.gameObject.SetActive(false);

        // Ownership is decided by whether the module's pet list holds an entry whose TemplateId
        // equals this prototype's id.
        petItem = petModule.PetList.Find(p=>p.TemplateId == petPrototype.PrototypeId);
        int fv = 0;
        int maxShardValue = 0;
        int shardValue = 0;
        // Shards are counted from the fragment whose target is this pet; without such a fragment
        // the count stays 0.
        fragment = petModule.PetFragmentList.Find(p => p.PetFragmentInfo.TargetId == petPrototype.PrototypeId);
        if ( fragment != null)
		{
            shardValue = fragment.FragmentNum;
		}
        if (petItem != null)
        {
            isLock = false;

            Sp_Lock.gameObject.SetActive(false);
            Lbl_Rank.gameObject.SetActive(true);
            Lbl_RankDesc.gameObject.SetActive(true);
            Sp_Pet.color = Color.white;
            Lbl_LevelName.gameObject.SetActive(true);
            Lbl_FightValueName.gameObject.SetActive(true);
            Lbl_Name.gameObject.SetActive(true);
            Lbl_Name.text = Utilities.GetQualityColorStr(petPrototype.Quality)+petPrototype.Name + "[-]";

            int attack = 0;
            int HP = 0 ;
            int phyDef = 0;
            int magDef = 0 ;
            foreach (var item in petItem.PetSkill)
            {
                attack += item.Attack;
                HP += item.HP;
                phyDef += item.PhysicsDefense ;
                magDef += item.MagicDefense;
            }

            // Fight value sums the bonuses of all skills, with HP weighted at one fifth by integer
            // division: HP 503, attack 30, physical 20 and magic 10 give 100+30+20+10 = 160.
            fv = HP / 5 + attack + phyDef + magDef;

            Lbl_Level.text = petItem.PetLevel.ToString();
            Lbl_FightValue.text = fv.ToString();
            Lbl_Rank.text = petItem.Rank.ToString();

            // At rank 0 the level 1 rank-up entry sets the shard target directly, without the
            // NextId check used for higher ranks.
            if (petItem.Rank == 0)
            {
                var rankup = PrototypeManager.Instance.GetPrototypeList<PetRankupPrototype>(1117).Find(p => p.Level == petItem.Rank + 1);
                maxShardValue = rankup.ShardNum;
                if (shardValue >= rankup.ShardNum)
                {
                    Btn_LevelUp.gameObject.SetActive(true);
                }
            }
            else
            {
                var rankup = PrototypeManager.Instance.GetPrototypeList<PetRankupPrototype>(1117).Find(p => p.Level == petItem.Rank);
                // With a NextId of 0 the target stays 0, the label reads like "40/0" and no
                // level-up button appears.
                if (rankup.NextId != 0)
                {
                    var nextrankup = PrototypeManager.Instance.GetPrototypeList<PetRankupPrototype>(1117).Find(p => p.Level == petItem.Rank + 1);
                    maxShardValue = nextrankup.ShardNum;

                    // Example: rank 2 with 30 shards and a level 3 ShardNum of 25 shows the button
                    // and the label "30/25".
                    if (shardValue >= nextrankup.ShardNum)
                    {
                        Btn_LevelUp.gameObject.SetActive(true);
                    }
                }
            }
        }
        else
        {
            isLock = true;

            Sp_Lock.gameObject.SetActive(true); 
            Lbl_Level.text = string.Empty; 
            Lbl_FightValue.text = string.Empty;
            Lbl_Rank.gameObject.SetActive(false);
            Lbl_RankDesc.gameObject.SetActive(false);
            // The icon is tinted black while locked and set back to white once the pet is owned.
            Sp_Pet.color = Color.black;
            Lbl_LevelName.gameObject.SetActive(false);
            Lbl_FightValueName.gameObject.SetActive(false);
            Lbl_Name.gameObject.SetActive(false);

            maxShardValue = petComposePrototype != null ? petComposePrototype.ComposeNum : 0;
            if (petComposePrototype != null && shardValue >= petComposePrototype.ComposeNum)
            {
                Btn_Unlock.gameObject.SetActive(true);
            }
        }
        AtlasManager.SetSpriteName(Sp_Pet,petPrototype.FullIcon);
      
        // Shown in both states as owned shards over the current target, e.g. "12/20".
        Lbl_Shard.text = shardValue.ToString() + "/" + maxShardValue.ToString();
    }

    private void Btn_LevelUp_Click(ButtonScript obj, object args, object param1, object param2)
    {
        // Uses the petItem and fragment captured by the latest show; this button is only turned on
        // in the owned branch.
        petModule.SendPetRank(petItem.PetItemID,fragment.FragmentTemplateId);
    }

    private void Btn_Unlock_Click(ButtonScript obj, object args, object param1, object param2)
    {
        // Without a fragment entry there is no shard template to send, so the tap does nothing.
        if (fragment == null)
            return;
       
        // Posts a CompoundPet notification carrying the shard template id, with the connect-UI
        // flag set, rather than calling the module directly.
        Notification notification = new Notification("CompoundPet", this, null);
        notification["shardID"] = fragment.FragmentTemplateId;
        notification["notification_connect_ui"] = true;
        notification.Send(true);
    }

    private void OnClick()
	{
        // The tap that ends a drag only clears the flag.
        if (isOnDrag){
            isOnDrag = false;
        }else{

            if (!isLock)
            {
                PetUI petUI = UIManager.Instance.GetUI<PetUI>(EnumUIType.thePetUI);
                if (petUI != null)
                {
                    // When no inheritance slot is being chosen, a tap opens the pet's detail view.
                    if (petUI.InheritType == EnumPetInheritType.None)
                    {
                        UIManager.Instance.OpenMutexUI(false, EnumUIType.thePetMessage, petItem);
                    }
                    else
                    {
                        if (petUI.InheritType == EnumPetInheritType.Left)
                        {
                            // A pet already in the other slot is refused with a tip, so the two
                            // slots never hold the same PetItemID.
                            if (petUI.RightPet != null && petUI.RightPet.PetItemID == petItem.PetItemID)
                            {
                                UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000828));
                                return;
                            }

                            petUI.LeftPet = petItem;
                        }
                        else if (petUI.InheritType == EnumPetInheritType.Right)
                        {
                            if (petUI.LeftPet != null && petUI.LeftPet.PetItemID == petItem.PetItemID)
                            {
                                UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000828));
                                return;
                            }
                            petUI.RightPet = petItem;
                        }
                        // After a slot is filled, the inheritance panel is reopened; it reads
                        // LeftPet and RightPet from PetUI.
                        UIManager.Instance.OpenMutexUI(false, EnumUIType.thePetInherit);
                    }
                }
            }
        }
	}

    private void OnDrag(Vector2 delta)
    {
        // The raw delta is scaled by Game.Instance.dragDeltaOff, and only x moves beyond ±1 count.
        // For example, delta.x 3 with a factor of 0.5 gives 1.5, which moves the parent 1.5 units
        // right and marks a right swipe.
        Vector2 delta_Temp = delta * Game.Instance.dragDeltaOff;
        if (delta_Temp.x > 1)
        {
            isRight = true;
            isOnDrag = true;
            float i = parentTransform.localPosition.x + delta_Temp.x;
            parentTransform.localPosition = new Vector3(i, parentTransform.localPosition.y, parentTransform.localPosition.z);
        }
        else if (delta_Temp.x < -1)
        {
            isLeft = true;
            isOnDrag = true;
            float i = parentTransform.localPosition.x + delta_Temp.x;
            parentTransform.localPosition = new Vector3(i, parentTransform.localPosition.y, parentTransform.localPosition.z);
        }
    }
	private void OnPress(bool isPressed)
    {
        // Runs on both press and release, and the flags are only set between the two by OnDrag, so
        // the index moves when the finger lifts. A left swipe advances the index up to maxPetNum -
        // 1, and a right swipe steps it back down to 0.
        if (PetUI.curSelectIndex < PetUI.maxPetNum - 1 && isLeft)
        {
            PetUI.curSelectIndex++;
            
        }
        if (PetUI.curSelectIndex > 0 && isRight)
        {
            PetUI.curSelectIndex--;
           
        }

        if (!isPressed)
        {
            // On release the list is told to move, with this card passed along.
            MessageController.Instance.SendNotification("ui_battleTeam_Move", this);
        }

        isLeft = false;
        isRight = false;
    }
}
