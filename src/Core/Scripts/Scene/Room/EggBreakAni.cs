/*
 * Plays the sequence in which an egg drops in, cracks and releases the pet. One coroutine, started
 * from Start, blocks scene exit and input, then runs timed moves, animations, lights and
 * particles. It then takes the pet object from PetAnimationControl and pops it into place. The
 * panel button and the end of the coroutine both call panelBtnClick, which hands control back to
 * the character scene and destroys this object; that also stops the coroutine if it is still
 * running.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 宠物获得 出现蛋的 动画
/// </summary>
public class EggBreakAni : MonoBehaviour
{
    public GameObject egg;
    public tk2dSprite eggSprite;//蛋 精灵
    public Animation eggAni;//蛋 动画
    public GameObject[] lights;// 光线
    public Transform[] breakLine;//碎裂线
    public ParticleSystem birthParticle;// 出生 粒子效果

    MountScriptLWF petAni;// 宠物动画

    public Transform petTrans;

    public tk2dUIItem panelBtn;

    void OnEnable()
    {
        panelBtn.OnClick += panelBtnClick;
    }

    void OnDisable()
    {
        panelBtn.OnClick -= panelBtnClick;
    }

    // Use this for initialization
    void Start()
    {
        StartCoroutine(EggJumpIn());
    }

    void panelBtnClick()
    {
        CharacterSenceManager.instance.PetBtnClick();
        PetAnimationControl.instance.CheckPos();
        Destroy(gameObject);
    }

    /// <summary>
    /// The sprite name comes from the enum's integer value; for example, a quality whose value is 2
    /// selects "egg_2_1".
    /// </summary>
    public void SetEggQuality(EggQuality quality)
    {
        eggSprite.SetSprite("egg_" + (int)quality + "_1");
    }

    /// <summary>
    /// 蛋 跳入
    /// </summary>
    /// <returns></returns>
    IEnumerator EggJumpIn()
    {
        UISceneManager.refuseExitScene = true;
        UISceneManager.Instance.refuseInputPanel.SetActive(true);

        yield return 1;

        Vector3 targetLocalPos = new Vector3(0f, -0.3f, -0.02f);

        iTween.MoveTo(egg, new Hashtable() { { "time", 0.5f }, { "position", targetLocalPos }, { "islocal", true } });
        yield return new WaitForSeconds(0.25f);
        eggAni.Play("eggJumpAnimation");

        yield return new WaitForSeconds(0.2f);

        targetLocalPos = new Vector3(0f, -1.3f, -0.02f);

        iTween.MoveTo(egg, new Hashtable() { { "easeType", iTween.EaseType.easeOutBack }, { "time", 0.1f }, { "position", targetLocalPos }, { "islocal", true } });
        yield return new WaitForSeconds(0.1f);
        eggAni.Play("EggBreakAnimation");

        yield return new WaitForSeconds(0.3f);
        // The lights switch on in the order 0, 1, 3, 2, 4, so the array needs at least five
        // entries.
        lights[0].SetActive(true);

        yield return new WaitForSeconds(1f);
        lights[1].SetActive(true);

        yield return new WaitForSeconds(0.1f);
        lights[3].SetActive(true);

        yield return new WaitForSeconds(0.2f);
        lights[2].SetActive(true);

        yield return new WaitForSeconds(0.1f);
        lights[4].SetActive(true);
        yield return new WaitForSeconds(0.8f);
        birthParticle.Play();

        yield return new WaitForSeconds(0.2f);
        egg.SetActive(false);

        yield return new WaitForSeconds(1.1f);
        petAni = PetAnimationControl.instance.GetPet();
        petAni.transform.SetParent(petTrans);
        petAni.transform.localPosition = new Vector3(1.1f, 1.2f, -0.1f);
        // The pet starts at zero scale under petTrans, grows to 1.5, and is then scaled back to 1
        // for a pop effect.
        petTrans.localScale = Vector3.zero;

        Util_zh.DoTweenHandle(mITweenType.ScaleTo, DG.Tweening.Ease.OutCirc, 0.2f, Vector3.one * 1.5f, petTrans.gameObject);
        yield return new WaitForSeconds(0.15f);


        Util_zh.DoTweenHandle(mITweenType.ScaleTo, DG.Tweening.Ease.OutCirc, 0.15f, Vector3.one, petTrans.gameObject);


        // While the guide is running, the exit and input locks stay on after the sequence.
        if (!UIGuideControl.isGuide)
        {
            UISceneManager.refuseExitScene = false;
            UISceneManager.Instance.refuseInputPanel.SetActive(false);
        }
        yield return new WaitForSeconds(0.5f);

        PetAnimationControl.instance.SkillButtonClick();
        yield return new WaitForSeconds(3f);
        // From the start of the sequence to this call takes about 8 seconds plus one frame
        // (0.25+0.2+0.1+0.3+1+0.1+0.2+0.1+0.8+0.2+1.1+0.15+0.5+3).
        panelBtnClick();
    }
}
