/*
 * Runs a three-stage animation attached to the caster. EleGate_1 plays on enable, EleGate_2
 * follows once it ends, and EleGate_3 plays after an outside call to OnFinish. The object is
 * destroyed once that last clip stops playing.
 */
using UnityEngine;

/// <summary>
/// 单个特殊技能的脚本
/// </summary>
public class EleGate : SkillManager {

    private tk2dSpriteAnimator anim;
    private bool startEnable;
    private bool continuedEnable;
    private bool finishEnable;
    private bool isStart;
    void Awake()
    {
        anim = GetComponent<tk2dSpriteAnimator>();
    }

    void OnEnable()
    {
        startEnable = true;
        continuedEnable = false;
        finishEnable = false;
        isStart = false;
        OnStart();
    }
    void Start()
    {

    }
    void Update()
    {
        if (!isStart)
        {
            // Runs once per enable, because OnEnable clears isStart.
            transform.parent = conjure;
            isStart = true;
        }
        // Clearing startEnable in OnContinued keeps EleGate_2 from being restarted every frame.
        if (!anim.IsPlaying("EleGate_1") && startEnable && !finishEnable)
        {
            OnContinued();
        }
        if (!anim.IsPlaying("EleGate_3") && finishEnable)
        {
            Destroy(gameObject);
        }
    }
    void OnStart()
    {
        anim.Play("EleGate_1");
    }
    void OnContinued()
    {
        continuedEnable = true;
        startEnable = false;
        anim.Play("EleGate_2");
    }
    public void OnFinish()
    {
        finishEnable = true;
        continuedEnable = false;
        anim.Play("EleGate_3");
        // The object stays parented to the caster for 0.2 seconds of the closing clip before
        // FinishDone detaches it.
        Invoke("FinishDone" , 0.2f);       
    }
    void FinishDone()
    {
        transform.parent = null;  
    }
    void OnTriggerEnter()
    {

    }
}
