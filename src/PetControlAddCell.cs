/*
 * Marks a pet slot with either the lock sprite or the plus sprite, never both: SetLock(true) shows
 * the lock and SetLock(false) shows the plus.
 */
using UnityEngine;

/// <summary>
/// 宠物栏位的标志：未开放的栏位显示锁，开放的栏位显示加号
/// </summary>
public class PetControlAddCell : MonoBehaviour
{
    public UISprite sprite_Add;
    public UISprite sprite_Lock;

    public void SetLock(bool isLock)
    {
        sprite_Lock.gameObject.SetActive(isLock);
        sprite_Add.gameObject.SetActive(!isLock);
    }
}
