/*
 * Runs a gift box that pops out of a dungeon, waits to be collected and then grants a random
 * reward. Init resets the physics body, launches it with a random upward force and sets the
 * per-box gold share. Update lets it fly for one second and freezes it, then waits for a click or
 * an auto-collect until Common.GiftWaitTime runs out. ClickGift draws the reward from the weighted
 * list built in Start and reports it to mParent for the pickup effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GiftObject : MonoBehaviour 
{
	public Rigidbody2D mRigidBody;
    public Transform mTrans;

    private float mTime;
    private enum GiftState
    {
        None,
        TouchWait,
        Move,
    }
    private GiftState mGiftState;

    public DungeonObject mParent; //어떤 던전에서 가지는 상자인지 확인
    /// <summary>
    /// Weighted reward table: each GiftType appears as many times as its Common.GiftBoxProduct
    /// count, so its share of the entries is its chance.
    /// </summary>
    private List<HDDefine.GiftType> vGiftList;
    private long mGold;

	// Use this for initialization
	void Start () 
	{
        vGiftList = new List<HDDefine.GiftType>();
        for (int i = 0; i < Common.GiftBoxProduct[0]; ++i)
        {
            vGiftList.Add(HDDefine.GiftType.Gold);
        }
        for (int i = 0; i < Common.GiftBoxProduct[1]; ++i)
        {
            vGiftList.Add(HDDefine.GiftType.AttributeStone);
        }
        for (int i = 0; i < Common.GiftBoxProduct[2]; ++i)
        {
            vGiftList.Add(HDDefine.GiftType.MagicStone);
        }
	}

	// Update is called once per frame
	void Update () 
	{
        switch (mGiftState)
        {
            case GiftState.Move:
                mTime += Time.deltaTime;
                if (mTime >= 1f)// 충분한 이동 시간이 지났으면.
                {
                    // Making the body kinematic with zero velocity keeps the box in place while it
                    // waits, and the timer restarts for the wait phase.
                    mRigidBody.isKinematic = true;
                    mGiftState = GiftState.TouchWait;
                    mTime = 0;
                    mRigidBody.velocity = Vector2.zero;
                }
                break;

            case GiftState.TouchWait:
                // Auto-collect applies only to dungeon types up to MagicDungeon whose AutoGetBox
                // buff is in use, and only while the global auto flag is on.
                if (mParent.mDungeonType <= HDDefine.DungeonType.MagicDungeon
                    && DataManager.instance.vBuffData[mParent.mDungeonType][HDDefine.BuffType.AutoGetBox].bUseFlag
                    && DataManager.instance.mAutoGetFlag)
                {
                    ClickGift();
                }
                
                mTime += Time.deltaTime;
                if(mTime >= Common.GiftWaitTime)
                {
                    gameObject.SetActive(false);
                    mRigidBody.velocity = Vector2.zero;
                }
                break;
        }

        
	}

    public void Init(int stage, long gold)
    {
        gameObject.SetActive(true);

        mRigidBody.isKinematic = false;
        mRigidBody.velocity = Vector2.zero;

        int rand = UnityEngine.Random.Range(0, 2);
        if (rand == 0)
        {
            // Random.Range with ints excludes the upper bound, so x falls in -23..22 and y in
            // 90..129.
            int xVec = UnityEngine.Random.Range(-23, 23);
            int yVec = UnityEngine.Random.Range(90, 130);
            mRigidBody.AddForce(new Vector2(xVec, yVec));
        }
        else
        {
            int xVec = UnityEngine.Random.Range(-23, 23);
            int yVec = UnityEngine.Random.Range(90, 130);
            mRigidBody.AddForce(new Vector2(xVec, yVec));
        }

        mTime = 0;
        mGiftState = GiftState.Move;

        mTrans.localPosition = Vector3.zero;

        // Integer division truncates: gold of 1005 with a GiftBoxN of 10 gives 100 per unit of the
        // later reward roll.
        mGold = gold / Common.GiftBoxN;
    }

    public void ClickGift()
    {
        // A box that is already hidden, by timeout or by an earlier collect, grants nothing.
        if (!gameObject.activeSelf)
            return;
        mRigidBody.velocity = Vector2.zero;
        gameObject.SetActive(false);
        // The index runs from 0 to 99, so the list built in Start needs at least 100 entries.
        int rand = UnityEngine.Random.Range(0, 100);
        
        int result = 0;
        switch (vGiftList[rand])
        {
            case HDDefine.GiftType.Gold:
                result = UnityEngine.Random.Range(Common.GiftBoxGoldN[0], Common.GiftBoxGoldN[1]);
                DataManager.instance.addGold(result*mGold);
                mParent.PlayItemGetEffect(vGiftList[rand], mTrans.localPosition, result*(int)mGold,HDDefine.AttributeType.Fire);
                break;
            case HDDefine.GiftType.AttributeStone:
                result = UnityEngine.Random.Range(Common.GiftBoxAttributeN[0], Common.GiftBoxAttributeN[1]);
                HDDefine.AttributeType aType = (HDDefine.AttributeType)UnityEngine.Random.Range(0, 7);
                DataManager.instance.addAttributeGoodsFromField(HDDefine.AttributeGoodsType.Stone, aType, result);
                mParent.PlayItemGetEffect(vGiftList[rand], mTrans.localPosition, result, aType);
                break;
            case HDDefine.GiftType.MagicStone:
                // A magic stone is granted at most once per Common.GiftMagicStoneLimitTime of
                // total play time, and inside that window the roll pays gold instead. For example,
                // with a limit of 600, a last award at 1000 and a play time of 1300, gold is
                // given. Only an actual magic stone moves the stored time forward.
                if ((DataManager.instance.sTotalPlayLongTime.Value - DataManager.instance.sGiftMagicStoneTimeBackup.Value) < Common.GiftMagicStoneLimitTime)
                {
                    result = UnityEngine.Random.Range(Common.GiftBoxGoldN[0], Common.GiftBoxGoldN[1]);
                    DataManager.instance.addGold(result*mGold);
                    mParent.PlayItemGetEffect(HDDefine.GiftType.Gold, mTrans.localPosition, result * (int)mGold, HDDefine.AttributeType.Fire);
                }
                else
                {
                    result = UnityEngine.Random.Range(Common.GiftBoxMagicStone[0], Common.GiftBoxMagicStone[1]);
                    DataManager.instance.addCash(result);
                    mParent.PlayItemGetEffect(vGiftList[rand], mTrans.localPosition, result, HDDefine.AttributeType.Fire);
                    DataManager.instance.sGiftMagicStoneTimeBackup.Value = DataManager.instance.sTotalPlayLongTime.Value;
                }
                break;
        }
    }
}
