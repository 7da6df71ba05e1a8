/*
 * Chooses skill targets. Each side of a battle is an array of SpriteBattleData slots, which the
 * code reads as two rows of three: slots 0 to 2 at the front, 3 to 5 at the back, and
 * positionIndex % 3 as the column. Every GetTarget override except SingleAttacker calls Init to
 * find which array holds self's camp, picks targets, stores them in self.lastTargets and returns
 * them. The targetType set in each constructor tells IsAllTargetDead which side to test: 0 for
 * self's side, 1 for the other.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AttackRange
{
    /// <summary>
    /// The array holding self's camp, as decided by Init. The other array goes into
    /// enemyClampSpriteList.
    /// </summary>
    protected SpriteBattleData[] selfClampSpriteList;
    protected SpriteBattleData[] enemyClampSpriteList;
    /// <summary>
    /// 0 means the strategy aims at self's side, 1 at the other side. Subclass constructors set it,
    /// and the three-argument IsAllTargetDead branches on it.
    /// </summary>
    protected int targetType = 1;
    public AttackRange()
    {
    }
    /// <summary>
    /// Decides sides from the first non-null slot of firstClampSpriteList. If that sprite's camp
    /// equals self.camp, the first array is self's side; otherwise it is the enemy side. Example:
    /// self.camp is A and the first array is [null, a B sprite, ...], so the second array becomes
    /// self's side.
    /// </summary>
    protected void Init(SpriteBattleData self, SpriteBattleData[] firstClampSpriteList, SpriteBattleData[] secondClampSpriteList)
    {
        for (int i = 0; i < firstClampSpriteList.Length; i++)
        {
            if (firstClampSpriteList[i] != null)
            {
                if (self.camp == firstClampSpriteList[i].camp)
                {
                    this.selfClampSpriteList = firstClampSpriteList;
                    this.enemyClampSpriteList = secondClampSpriteList;
                }
                else
                {
                    this.selfClampSpriteList = secondClampSpriteList;
                    this.enemyClampSpriteList = firstClampSpriteList;
                }
                break;
            }
        }
        // The second array is scanned only while both fields are still null. If neither array has
        // a non-null slot, the fields keep whatever they held before.
        if (selfClampSpriteList == null && enemyClampSpriteList == null)
        {
            for (int i = 0; i < secondClampSpriteList.Length; i++)
            {
                if (secondClampSpriteList[i] != null)
                {
                    if (self.camp == secondClampSpriteList[i].camp)
                    {
                        this.selfClampSpriteList = secondClampSpriteList;
                        this.enemyClampSpriteList = firstClampSpriteList;
                    }
                    else
                    {
                        this.selfClampSpriteList = firstClampSpriteList;
                        this.enemyClampSpriteList = secondClampSpriteList;
                    }
                    break;
                }
            }
        }
    }
    /// <summary>
    /// The base returns null. Of the shown overrides, none reads count.
    /// </summary>
    public virtual List<SpriteBattleData> GetTarget(SpriteBattleData self, SpriteBattleData[] firstClampSpriteList, SpriteBattleData[] secondClampSpriteList,int count)
    {
        return null;
    }
    /// <summary>
    /// Looks only at the list from the last GetTarget. Null entries are ignored, and an empty list
    /// returns true.
    /// </summary>
    public bool IsAllTargetDead(SpriteBattleData self)
    {
        for (int i = 0; i < self.lastTargets.Count;i++)
        {
            if (self.lastTargets[i] != null && !self.lastTargets[i].IsDead())
                return false;
        }
        return true;
    }
    /// <summary>
    /// Scans both arrays and records three things: whether each side has a living sprite, which
    /// array contains self's camp (ownIndex), and the last array with any non-null slot
    /// (sideIndex).
    /// </summary>
    public bool IsAllTargetDead(SpriteBattleData self, SpriteBattleData[] firstClampSpriteList, SpriteBattleData[] secondClampSpriteList)
    {
        int ownIndex = -1;
        int sideIndex = -1;
        bool firstIsAllDead = true;
        for (int i = 0; i < firstClampSpriteList.Length; i++)
        {
            if (firstClampSpriteList[i] != null)
            {
                sideIndex = 0;
                if (!firstClampSpriteList[i].IsDead())
                {
                    firstIsAllDead = false;
                }
                // If self's camp shows up in both arrays, the second loop sets ownIndex to 1 and
                // that wins.
                if (self.camp == firstClampSpriteList[i].camp)
                {
                    ownIndex = 0;
                }
            }
        }
        bool secondIsAllDead = true;
        for (int i = 0; i < secondClampSpriteList.Length; i++)
        {
            if (secondClampSpriteList[i] != null)
            {
                sideIndex = 1;
                if (!secondClampSpriteList[i].IsDead())
                {
                    secondIsAllDead = false;
                }
                if (self.camp == secondClampSpriteList[i].camp)
                {
                    ownIndex = 1;
                }
            }
        }
        // With self on the first side, targetType 1 tests the second array and 0 tests the first.
        // Example: an enemy strategy where every second-array sprite is dead returns true.
        if (ownIndex == 0)
        {
            if (targetType == 1 && secondIsAllDead)
            {
                return true;
            }
            else if (targetType == 0 && firstIsAllDead)
            {
                return true;
            }
            return false;
        }
        else if (ownIndex == 1)
        {
            // Mirror case: self is on the second side, so targetType 0 tests the second array and
            // 1 tests the first.
            if (targetType == 0 && secondIsAllDead)
            {
                return true;
            }
            else if (targetType == 1 && firstIsAllDead)
            {
                return true;
            }
            return false;
        }

        // Self's camp was found on neither side. Own-side strategies report true. Enemy strategies
        // test the last non-empty array, or report true when both arrays are empty. Any other
        // targetType returns false.
        if (targetType == 0) return true;
        if (targetType == 1)
        {
            if (sideIndex == 0 && firstIsAllDead)
            {
                return true;
            }
            else if (sideIndex == 1 && secondIsAllDead)
            {
                return true;
            }
            else if (sideIndex == -1)
            {
                return true;
            }
        }
        return false;
    }
}

/// <summary>
/// Picks one enemy, preferring the front row and the column nearest self.
/// </summary>
public class EnemyFrontSingle : AttackRange
{
    public EnemyFrontSingle()
    {
        targetType = 1;
    }
    /// <summary>
    /// Column order for the front row: column 0 checks 0, 1, 2, 1; column 1 checks 1, 0, 2; column
    /// 2 checks 2, 1, 0. Since every case covers all three front slots, the back row is tried only
    /// when the enemy front row is empty. Example: self at positionIndex 4 is in column 1, so the
    /// order is 1, 0, 2, then 4, 3, 5.
    /// </summary>
    public override List<SpriteBattleData> GetTarget(SpriteBattleData self, SpriteBattleData[] firstClampSpriteList, SpriteBattleData[] secondClampSpriteList,int count)
    {
        // Init must run first so that enemyClampSpriteList points at the other side. That array
        // needs at least six slots, or the indexing below throws IndexOutOfRangeException.
        this.Init(self, firstClampSpriteList, secondClampSpriteList);
        List<SpriteBattleData> targetlist = new List<SpriteBattleData>();
        int positionIndex = self.positionIndex;
        positionIndex %= 3;
        if (this.enemyClampSpriteList[positionIndex] != null)
        {
            targetlist.Add(this.enemyClampSpriteList[positionIndex]);
            self.lastTargets = targetlist;
            return targetlist;
        }
        if (positionIndex - 1 >=0)
        {
            if (this.enemyClampSpriteList[positionIndex -1] != null)
            {
                targetlist.Add(this.enemyClampSpriteList[positionIndex -1]);
                self.lastTargets = targetlist;
                return targetlist;
            }
        }
        else
        {
            if (this.enemyClampSpriteList[positionIndex + 1] != null)
            {
                targetlist.Add(this.enemyClampSpriteList[positionIndex + 1]);
                self.lastTargets = targetlist;
                return targetlist;
            }
            // Reached only for column 0, where this gives (1 - (0 - 1)) % 6 = 2, the far front
            // slot.
            int positionIndex2 = (1 - (positionIndex - 1)) % 6;
            if (this.enemyClampSpriteList[positionIndex2] != null)
            {
                targetlist.Add(this.enemyClampSpriteList[positionIndex2]);
                self.lastTargets = targetlist;
                return targetlist;
            }
        }
        if (positionIndex + 1 <= 2)
        {
            if (this.enemyClampSpriteList[positionIndex + 1] != null)
            {
                targetlist.Add(this.enemyClampSpriteList[positionIndex + 1]);
                self.lastTargets = targetlist;
                return targetlist;
            }
        }
        else
        {
            // Reached only for column 2, where this gives (1 - (2 - 1)) % 6 = 0.
            int positionIndex2 = (1 - (positionIndex - 1)) % 6;
            if (this.enemyClampSpriteList[positionIndex2] != null)
            {
                targetlist.Add(this.enemyClampSpriteList[positionIndex2]);
                self.lastTargets = targetlist;
                return targetlist;
            }
        }

        // Moves to the same column in the back row, e.g. column 1 becomes slot 4.
        positionIndex += 3;
        if (this.enemyClampSpriteList[positionIndex] != null)
        {
            targetlist.Add(this.enemyClampSpriteList[positionIndex]);
            self.lastTargets = targetlist;
            return targetlist;
        }
        if (positionIndex - 1 >= 3)
        {
            if (this.enemyClampSpriteList[positionIndex-1] != null)
            {
                targetlist.Add(this.enemyClampSpriteList[positionIndex-1]);
                self.lastTargets = targetlist;
                return targetlist;
            }
        }
        else
        {
            if (this.enemyClampSpriteList[positionIndex + 1] != null)
            {
                targetlist.Add(this.enemyClampSpriteList[positionIndex + 1]);
                self.lastTargets = targetlist;
                return targetlist;
            }
            // Reached only for slot 3, where this gives (3 - 1) % 6 + 3 = 5.
            int positionIndex2 = (positionIndex - 1) % 6 + 3;
            if (this.enemyClampSpriteList[positionIndex2] != null)
            {
                targetlist.Add(this.enemyClampSpriteList[positionIndex2]);
                self.lastTargets = targetlist;
                return targetlist;
            }
        }
        if (positionIndex + 1 <= 5)
        {
            if (this.enemyClampSpriteList[positionIndex + 1] != null)
            {
                targetlist.Add(this.enemyClampSpriteList[positionIndex + 1]);
                self.lastTargets = targetlist;
                return targetlist;
            }
        }
        else
        {
            // Reached only for slot 5, where this gives (5 + 1) % 6 + 3 = 3.
            int positionIndex2 = (positionIndex + 1) % 6+3;
            if (this.enemyClampSpriteList[positionIndex2] != null)
            {
                targetlist.Add(this.enemyClampSpriteList[positionIndex2]);
                self.lastTargets = targetlist;
                return targetlist;
            }
        }
        // No enemy slot is occupied, so an empty list is stored and returned.
        self.lastTargets = targetlist;
        return targetlist; 
    }
}

/// <summary>
/// Like EnemyFrontSingle, but the back row is searched first.
/// </summary>
public class EnemyBackSingle : AttackRange
{
    public EnemyBackSingle()
    {
        targetType = 1;
    }
    /// <summary>
    /// Back-row order by column: column 0 checks 3, 4, 5, 4; column 1 checks 4, 3, 5; column 2
    /// checks 5, 4, 3. The front row is tried with the same per-column order only after every back
    /// slot is empty. Example: self at positionIndex 2 gives 5, 4, 3, then 2, 1, 0.
    /// </summary>
    public override List<SpriteBattleData> GetTarget(SpriteBattleData self, SpriteBattleData[] firstClampSpriteList, SpriteBattleData[] secondClampSpriteList, int count)
    {
        this.Init(self, firstClampSpriteList, secondClampSpriteList);
        List<SpriteBattleData> targetlist = new List<SpriteBattleData>();
        int positionIndex = self.positionIndex;
        positionIndex %= 3;
        // Shifts the column into the back row, e.g. positionIndex 1 becomes slot 4.
        positionIndex += 3;
        if (this.enemyClampSpriteList[positionIndex] != null)
        {
            targetlist.Add(this.enemyClampSpriteList[positionIndex]);
            self.lastTargets = targetlist;
            return targetlist;
        }
        if (positionIndex - 1 >= 3)
        {
            if (this.enemyClampSpriteList[positionIndex - 1] != null)
            {
                targetlist.Add(this.enemyClampSpriteList[positionIndex - 1]);
                self.lastTargets = targetlist;
                return targetlist;
            }
        }
        else
        {
            if (this.enemyClampSpriteList[positionIndex + 1] != null)
            {
                targetlist.Add(this.enemyClampSpriteList[positionIndex + 1]);
                self.lastTargets = targetlist;
                return targetlist;
            }
            // Reached only for slot 3: (3 - 1) % 6 + 3 = 5.
            int positionIndex2 = (positionIndex - 1) % 6 + 3;
            if (this.enemyClampSpriteList[positionIndex2] != null)
            {
                targetlist.Add(this.enemyClampSpriteList[positionIndex2]);
                self.lastTargets = targetlist;
                return targetlist;
            }
        }
        if (positionIndex + 1 <= 5)
        {
            if (this.enemyClampSpriteList[positionIndex + 1] != null)
            {
                targetlist.Add(this.enemyClampSpriteList[positionIndex + 1]);
                self.lastTargets = targetlist;
                return targetlist;
            }
        }
        else
        {
            // Reached only for slot 5: (5 + 1) % 6 + 3 = 3.
            int positionIndex2 = (positionIndex + 1) % 6 + 3;
            if (this.enemyClampSpriteList[positionIndex2] != null)
            {
                targetlist.Add(this.enemyClampSpriteList[positionIndex2]);
                self.lastTargets = targetlist;
                return targetlist;
            }
        }
        // Back to the column's front slot, e.g. 5 becomes 2.
        positionIndex -= 3;
        if (this.enemyClampSpriteList[positionIndex] != null)
        {
            targetlist.Add(this.enemyClampSpriteList[positionIndex]);
            self.lastTargets = targetlist;
            return targetlist;
        }
        if (positionIndex - 1 >= 0)
        {
            if (this.enemyClampSpriteList[positionIndex - 1] != null)
            {
                targetlist.Add(this.enemyClampSpriteList[positionIndex - 1]);
                self.lastTargets = targetlist;
                return targetlist;
            }
        }
        else
        {
            if (this.enemyClampSpriteList[positionIndex + 1] != null)
            {
                targetlist.Add(this.enemyClampSpriteList[positionIndex + 1]);
                self.lastTargets = targetlist;
                return targetlist;
            }
            // Reached only for column 0: (1 - (0 - 1)) % 6 = 2.
            int positionIndex2 = (1 - (positionIndex - 1))%6;
            if (this.enemyClampSpriteList[positionIndex2] != null)
            {
                targetlist.Add(this.enemyClampSpriteList[positionIndex2]);
                self.lastTargets = targetlist;
                return targetlist;
            }
        }
        if (positionIndex + 1 <= 2)
        {
            if (this.enemyClampSpriteList[positionIndex + 1] != null)
            {
                targetlist.Add(this.enemyClampSpriteList[positionIndex + 1]);
                self.lastTargets = targetlist;
                return targetlist;
            }
        }
        else
        {
            // Reached only for column 2: (1 - (2 - 1)) % 6 = 0.
            int positionIndex2 = (1 - (positionIndex - 1)) % 6;
            if (this.enemyClampSpriteList[positionIndex2] != null)
            {
                targetlist.Add(this.enemyClampSpriteList[positionIndex2]);
                self.lastTargets = targetlist;
                return targetlist;
            }
        }
        self.lastTargets = targetlist;
        return targetlist;
    }
}

/// <summary>
/// Targets every occupied slot on self's side.
/// </summary>
public class SelfAll : AttackRange
{
    public SelfAll()
    {
        targetType = 0;
    }
    public override List<SpriteBattleData> GetTarget(SpriteBattleData self, SpriteBattleData[] firstClampSpriteList, SpriteBattleData[] secondClampSpriteList, int count)
    {
        this.Init(self, firstClampSpriteList, secondClampSpriteList);
        List<SpriteBattleData> targetlist = new List<SpriteBattleData>();
        // Keeps slot order, so the list follows index 0 to the array's end. It is empty if the
        // side has no sprites.
        for (int i = 0; i < this.selfClampSpriteList.Length; i++)
        {
            if (this.selfClampSpriteList[i] != null)
            {
                targetlist.Add(this.selfClampSpriteList[i]);
            }
        }
        self.lastTargets = targetlist;
        return targetlist;
    }
}

/// <summary>
/// Targets every occupied slot on the other side, in slot order.
/// </summary>
public class EnemyAll : AttackRange
{
    public EnemyAll()
    {
        targetType = 1;
    }
    public override List<SpriteBattleData> GetTarget(SpriteBattleData self, SpriteBattleData[] firstClampSpriteList, SpriteBattleData[] secondClampSpriteList, int count)
    {
        this.Init(self, firstClampSpriteList, secondClampSpriteList);
        List<SpriteBattleData> targetlist = new List<SpriteBattleData>();
        for (int i = 0; i < this.enemyClampSpriteList.Length; i++)
        {
            if (this.enemyClampSpriteList[i] != null)
            {
                targetlist.Add(this.enemyClampSpriteList[i]);
            }
        }
        self.lastTargets = targetlist;
        return targetlist;
    }
}

/// <summary>
/// Targets the whole enemy front row, or the whole back row if the front is empty.
/// </summary>
public class EnemyFrontRow : AttackRange
{
    public EnemyFrontRow()
    {
        targetType = 1;
    }
    public override List<SpriteBattleData> GetTarget(SpriteBattleData self, SpriteBattleData[] firstClampSpriteList, SpriteBattleData[] secondClampSpriteList, int count)
    {
        this.Init(self, firstClampSpriteList, secondClampSpriteList);
        List<SpriteBattleData> targetlist = new List<SpriteBattleData>();
        for (int i = 0; i < 3; i++ )
        {
            if (this.enemyClampSpriteList[i] != null)
            {
                targetlist.Add(this.enemyClampSpriteList[i]);
            }
        }
        // Any front-row hit returns here, so the front and back rows are never mixed.
        if (targetlist.Count != 0)
        {
            self.lastTargets = targetlist;
            return targetlist;
        }
        for (int i = 3; i < 6; i++)
        {
            if (this.enemyClampSpriteList[i] != null)
            {
                targetlist.Add(this.enemyClampSpriteList[i]);
            }
        }
        self.lastTargets = targetlist;
        return targetlist;
    }
}

/// <summary>
/// Mirror of EnemyFrontRow: the back row (3 to 5) is taken first, and the front row only if the
/// back is empty.
/// </summary>
public class EnemyBackRow : AttackRange
{
    public EnemyBackRow()
    {
        targetType = 1;
    }
    public override List<SpriteBattleData> GetTarget(SpriteBattleData self, SpriteBattleData[] firstClampSpriteList, SpriteBattleData[] secondClampSpriteList, int count)
    {
        this.Init(self, firstClampSpriteList, secondClampSpriteList);
        List<SpriteBattleData> targetlist = new List<SpriteBattleData>();
        for (int i = 3; i < 6; i++)
        {
            if (this.enemyClampSpriteList[i] != null)
            {
                targetlist.Add(this.enemyClampSpriteList[i]);
            }
        }
        if (targetlist.Count != 0)
        {
            self.lastTargets = targetlist;
            return targetlist;
        }
        for (int i = 0; i < 3; i++)
        {
            if (this.enemyClampSpriteList[i] != null)
            {
                targetlist.Add(this.enemyClampSpriteList[i]);
            }
        }
        self.lastTargets = targetlist;
        return targetlist;
    }
}

/// <summary>
/// Targets an enemy column as a pair: a front sprite plus the back sprite behind it.
/// </summary>
public class EnemyColumn : AttackRange
{
    public EnemyColumn()
    {
        targetType = 1;
    }
    /// <summary>
    /// Front phase, by self's column: column 0 tries 0, 1, 2, 1; column 1 tries 1, 0, 2; column 2
    /// tries 2, 1, 1, 0. The first occupied front slot f is returned together with f + 3 if that
    /// slot is occupied. Example: self at positionIndex 5 is column 2; with enemy front [null, X,
    /// Y], the result is Y plus slot 5 if filled.
    /// </summary>
    public override List<SpriteBattleData> GetTarget(SpriteBattleData self, SpriteBattleData[] firstClampSpriteList, SpriteBattleData[] secondClampSpriteList, int count)
    {
        this.Init(self, firstClampSpriteList, secondClampSpriteList);
        List<SpriteBattleData> targetlist = new List<SpriteBattleData>();
        int positionIndex = self.positionIndex;
        positionIndex %= 3;
        if (this.enemyClampSpriteList[positionIndex] != null)
        {
            targetlist.Add(this.enemyClampSpriteList[positionIndex]);
        }
        // A front hit returns at once. The back slot is added only when it is occupied, so the
        // list holds one or two sprites.
        if (targetlist.Count != 0)
        {
            if (this.enemyClampSpriteList[positionIndex+3] != null)
            {
                targetlist.Add(this.enemyClampSpriteList[positionIndex + 3]);
            }
            self.lastTargets = targetlist;
            return targetlist;
        }
        if (positionIndex - 1 >= 0)
        {
            if (this.enemyClampSpriteList[positionIndex - 1] != null)
            {
                targetlist.Add(this.enemyClampSpriteList[positionIndex - 1]);
            }
            if (targetlist.Count != 0)
            {
                if (this.enemyClampSpriteList[positionIndex - 1+3] != null)
                {
                    targetlist.Add(this.enemyClampSpriteList[positionIndex - 1 + 3]);
                }
                self.lastTargets = targetlist;
                return targetlist;
            }
        }
        else
        {
            if (this.enemyClampSpriteList[positionIndex + 1] != null)
            {
                targetlist.Add(this.enemyClampSpriteList[positionIndex + 1]);
            }
            if (targetlist.Count != 0)
            {
                if (this.enemyClampSpriteList[positionIndex + 1+3] != null)
                {
                    targetlist.Add(this.enemyClampSpriteList[positionIndex + 1 + 3]);
                }
                self.lastTargets = targetlist;
                return targetlist;
            }
            if (this.enemyClampSpriteList[positionIndex + 2] != null)
            {
                targetlist.Add(this.enemyClampSpriteList[positionIndex + 2]);
            }
            if (targetlist.Count != 0)
            {
                if (this.enemyClampSpriteList[positionIndex + 2 + 3] != null)
                {
                    targetlist.Add(this.enemyClampSpriteList[positionIndex + 2 + 3]);
                }
                self.lastTargets = targetlist;
                return targetlist;
            }
        }
        // Each branch above returns as soon as it adds a sprite, so the list is always empty at
        // this point.
        if (targetlist.Count != 0)
        {
            self.lastTargets = targetlist;
            return targetlist;
        }
        if (positionIndex + 1 <= 2)
        {
            if (this.enemyClampSpriteList[positionIndex + 1] != null)
            {
                targetlist.Add(this.enemyClampSpriteList[positionIndex + 1]);
            }
            if (targetlist.Count != 0)
            {
                if (this.enemyClampSpriteList[positionIndex + 1 + 3] != null)
                {
                    targetlist.Add(this.enemyClampSpriteList[positionIndex + 1 + 3]);
                }
                self.lastTargets = targetlist;
                return targetlist;
            }
        }
        else
        {
            if (this.enemyClampSpriteList[positionIndex - 1] != null)
            {
                targetlist.Add(this.enemyClampSpriteList[positionIndex - 1]);
            }
            if (targetlist.Count != 0)
            {
                if (this.enemyClampSpriteList[positionIndex - 1 + 3] != null)
                {
                    targetlist.Add(this.enemyClampSpriteList[positionIndex - 1 + 3]);
                }
                self.lastTargets = targetlist;
                return targetlist;
            }
            if (this.enemyClampSpriteList[positionIndex - 2] != null)
            {
                targetlist.Add(this.enemyClampSpriteList[positionIndex - 2]);
            }
            if (targetlist.Count != 0)
            {
                if (this.enemyClampSpriteList[positionIndex - 2 + 3] != null)
                {
                    targetlist.Add(this.enemyClampSpriteList[positionIndex - 2 + 3]);
                }
                self.lastTargets = targetlist;
                return targetlist;
            }
        }

        // Only reached when all three enemy front slots are empty. The column is recomputed from
        // self because positionIndex may still hold the value used above.
        positionIndex = self.positionIndex;
        positionIndex %= 3;
        positionIndex += 3;
        // In the back phase a single sprite is returned, with no pairing. The slot order mirrors
        // the front phase: column 0 tries 3, 4, 5, 4; column 1 tries 4, 3, 5; column 2 tries 5, 4,
        // 4, 3.
        if (this.enemyClampSpriteList[positionIndex] != null)
        {
            targetlist.Add(this.enemyClampSpriteList[positionIndex]);
        }
        if (targetlist.Count != 0)
        {
            self.lastTargets = targetlist;
            return targetlist;
        }
        if (positionIndex - 1 >= 3)
        {
            if (this.enemyClampSpriteList[positionIndex - 1] != null)
            {
                targetlist.Add(this.enemyClampSpriteList[positionIndex - 1]);
            }
            if (targetlist.Count != 0)
            {
                self.lastTargets = targetlist;
                return targetlist;
            }
        }
        else
        {
            if (this.enemyClampSpriteList[positionIndex + 1] != null)
            {
                targetlist.Add(this.enemyClampSpriteList[positionIndex + 1]);
            }
            if (targetlist.Count != 0)
            {
                self.lastTargets = targetlist;
                return targetlist;
            }
            if (this.enemyClampSpriteList[positionIndex + 2] != null)
            {
                targetlist.Add(this.enemyClampSpriteList[positionIndex + 2]);
            }
            if (targetlist.Count != 0)
            {
                self.lastTargets = targetlist;
                return targetlist;
            }
        }
        if (targetlist.Count != 0)
        {
            self.lastTargets = targetlist;
            return targetlist;
        }
        if (positionIndex + 1 <= 5)
        {
            if (this.enemyClampSpriteList[positionIndex + 1] != null)
            {
                targetlist.Add(this.enemyClampSpriteList[positionIndex + 1]);
            }
            if (targetlist.Count != 0)
            {
                self.lastTargets = targetlist;
                return targetlist;
            }
        }
        else
        {
            if (this.enemyClampSpriteList[positionIndex - 1] != null)
            {
                targetlist.Add(this.enemyClampSpriteList[positionIndex - 1]);
            }
            if (targetlist.Count != 0)
            {
                self.lastTargets = targetlist;
                return targetlist;
            }
            if (this.enemyClampSpriteList[positionIndex - 2] != null)
            {
                targetlist.Add(this.enemyClampSpriteList[positionIndex - 2]);
            }
            if (targetlist.Count != 0)
            {
                self.lastTargets = targetlist;
                return targetlist;
            }
        }
        // Both enemy rows are empty, so an empty list is stored and returned.
        self.lastTargets = targetlist;
        return targetlist;
    }
}

/// <summary>
/// Picks one random occupied slot on self's side.
/// </summary>
public class SelfRandomSingle : AttackRange
{
    public SelfRandomSingle()
    {
        targetType = 0;
    }
    public override List<SpriteBattleData> GetTarget(SpriteBattleData self, SpriteBattleData[] firstClampSpriteList, SpriteBattleData[] secondClampSpriteList, int count)
    {
        this.Init(self, firstClampSpriteList, secondClampSpriteList);
        List<SpriteBattleData> targetlist = new List<SpriteBattleData>();
        int index = 0;
        // Holds the indices of occupied slots, e.g. [0, 2, 3] when slots 1, 4 and 5 are empty.
        List<int> list = new List<int>();
        for (int i = 0; i < this.selfClampSpriteList.Length; i++)
        {
            if (this.selfClampSpriteList[i] != null)
            {
                list.Add(i);
            }
        }
        // Random.Range with int arguments returns 0 to 99, with 100 excluded. The modulo then maps
        // that onto list positions. With 3 candidates, position 0 gets 34 of the 100 values and
        // the others 33 each. An empty side makes list.Count zero, and the modulo throws
        // DivideByZeroException.
        index = UnityEngine.Random.Range(0, 100);
        index %= list.Count;
        targetlist.Add(this.selfClampSpriteList[list[index]]);
        self.lastTargets = targetlist;
        return targetlist;
    }
}

/// <summary>
/// Same selection as SelfRandomSingle, but over the enemy array, with the same 0 to 99 roll and the
/// same exception when no enemy slot is occupied.
/// </summary>
public class EnemyRandomSingle : AttackRange
{
    public EnemyRandomSingle()
    {
        targetType = 1;
    }
    public override List<SpriteBattleData> GetTarget(SpriteBattleData self, SpriteBattleData[] firstClampSpriteList, SpriteBattleData[] secondClampSpriteList, int count)
    {
        this.Init(self, firstClampSpriteList, secondClampSpriteList);
        List<SpriteBattleData> targetlist = new List<SpriteBattleData>();
        int index = 0;
        List<int> list = new List<int>();
        for (int i = 0; i < this.enemyClampSpriteList.Length; i++)
        {
            if (this.enemyClampSpriteList[i] != null)
            {
                list.Add(i);
            }
        }
        index = UnityEngine.Random.Range(0, 100);
        index %= list.Count;
        targetlist.Add(this.enemyClampSpriteList[list[index]]);
        self.lastTargets = targetlist;
        return targetlist;
    }
}

/// <summary>
/// Picks up to three distinct sprites on self's side.
/// </summary>
public class SelfRandomMultiple : AttackRange
{
    public SelfRandomMultiple()
    {
        targetType = 0;
    }
    public override List<SpriteBattleData> GetTarget(SpriteBattleData self, SpriteBattleData[] firstClampSpriteList, SpriteBattleData[] secondClampSpriteList, int count)
    {
        this.Init(self, firstClampSpriteList, secondClampSpriteList);
        List<SpriteBattleData> targetlist = new List<SpriteBattleData>();
        int index = 0;
        List<int> list = new List<int>();
        for (int i = 0; i < this.selfClampSpriteList.Length; i++)
        {
            if (this.selfClampSpriteList[i] != null)
            {
                list.Add(i);
            }
        }
        // With three or fewer occupied slots, every one is taken in slot order and no random roll
        // is made.
        if (list.Count <= 3)
        {
            for (int i = 0; i < list.Count; i++)
            {
                targetlist.Add(this.selfClampSpriteList[list[i]]);
            }
        }
        else
        {
            // Each pick removes its index from list before the next roll, so the three targets are
            // distinct. Example: candidates [0, 1, 3, 4, 5] and a roll of 42 give 42 % 5 = 2,
            // which is slot 3. The list becomes [0, 1, 4, 5], and a roll of 7 gives 7 % 4 = 3,
            // which is slot 5.
            index = UnityEngine.Random.Range(0, 100);
            index %= list.Count;
            targetlist.Add(this.selfClampSpriteList[list[index]]);
            list.RemoveAt(index);
            index = UnityEngine.Random.Range(0, 100);
            index %= list.Count;
            targetlist.Add(this.selfClampSpriteList[list[index]]);
            list.RemoveAt(index);
            index = UnityEngine.Random.Range(0, 100);
            index %= list.Count;
            targetlist.Add(this.selfClampSpriteList[list[index]]);
            list.RemoveAt(index);
        }
        self.lastTargets = targetlist;
        return targetlist;
    }
}

/// <summary>
/// Enemy-side counterpart of SelfRandomMultiple: all enemies if three or fewer, otherwise three
/// distinct random picks.
/// </summary>
public class EnemyRandomMultiple : AttackRange
{
    public EnemyRandomMultiple()
    {
        targetType = 1;
    }
    public override List<SpriteBattleData> GetTarget(SpriteBattleData self, SpriteBattleData[] firstClampSpriteList, SpriteBattleData[] secondClampSpriteList, int count)
    {
        this.Init(self, firstClampSpriteList, secondClampSpriteList);
        List<SpriteBattleData> targetlist = new List<SpriteBattleData>();
        int index = 0;
        List<int> list = new List<int>();
        for (int i = 0; i < this.enemyClampSpriteList.Length; i++)
        {
            if (this.enemyClampSpriteList[i] != null)
            {
                list.Add(i);
            }
        }
        if (list.Count <= 3)
        {
            for (int i = 0; i < list.Count; i++)
            {
                targetlist.Add(this.enemyClampSpriteList[list[i]]);
            }
        }
        else
        {
            index = UnityEngine.Random.Range(0, 100);
            index %= list.Count;
            targetlist.Add(this.enemyClampSpriteList[list[index]]);
            list.RemoveAt(index);
            index = UnityEngine.Random.Range(0, 100);
            index %= list.Count;
            targetlist.Add(this.enemyClampSpriteList[list[index]]);
            list.RemoveAt(index);
            index = UnityEngine.Random.Range(0, 100);
            index %= list.Count;
            targetlist.Add(this.enemyClampSpriteList[list[index]]);
            list.RemoveAt(index);
        }
        self.lastTargets = targetlist;
        return targetlist;
    }
}

/// <summary>
/// Targets only the caller.
/// </summary>
public class Self : AttackRange
{
     public Self()
    {
        targetType = 0;
    }
    public override List<SpriteBattleData> GetTarget(SpriteBattleData self, SpriteBattleData[] firstClampSpriteList, SpriteBattleData[] secondClampSpriteList, int count)
    {
        // Init still runs, which sets the side fields, even though only self is returned.
        this.Init(self, firstClampSpriteList, secondClampSpriteList);
        List<SpriteBattleData> targetlist = new List<SpriteBattleData>();
        targetlist.Add(self);
        self.lastTargets = targetlist;
        return targetlist;
    }
}

/// <summary>
/// Same result as Self: a one-element list holding the caller.
/// </summary>
public class ConditionSelect : AttackRange
{
    public ConditionSelect()
    {
        targetType = 0;
    }
    public override List<SpriteBattleData> GetTarget(SpriteBattleData self, SpriteBattleData[] firstClampSpriteList, SpriteBattleData[] secondClampSpriteList, int count)
    {
        this.Init(self, firstClampSpriteList, secondClampSpriteList);
        List<SpriteBattleData> targetlist = new List<SpriteBattleData>();
        targetlist.Add(self);
        self.lastTargets = targetlist;
        return targetlist;
    }
}

/// <summary>
/// Always returns null. Unlike the other strategies, it does not call Init and does not set
/// self.lastTargets.
/// </summary>
public class SingleAttacker : AttackRange
{
    public SingleAttacker()
    {
        targetType = 1;
    }
    public override List<SpriteBattleData> GetTarget(SpriteBattleData self, SpriteBattleData[] firstClampSpriteList, SpriteBattleData[] secondClampSpriteList, int count)
    {
        return null;
    }
}
