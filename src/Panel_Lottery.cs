/*
 * Runs a scratch-style lottery ticket over two visits. The first visit buys a ticket, drawing four
 * player numbers and four reward numbers that are saved on player_data. A later visit reveals the
 * reward numbers, pays out by how many of them match, and then plays a result chat. Init chooses
 * the stage from the saved state: with no saved numbers it shows the buy screen, with saved
 * numbers and lotteryBought set it shows the bought ticket, and with saved numbers but no flag it
 * clears the save, spends one lottery count and runs OpenAward.
 */
using DG.Tweening;
using Spine.Unity;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Panel_Lottery : MonoBehaviour
{
    Dictionary<string, Text> mTexts;
    Dictionary<string, Image> mImages;

    int[] nums;
    int[] rewardNums;
    GameObject openButton;
    SkeletonGraphic rewardSpine;

    const int price = 40;

    int money;

    /// <summary>
    /// These are the bucket edges for the 1 to 99 roll in CreateRewardNums: 1-2, 3-7, 8-14, 15-34
    /// and 35-99 give buckets 0 to 4.
    /// </summary>
    int[] reward_ints = { 1, 3, 8, 15, 35, 100 };
    /// <summary>
    /// Payout share of the total, indexed by rank, which is four minus the number of matches; with
    /// a total of 400, four matches pay 400, three pay 200, two pay 100, one pays 40 and none pays
    /// 0.
    /// </summary>
    float[] reward_rank_value = { 1, 0.5f, 0.25f, 0.1f, 0 };
    /// <summary>
    /// How many numbers the reward draw is asked to share with the player's numbers, indexed by
    /// bucket.
    /// </summary>
    int[] RewardNumCount = { 4, 3, 2, 1, 0 };
    int reward_result = 0;

    static int[] chatIdInts = { 1 };



    void Awake()
    {
        mTexts = UI.GetText(transform);
        mImages = UI.GetImage(transform);

        rewardSpine = (mImages["Open"].transform.Find("RewardSpine")).GetComponent<SkeletonGraphic>();
    }

    public void Init(GameObject button)
    {
        nums = player_data.Instance.lotteryNum; 
        rewardNums = player_data.Instance.lotteryRewardNum;
        if (nums == null)
        {
            mImages["UpBg"].gameObject.SetActive(true);

            EventTriggerListener.Get(mImages["Buy"].gameObject).onClick += OnBuy;

            mImages["Close"].gameObject.SetActive(true);
            print(ReadXml.GetString("Yuan"));
            mTexts["TotalNum"].text = GetTotalMoney()+ ReadXml.GetString("Yuan");
            EventTriggerListener.Get(mImages["Close"].gameObject).onClick += OnClickClose;
        }
        else
        {
            if (player_data.Instance.lotteryBought)
            {
                mImages["UpBg"].gameObject.SetActive(true);

                mImages["Buy"].gameObject.SetActive(false);
                mTexts["TotalNum"].text = GetTotalMoney() + ReadXml.GetString("Yuan");

                mImages["Close"].gameObject.SetActive(true);
                mImages["Brought"].gameObject.SetActive(true);
                EventTriggerListener.Get(mImages["Close"].gameObject).onClick += OnClickClose;

            }
            else
            {
                openButton = button;
                mImages["Open"].gameObject.SetActive(true);
                // The save is cleared so that a later Init finds no ticket and shows the buy
                // screen; the local nums and rewardNums fields still hold the numbers for
                // OpenAward and for the loop below.
                player_data.Instance.lotteryNum = null;
                player_data.Instance.lotteryRewardNum = null;
                player_data.Instance.lotteryCount--;
                OpenAward();
            }
            
            // A zero-length move snaps the paper into its shown position at once, without the
            // two-second slide used after buying.
            mImages["Paper"].transform.DOLocalMoveY(0, 0);
            for (int i = 0; i < 4; i++)
            {
                mTexts["Num" + (i + 1)].text = nums[i].ToString();
            }
       
        }
    }

    int GetTotalMoney()
    {
        return 400;
    }

    void OnBuy(GameObject go)
    {
        if (player_data.Instance.Money < price)
        {
            TipsManager.instance.AddTips(string.Format(ReadXml.GetString("Lottery_MoneyNotEnough"), price), 1);
            return;
        }
        player_data.Instance.Money -= price;

        mImages["Buy"].gameObject.SetActive(false);

        CreateNums();

        CreateRewardNums();

        mImages["Paper"].transform.DOLocalMoveY(0, 2).OnComplete(() =>
        {
            mImages["Brought"].gameObject.SetActive(true);
        });
        // Marks the ticket as bought, so reopening the panel shows the ticket instead of the buy
        // button.
        player_data.Instance.lotteryBought = true;
    }

    void CreateNums()
    {
        nums = NumbercialDesigner.GetRandomSequence(1, 30, 4);

        for (int i = 0; i < 4; i++)
        {
            mTexts["Num" + (i + 1)].text = nums[i].ToString();
        }

        player_data.Instance.lotteryNum = nums;
    }

    void OnClickClose(GameObject go)
    {
        Destroy(gameObject);
    }

    void OpenAward()
    {
        int rank = 4;
        // Without saved reward numbers the reveal stops here, with no payout and no chat.
        if (rewardNums == null)
        {
            return;
        }
        var list = rewardNums.ToList();
        // Each player number found among the reward numbers lowers rank by one; for example, two
        // matches take rank from 4 to 2.
        for (int i = 0; i < nums.Length; i++)
        {
            if (list.Contains(nums[i]))
            {
                rank--;
            }
        }

        // CeilToInt rounds partial shares up; for example, 400 × 0.25 gives 100.
        money = Mathf.CeilToInt(GetTotalMoney() * reward_rank_value[rank]);

        player_data.Instance.Money += money;

        for (int i = 0; i < 4; i++)
        {
            mTexts["Paper" + (i + 1)].text = rewardNums[i].ToString();
        }

        Sequence sequence = DOTween.Sequence();
        for (int i = 0; i < 4; i++)
        {
            sequence.Append(mTexts["Paper" + (i + 1)].transform.DOLocalMoveY(-10, 0.3f));
            sequence.Append(mTexts["Paper" + (i + 1)].transform.DOLocalMoveY(0, 0.05f));
        }
        sequence.Play();

        sequence.OnComplete(() =>
        {
            if(money>0)
            {
                rewardSpine.gameObject.SetActive(true);
                // Ranks 0 to 3 play the animations zhongjiang1 to zhongjiang4, and a full match
                // also counts toward the Lucky achievement.
                lzhspine.change_anim_ui(rewardSpine, rewardSpine.SkeletonDataAsset, "zhongjiang" + (rank + 1), false);
                if(rank==0)
                {
                    player_data.Instance.lotteryRewardCount++;
                    global_data.InstanceGlobalData.SetAchievement("Lucky");
                }
            }
            // The result chat id is offset by rank, and the panel closes only after that chat
            // ends.
            chat_manager.InstanceChatManager.start_chat(80000 + rank, 0, 0, () =>
            {
                ShowResult();
            });
        });

    }

    void ShowResult()
    {
        // Destroy takes effect at the end of the frame, so the lines after it still run;
        // openButton is set only on the Init path that leads here.
        Destroy(gameObject);
        if (player_data.Instance.lotteryCount <= 0)
        {
            openButton.SetActive(false);
        }
        else
        {
            openButton.GetComponent<Image>().sprite = Resources.Load("UI/lottery/lottery", typeof(Sprite)) as Sprite;
        }
        if(money!=0)
        {
            UIManager.instance.ShowRewardPanel(ReadXml.GetString("Lottery_GetReward"), money, "money");
        }
    }


    void CreateRewardNums()
    {
        // Integer Random.Range excludes the upper bound, so toCheck is 1 to 99 and always lands in
        // one of the five buckets; for example, 20 falls in 15-34, bucket 3, which asks for one
        // shared number.
        int toCheck = UnityEngine.Random.Range(1, 100);

        for (int i = 0, count = reward_ints.Length - 1;
            i < count;
            i++)
        {
            if (toCheck >= reward_ints[i] && toCheck < reward_ints[i + 1])
            {
                reward_result = i;
            }
        }

        player_data.Instance.lotteryRewardNum
            = NumbercialDesigner.GetRandomSequenceFromNumbers(1, 30, 4, RewardNumCount[reward_result], nums.ToList());
    }
}
