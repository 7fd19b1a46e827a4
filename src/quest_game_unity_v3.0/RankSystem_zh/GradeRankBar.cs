/*
 * Fills one grade ranking row from a server dictionary and tints the current player's row.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 等级排行的item,仅需要处理等级和战力相关的ui
/// </summary>
public class GradeRankBar : RankBar
{

    public tk2dSprite cupSprite;
    public tk2dSprite headSprite;
    public tk2dSprite headSpriteBG;
    public tk2dTextMesh rankText;
    public tk2dTextMesh levelText;
    public tk2dTextMesh cupValueText;
    public TextMesh vipLevelText;
    public TextMesh nameText;

    int vipLevel = 0;
    int gradeValue = 0;

    public override void SetData(object data)
    {
        // Expects the keys dbid, rank, score, level, name and headImg; a missing key makes the
        // Dictionary indexer throw. The rank arrives zero-based, so rank 0 is shown as 1.
        Dictionary<string, object> temp = data as Dictionary<string, object>;
        dbid = System.Convert.ToInt64(temp["dbid"]);
        rankValue = System.Convert.ToInt32(temp["rank"]) + 1;
        gradeValue = System.Convert.ToInt32(temp["score"]);
        level = System.Convert.ToInt32(temp["level"]);
        playerName = temp["name"].ToString();
        headImg = temp["headImg"].ToString();

        nameText.text = playerName;
        levelText.text = level.ToString();
        rankText.text = rankValue.ToString();
        vipLevelText.text = vipLevel.ToString();
        cupValueText.text = gradeValue.ToString();
        // Both branches set the tint, so a row filled again for another player drops the
        // highlight; the player's own row is matched by RankManager.dbidOfme.
        if (dbid == RankManager.instance.dbidOfme)
        {
            transform.FindChild("BG").GetComponent<tk2dSprite>().color = new Color(0.8f, 1f, 0.8f, 1f);
        }
        else
        {
            transform.FindChild("BG").GetComponent<tk2dSprite>().color = Color.white;
        }
    }
}
