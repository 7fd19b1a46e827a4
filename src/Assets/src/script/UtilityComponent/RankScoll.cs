/*
 * Shows a list of rank entries with a small set of reusable rows. SetDataBase stores the list and
 * FreshBar rebuilds up to baseBarNum pooled RankBar rows, each placed from initPos by offset times
 * its index. FreshBar also sizes the scroll area by one row step per entry beyond singlePanelLine.
 * RankBarMove jumps a single row forward or back by the row count, so a few rows can cover a
 * longer list.
 */
using UnityEngine;
using System.Collections.Generic;
using LANNETRAMsgBuf;

public class RankScollBase : MonoBehaviour
{

    public RankType rankType;

    List<object> dataBase;

    public UIScrollableArea_zh scoll;

    public Transform barContent;

    Vector3 tmpPos;

    protected Vector3 initPos = Vector3.up * 1.64f;
    protected Vector3 offset = Vector3.down * 0.82f;

    protected float initScollLength = 1.01f; 

    protected float singlePanelLine = 5f;
    RankBar rankBarTmp;
    public RankBar rankBarPre;

    List<RankBar> RankBarList = new List<RankBar>();

    protected int baseBarNum = 7;
    int maxBarNum = -1;

    public Transform upTrigger;
    public Transform downTrigger;

    void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {
        // The pool is created here; FreshBar spawns from it, so SetDataBase must not run before
        // Start.
        rankBarPre.CreatePool();
    }

    public void SetDataBase(List<object> data)
    {
        dataBase = data;
        FreshBar();
    }

    void FreshBar()
    {
        if (dataBase.Count <= singlePanelLine)
        {
            scoll.ContentLength = initScollLength;
        }
        else {
            // E.g. 12 entries with 5 lines per panel and a row step of 0.82 give (12-5)*0.82+1.01
            // = 6.75.
            scoll.ContentLength = (dataBase.Count - singlePanelLine) * -offset.y + initScollLength;
        }
        scoll.Value = 0f;
        if (maxBarNum < 0)
        {
            // maxBarNum keeps the first row count so later lists are capped by it, not by a
            // shorter earlier list; e.g. 3 entries give 3 rows, then 10 entries give 7.
            maxBarNum = baseBarNum;
        }
        baseBarNum = Mathf.Min(maxBarNum, dataBase.Count);



        if (RankBarList != null)
        {
            for (int i = 0; i < RankBarList.Count; i++)
            {
                Destroy(RankBarList[i].gameObject);
            }
            RankBarList.Clear();
        }


        for (int i = 0; i < baseBarNum; i++)
        {
            
            rankBarTmp = rankBarPre.Spawn();
            tmpPos = initPos + offset * i;
            rankBarTmp.transform.SetParent(barContent);
            rankBarTmp.transform.localPosition = tmpPos;
            rankBarTmp.transform.localScale = Vector3.one;
            rankBarTmp.SetData(dataBase[i]);
            rankBarTmp.posIndex = i;
            rankBarTmp.name = "RankBar_" + i;
            rankBarTmp.initIndex = i;
            rankBarTmp.scroll = this;
            RankBarList.Add(rankBarTmp);
        }
    }

    public void RankBarMove(bool isTouchUp, int index)
    {
        
        if (isTouchUp)
        {
            // E.g. with 7 rows and 20 entries, the row at 2 jumps to 9, while the row at 15 stays
            // because 22 >= 20.
            if (RankBarList[index].posIndex + baseBarNum >= dataBase.Count)
            {
                return;
            }
            RankBarList[index].posIndex += baseBarNum;
        }
        else
        {
            if (RankBarList[index].posIndex - baseBarNum < 0)
            {
                return;
            }
            RankBarList[index].posIndex -= baseBarNum;
        }
        RankBarList[index].SetData(dataBase[RankBarList[index].posIndex]);
        tmpPos = initPos + offset * RankBarList[index].posIndex;
        RankBarList[index].transform.localPosition = tmpPos;
    }

}
