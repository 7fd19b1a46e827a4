/*
 * Parses one player's PVP reward string and fills one result row. InitBar splits awardInfo
 * according to the game mode and passes each "key:value" pair to JudgeKey. JudgeKey puts coin,
 * diamond and manual awards into awardList and stores other keys in scalar fields. InitBar then
 * reads the optional extra reward and the ladder credit pair, and InitBarShow writes the texts and
 * sprites. PVPEndStat sets the public fields before calling InitBar and reads EXPValue, awardList
 * and the cup and ticket fields afterward.
 */
using System.Collections.Generic;
using UnityEngine;

public class PVPPlayerResultBar : MonoBehaviour 
{

    public long dbid;
    public int rank;
    public string name;
    public float spendTime;
    public int winCount;
    public bool isMe;
    public string awardInfo;
    /// <summary>
    /// Set by key 8 in JudgeKey, then replaced by the first number of the ladder credit pair if one
    /// is present.
    /// </summary>
    int curPvpCredit;
    public int changePvpCredit;
    bool isFinish;


    public int EXPValue;
    public int CupValue;
    public int exCoinValue;
    public int exCupValue;
    public int ticket_1000g;
    public int ticket_10d;

    GameModeType gameType;

    PVPLadderPay pvpPay;

    public TextMesh nameText;
    public TextMesh timeText;
    public TextMesh pvpCreditText;
    public TextMesh cupNumText;
    public tk2dSprite[] awardSprite;
    public TextMesh[] awardNumText;
    public tk2dSprite rankSprite;
    public tk2dSprite HeadFrame;
    public tk2dSprite HeadSprite;

    /// <summary>
    /// InitBar only appends, so a pooled bar used again keeps its earlier entries.
    /// </summary>
    public List<Award> awardList = new List<Award>();

    public int characterIndex;

    public void InitBar()
    {
        gameType = GlobalData.gameModeType;

        string reward = string.Empty;
        string exReward = string.Empty;
        string pvpCredit = string.Empty;

        // Battle format is "reward|extra"; for example "4:100,5:2|4:50" gives reward "4:100,5:2"
        // and exReward "4:50".
        if (gameType == GameModeType.PVPBattle)
        {
            if (awardInfo.Contains("|"))
            {
                string[] rst = awardInfo.Split('|');
                reward = rst[0];
                exReward = rst[1];
            }
            else
            {
                reward = awardInfo;
            }
        }
        else if (gameType == GameModeType.PVPLadder)
        {

            // Ladder format is "reward|extra&credit"; for example "4:100|16:1&1200,15" gives
            // pvpCredit "1200,15". Without '&' all three strings stay empty and no awards are
            // parsed.
            if (awardInfo.Contains("&"))
            {
                string[] ppw = awardInfo.Split('&');
                pvpCredit = ppw[1];
                if (ppw[0].Contains("|"))
                {
                    string[] rst = ppw[0].Split('|');
                    reward = rst[0];
                    exReward = rst[1];
                }
                else
                {
                    reward = ppw[0];
                }
            }
        }


        int key = 0;
        int value = 0;
        // RemoveEmptyEntries makes an empty reward produce no pairs. Each entry must be "int:int",
        // or int.Parse throws.
        string[] index = reward.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < index.Length; i++)
        {
            string[] temp = index[i].Split(':');
            key = int.Parse(temp[0]);
            value = int.Parse(temp[1]);

            JudgeKey(key, value);

        }

        // Only keys 4 and 16 are recognized for the extra reward; any other key is ignored.
        if (exReward != string.Empty)
        {
            string[] exTemp = exReward.Split(':');

            if (exTemp[0] == "4")//金币
            {
                exCoinValue = int.Parse(exTemp[1]);
            }
            else if (exTemp[0] == "16")//奖杯
            {
                exCupValue = int.Parse(exTemp[1]);
            }
            
        }

        // The pair is the current credit, then the change; for example "1200,-20" gives 1200 and
        // -20.
        if (pvpCredit != string.Empty)
        {
            string[] credit = pvpCredit.Split(',');
            curPvpCredit = int.Parse(credit[0]);
            changePvpCredit = int.Parse(credit[1]);
        }

