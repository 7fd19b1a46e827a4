/*
 * Awake stores the component in instance, so other code can read the skill-lock settings
 * statically.
 */
using UnityEngine;

//测试工具：锁定主角每次得到的技能
public class TestTool_zh : MonoBehaviour
{
    public bool IsSkillLock;
    public int LockSkillNum;
    public static TestTool_zh instance;

    void Awake()
    {
        instance = this;
    }
}
