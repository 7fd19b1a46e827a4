/*
 * Shared race state on one scene object reached through the static intance. The character list
 * feeds ranking and target queries; skills are spawned from Resources and given their caster;
 * helpers settle the end of a PVP match. Ranks are worked out on demand by comparing each
 * character with every other, so GetRankTarget does quadratic work in the number of characters.
 * HandleUnReachDel settles unfinished racers, copies the main player's settled rank and raises the
 * result screen.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 比赛中角色的公共信息：角色表、机器人表、技能表、排名与目标查询、技能释放、比赛结束处理
/// </summary>
public class CharacterMessage : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the last CharacterMessage to wake wins.
    /// </summary>
    public static CharacterMessage intance;

    public float gravity = 40f;
    public float jumpOnceSpeed = 14f;
    public float jumpTwiceSpeed = 12f;

    /// <summary>
    /// 所有参赛角色
    /// </summary>
    public List<Transform> character = new List<Transform>();
    /// <summary>
    /// PVP 机器人，下标为 -dbid-1
    /// </summary>
    public List<Transform> robot = new List<Transform>();
    /// <summary>
    /// 场上技能物体，键为技能的唯一标识
    /// </summary>
    public Dictionary<int, GameObject> skillLibrary = new Dictionary<int, GameObject>();

    /// <summary>
    /// Only counted and logged.
    /// </summary>
    private int arrivalCount;

    void Awake()
    {
        intance = this;
    }

    /// <summary>
    /// 名次（从1起）：已到终点的按到达名次在前，其余按前进距离
    /// </summary>
    public int GetRank(Transform target)
    {
        // Starts at 1 and adds one per character ahead; for example, with one finished racer and
        // one unfinished racer at x = 20, a target at x = 10 gets rank 3.
        int rank = 1;
        for (int i = 0; i < character.Count; i++)
        {
            if (character[i] != target && IsAhead(character[i], target))
            {
                rank++;
            }
        }
        return rank;
    }

    private bool IsAhead(Transform a, Transform b)
    {
        Character ca = a.GetComponent<Character>();
        Character cb = b.GetComponent<Character>();
        // A finished character is ahead of an unfinished one whatever their positions.
        if (ca.isEndRace != cb.isEndRace)
        {
            return ca.isEndRace;
        }
        // Two finished characters are compared by rank, with lower meaning ahead; otherwise larger
        // x is ahead. At equal x neither is ahead, so both get the same rank.
        return ca.isEndRace ? ca.rank < cb.rank : a.position.x > b.position.x;
    }

    /// <summary>
    /// 名次为 index+1 的角色
    /// </summary>
    public Transform GetRankTarget(int index = 0)
    {
        // Returns the first match; if a tie skips a rank, nobody has it and the result is null,
        // for example two racers tied for 1 leave rank 2 empty.
        for (int i = 0; i < character.Count; i++)
        {
            if (GetRank(character[i]) == index + 1)
            {
                return character[i];
            }
        }
        return null;
    }

    /// <summary>
    /// conjure 身后第 n 个角色（1为最近的），没有则为 null
    /// </summary>
    public Transform GetBehindTarget(Transform conjure, int n)
    {
        return GetNear(conjure, n, -1);
    }

    /// <summary>
    /// conjure 身前第 n 个角色（1为最近的），没有则为 null
    /// </summary>
    public Transform GetFrontTarget(Transform conjure, int n)
    {
        return GetNear(conjure, n, 1);
    }

    private Transform GetNear(Transform conjure, int n, int side)
    {
        // side 1 keeps characters with larger x and -1 those with smaller x; anyone at exactly the
        // same x is left out.
        List<Transform> list = character.FindAll(t => t != conjure && (t.position.x - conjure.position.x) * side > 0);
        list.Sort((a, b) => Mathf.Abs(a.position.x - conjure.position.x).CompareTo(Mathf.Abs(b.position.x - conjure.position.x)));
        // If there are candidates at distances 1 and 3, n = 1 gives the one at distance 1; n below
        // 1 or beyond the count gives null.
        return n >= 1 && n <= list.Count ? list[n - 1] : null;
    }

    /// <summary>
    /// 释放角色第 skillID(1~6) 个技能：生成 Resources/Skill/技能名
    /// </summary>
    public void SkillManager(BaseCharacterID roleID, int skillID, Transform conjure)
    {
        // skillID is 1-based, so 1 reads skillIDs[0]; a value outside the list throws.
        SpawnSkill("Skill/" + conjure.GetComponent<CharacterAttribute>().skillIDs[skillID - 1], conjure);
    }

    /// <summary>
    /// 释放NPC第 skillID 个技能：生成 Resources/Skill/NPC名_skillID
    /// </summary>
    public void SkillManager(NPCID npc, int skillID, Transform conjure)
    {
        // The NPC enum name and the number form the resource name, for example NPC value X with
        // skillID 2 loads "Skill/X_2".
        SpawnSkill("Skill/" + npc + "_" + skillID, conjure);
    }

    private void SpawnSkill(string path, Transform conjure)
    {
        GameObject skill = Instantiate(Resources.Load(path), conjure.position, Quaternion.identity) as GameObject;
        // Every skill prefab must carry a SkillManager, which receives the caster here.
        skill.GetComponent<SkillManager>().conjure = conjure;
    }

    /// <summary>
    /// 本地比赛中有角色到达终点
    /// </summary>
    public void OnArrival()
    {
        arrivalCount++;
        Debug.Log("OnArrival " + arrivalCount + "/" + character.Count);
    }

    /// <summary>
    /// PVP 第一名到达：显示结束倒计时
    /// </summary>
    public void StartGameEndCountDown()
    {
        StatResultManager.instance.ShowCountDown();
    }

    /// <summary>
    /// PVP 倒计时结束：未到终点的角色按服务器给的名次放到终点，强制结束比赛并显示结算
    /// </summary>
    public void HandleUnReachDel()
    {
        for (int i = 0; i < character.Count; i++)
        {
            Character c = character[i].GetComponent<Character>();
            // Only active characters that have not finished are moved to the end.
            if (character[i].gameObject.activeSelf && !c.isEndRace)
            {
                c.UnReachDeal();
            }
        }
        Transform mainPlayer = CharacterAttributeOfMainPlayer.instance.mainPlayer;
        // Read after UnReachDeal so that the settled rank is the one copied.
        CharacterAttributeOfMainPlayer.instance.rank = mainPlayer.GetComponent<Character>().rank;
        GameManager.intance.OnForceToEnd();
        StatResultManager.TriggerOnPVPStateResult();
    }

    /// <summary>
    /// 网络玩家掉线：排名栏标为离线
    /// </summary>
    public void OnDisableConnect(Transform player)
    {
        ShowRoleRankInGame.instance.RoleOffLine(player);
    }
}