        InitBarShow();
    }

    void InitBarShow()
    {
        nameText.text = name;
        // Shows minutes, seconds and the fraction of a second multiplied by 60; for example 125.5
        // gives "02:05:30".
        timeText.text = ((int)spendTime / 60).ToString("00") + ":" + ((int)spendTime % 60).ToString("00") + ":" + ((int)(spendTime % 1 * 60)).ToString("00");

        // A time of zero or less replaces the text with the unfinished label.
        if (spendTime <= 0)
        {
            timeText.text = "未完成";
        }

        rankSprite.SetSprite("PVPRank_" + rank);

        HeadFrame.SetSprite("frame_" + rank);
        HeadSprite.SetSprite("headSprite_" + characterIndex);

        // Battle mode hides the credit and cup rows, and the coin amount shown includes
        // exCoinValue.
        if (gameType == GameModeType.PVPBattle)
        {
            pvpCreditText.transform.parent.gameObject.SetActive(false);
            cupNumText.transform.parent.gameObject.SetActive(false);
            for (int i = 0; i < awardList.Count; i++ )
            {

                awardSprite[i].gameObject.SetActive(true);
                // Slots sit at x = 1.44 + 0.66 × i (1.44, 2.10, 2.76), so awardSprite and
                // awardNumText need at least as many entries as awardList.
                awardSprite[i].transform.localPosition = Vector3.right * (1.44f + 0.66f * i);
                if (awardList[i].awardType == AwardType.coin)
                {

                    awardSprite[i].SetSprite("coin");
                    awardNumText[i].text = "+" + (exCoinValue + awardList[i].awardNum);
                }
                else if (awardList[i].awardType == AwardType.diamond)
                {

                    awardSprite[i].SetSprite("diamond");
                    awardNumText[i].text = "+" + awardList[i].awardNum;
                }
                else if (awardList[i].awardType == AwardType.manual)
                {
                    awardSprite[i].SetSprite("manual");
                    awardNumText[i].text = "+" + awardList[i].awardNum;
                }
                
                
            }
        }
        else if (gameType == GameModeType.PVPLadder)
        {
            pvpCreditText.transform.parent.gameObject.SetActive(true);

            // The displayed total is clamped at 0; for example current 10 with change -20 shows
            // "0(-20)". Only positive changes get a "+", so a zero change shows "(0)".
            int nPvpCredit = curPvpCredit + changePvpCredit;
            if (nPvpCredit < 0)
                nPvpCredit = 0;
            string sep=string.Empty;
            if (changePvpCredit > 0)
                sep = "+";

            pvpCreditText.text = string.Format("{0}(" + sep + "{1})", nPvpCredit, changePvpCredit);
            // Extra cups are shown in brackets only when they are positive.
            if (exCupValue > 0)
            {

                cupNumText.text = string.Format("{0}(+{1})", CupValue, exCupValue);
            }
            else
            {
                cupNumText.text = string.Format("{0}", CupValue);
            }

            for (int i = 0; i < awardList.Count; i++)
            {
                awardSprite[i].gameObject.SetActive(true);
                awardSprite[i].transform.localPosition = Vector3.right * (1.44f + 0.66f * i);

                awardNumText[i].text = "+" + awardList[i].awardNum;
                if (awardList[i].awardType == AwardType.coin)
                {
                    awardSprite[i].SetSprite("coin");

                }
                else if (awardList[i].awardType == AwardType.diamond)
                {

                    awardSprite[i].SetSprite("diamond");
                }
                else if (awardList[i].awardType == AwardType.manual)
                {
                    awardSprite[i].SetSprite("manual");
                }

            }
            
        }

    }

    /// <summary>
    /// Keys outside the listed cases are ignored. A repeated award key adds another list entry,
    /// while a repeated scalar key keeps its last value.
    /// </summary>
    void JudgeKey(int key, int value)
    {
        
        switch (key)
        {
            case 4:
                AddAward(AwardType.coin, value);
                break;
            case 5:
                AddAward(AwardType.diamond, value);
                break;
            case 6:
                AddAward(AwardType.manual, value);
                break;
            case 7:
                EXPValue = value;
                break;
            case 8:
                curPvpCredit = value;
                break;
            case 10:
                ticket_1000g = value;
                break;
            case 11:
                ticket_10d = value;
                break;
            case 16:
                CupValue = value;
                break;

        }

    }

    void AddAward(AwardType type, int value)
    {
        Award tmpAward = new Award();
        tmpAward.awardType = type;
        tmpAward.awardNum = value;
        awardList.Add(tmpAward);
    }

	// Use this for initialization
	void Start () 
    {
	
	}
}
