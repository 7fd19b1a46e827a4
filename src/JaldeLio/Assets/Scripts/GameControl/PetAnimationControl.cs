/*
 * Shows the chosen mount in the scene and plays its click, jump and skill animations. CreatePet
 * instantiates a mount prefab under PetPos and keeps the previous one as oldPetAni. It then starts
 * WaitForChangScale, which slides the new mount in and the old one out while maskObj is shown, and
 * destroys the old mount after 0.4 s. The button handlers start the PlayJump and PlaySkill
 * coroutines, each guarded by its own busy flag, and both branch on CurPetTypeNum. For type 6, the
 * truck, the parity of CarStateNum is shared by both coroutines to toggle its attack state.
 */
using UnityEngine;
using System.Collections;


public class PetAnimationControl : MonoBehaviour
{
   /// <summary>
   /// Indexed by the index passed to CreatePet, so that index must lie inside this array.
   /// </summary>
   public MountScriptLWF[] petAniPres; // 坐骑动画预设
   private MountScriptLWF curPetAni; // 当前开启的OBJ
   private MountScriptLWF oldPetAni; // 旧的OBJ
   public Transform PetPos; // 坐骑预设所在的坐标

   public tk2dUIItem PetButton;
   public tk2dUIItem SkillButton;
   /// <summary>
   /// Set from outside through CurPetTypeNum; PlayJump, PlaySkill and WaitForChangScale read it to
   /// pick per-type animations and timings.
   /// </summary>
   private int curPetTypeNum; // 当前坐骑的类型编号
   /// <summary>
   /// Even means the next jump calls CarStopAttack, odd means CarAttack; CreatePet resets it to 0.
   /// </summary>
   int CarStateNum;  // TRANS 特殊需求，手动控制卡车轮子
   public int CurPetTypeNum{ get{return curPetTypeNum;}set{curPetTypeNum = value;}}
   public CarEffect carSheelPre;
   private CarEffect carSheelObj;
   public TankShellEffect tankShellEffectPre;
   public bool isPlayingSkill = false;
   public bool isMove = false;
   public GameObject maskObj;
   /// <summary>
   /// Sets the static instance and creates both effect pools, which must exist before PlaySkill
   /// spawns from them.
   /// </summary>
   void Awake()
   {
      instance = this;
      ObjectPoolExtensions.CreatePool<CarEffect>(carSheelPre);  // TRANS 针对卡车特效，创建对象池
      ObjectPoolExtensions.CreatePool<TankShellEffect>(tankShellEffectPre);
   }

   /// <summary>
   /// Subscribing here and removing in OnDisable keeps one handler per button while the component
   /// is enabled.
   /// </summary>
   void OnEnable()
   {
      PetButton.OnClick += PetButtonClick;
      SkillButton.OnClick += SkillButtonClick;
   }

   void OnDisable()
   {
      PetButton.OnClick -= PetButtonClick;
      SkillButton.OnClick -= SkillButtonClick;
   }

   /// <summary>
   /// Does nothing until CreatePet has made a mount; otherwise it forwards the click to
   /// PetAttribute and starts a jump unless one is still running.
   /// </summary>
   public void PetButtonClick()
   {
      // 是否生成了坐骑
      if (curPetAni == null)
      {
         return;
      }
      else
      {
         PetAttribute.instance.PetAniClick();
         if (isPetJumping == false)
         {
            StartCoroutine(PlayJump());
         }
      }
   }

   bool isPetJumping = false;
   /// <summary>
   /// Worked example: type 2 jumps for 0.25 s, then PlayEndJump, then waits 0.5 s more before
   /// isPetJumping clears, so further clicks are ignored for 0.75 s; types other than 2, 5 and 6
   /// use 0.4 s.
   /// </summary>
   IEnumerator PlayJump()   //播放跳跃的动画
   {
      isPetJumping = true;
      if (CurPetTypeNum == 6)
      {
         // TRANS 需求，根据单双数控制卡车
         if (CarStateNum % 2 == 0)
         {
            curPetAni.GetComponent<MountScriptLWF>().CarStopAttack();
         }
         else
         {
            curPetAni.GetComponent<MountScriptLWF>().CarAttack();
         }
         CarStateNum++;
         yield return new WaitForSeconds(0.5f);
      }
      else
      {
         float time = 0.4f;

         if (CurPetTypeNum == 2)
         {
            time = 0.25f;
         }
         else if (CurPetTypeNum == 5)
         {
            time = 0.35f;
         }

         curPetAni.GetComponent<MountScriptLWF>().PlayJump();

         yield return new WaitForSeconds(time);
         curPetAni.GetComponent<MountScriptLWF>().PlayEndJump();
      }

      // Cooldown shared by every branch; isPetJumping stays true until it ends.
      yield return new WaitForSeconds(0.5f);
      isPetJumping = false;
   }

   public void SkillButtonClick()  // 技能点击
   {
      if (isPlayingSkill == false)
      {
         StartCoroutine(PlaySkill());
      }
   }

   /// <summary>
   /// Types 0, 1 and 3 play one attack for 1.2 s, type 6 runs the truck sequence, and every other
   /// type attacks for 2 s and then runs, with extra particles for 5 and 7. The first yield waits
   /// one frame before the skill is marked as playing.
   /// </summary>
   IEnumerator PlaySkill()   // 播放技能
   {
      yield return 1;
      isPlayingSkill = true; // 是否在播放技能

      if (CurPetTypeNum == 6)  // TRANS 卡车的技能
      {
         // 隔两次释放技能
         if (CarStateNum % 2 == 1)
         {
            curPetAni.GetComponent<MountScriptLWF>().CarAttack();
            yield return new WaitForSeconds(2f);
            CarStateNum++;
         }                              // END
         curPetAni.GetComponent<MountScriptLWF>().PlayJump();
         yield return new WaitForSeconds(0.1f);
         // Taken from the pool made in Awake and parented to the mount so it moves with it.
         carSheelObj = ObjectPoolExtensions.Spawn<CarEffect>(carSheelPre);
         carSheelObj.transform.SetParent(this.curPetAni.transform);
         yield return new WaitForSeconds(0.4f);
         curPetAni.GetComponent<MountScriptLWF>().PlayRun();
         yield return new WaitForSeconds(1.2f);
      }
      else if (CurPetTypeNum == 0 || CurPetTypeNum == 1 || CurPetTypeNum == 3)
      {
         curPetAni.GetComponent<MountScriptLWF>().PlayAttackOnce();
         if (CurPetTypeNum == 1)
         {
            // Type 1's prefab needs a child named Boom with a ParticleSystem, or this lookup
            // throws.
            ParticleSystem boom =
               this.curPetAni.transform.FindChild("Boom").GetComponent<ParticleSystem>();
            boom.Play();
         }
         yield return new WaitForSeconds(1.2f);
      }
      else
      {
         // Only assigned for type 7, which is also the only case that stops it below.
         ParticleSystem fire = null;
         if (CurPetTypeNum == 7)
         {
            fire = this.curPetAni.transform.FindChild("Fire").GetComponent<ParticleSystem>();
            fire.Play();
         }
         else if (CurPetTypeNum == 5)
         {
            TankShellEffect tankEffct = ObjectPoolExtensions.Spawn<TankShellEffect>(tankShellEffectPre);
            tankEffct.transform.SetParent(this.curPetAni.transform);
         }

         curPetAni.GetComponent<MountScriptLWF>().PlayAttack();
         yield return new WaitForSeconds(2f);
         curPetAni.GetComponent<MountScriptLWF>().StopAttack();
         curPetAni.GetComponent<MountScriptLWF>().PlayRun();
         if (CurPetTypeNum == 7)
         {
            fire.Stop();
            yield return new WaitForSeconds(0.5f);
         }
      }

      isPlayingSkill = false;
   }

   // 创建坐骑
   public void CreatePet(int index, int pos = 0)  // index 为坐骑类型的角标
   {
      // A new mount starts with even parity, which matches the CarAttack call in
      // WaitForChangScale.
      CarStateNum = 0; // TRANS 清空卡车轮子状态值

      // The previous mount is kept so WaitForChangScale can animate it out and destroy it.
      if (curPetAni != null)
      {
         oldPetAni = curPetAni;
      }

      curPetAni = Instantiate(petAniPres[index]) as MountScriptLWF;
      curPetAni.transform.parent = PetPos;
      curPetAni.GetComponent<MountScriptLWF>().lwfSpriteOffset = Vector3.zero;

      /////   设置坐骑父物体坐标   //////
      curPetAni.transform.localPosition = new Vector3(1.2f, 0.7f, 1f);

      // 设置坐骑阴影坐标
      curPetAni.transform.FindChild("Shadow").localPosition = new Vector3(87f, -142f, 0f);
      curPetAni.transform.FindChild("Shadow").localScale = new Vector3(77f, 77f, 1f);

      // 坐骑动态改变位置
      StartCoroutine(WaitForChangScale(pos));
   }

   /// <summary>
   /// Re-attaches the current mount under PetPos and replays the entrance with pos 1, so the mount
   /// slides in from the right; does nothing when no mount exists.
   /// </summary>
   public void CheckPos()  // 在显示坐骑是调整一下位置
   {
      if (curPetAni == null)
      {
         return;
      }

      curPetAni.transform.parent = PetPos;
      curPetAni.GetComponent<MountScriptLWF>().lwfSpriteOffset = Vector3.zero;

      /////   设置坐骑父物体坐标   //////
      curPetAni.transform.localPosition = new Vector3(1.2f, 0.7f, 1f);


      StartCoroutine(WaitForChangScale(1));
   }

   /// <summary>
   /// 坐骑从头像按钮跳回显示位置
   /// </summary>
   /// <param name="pos">位置，点击头像此处为0，左滚动为-1，右滚动为1</param>
   /// <returns></returns>
   IEnumerator WaitForChangScale(int pos)
   {
      // maskObj stays active and isMove stays true for the whole entrance, until after the 0.4 s
      // tweens.
      isMove = true;
      maskObj.gameObject.SetActive(true);
      // Waits one frame after instantiation before driving the animation components.
      yield return 1;
      if (CurPetTypeNum == 6)
      {
         curPetAni.GetComponent<MountScriptLWF>().CarAttack();
      }
      else
      {
         curPetAni.GetComponent<MountScriptLWF>().PlayRun();
      }
      curPetAni.GetComponent<LWFPlayerAnimatedSprite>().SetTickRate(0.02f);
      yield return 1;
      // Base rest position; type 7 sits higher at y 1.1, with its shadow lowered to match.
      curPetAni.transform.localPosition = new Vector3(1.2f, 0.7f, -0.01f);
      if (CurPetTypeNum == 7)
      {
         curPetAni.transform.localPosition = new Vector3(1.2f, 1.1f, -0.01f);
         curPetAni.transform.FindChild("Shadow").localPosition = new Vector3(87f, -180f, 0f);
      }
      Vector3 offsetPos = Vector3.zero;
      float offsetScale = 1;
      // Worked example for pos 1: a rest position of (1.2, 0.7, -0.01) starts at (6.2, -1.3,
      // -0.01) at a tenth of its scale and tweens back over 0.4 s. With pos 0 the offset is zero
      // and the scale factor is 1, so the new mount appears in place.
      if (pos == 1)
      {
         offsetPos = new Vector3(5f, -2f, 0f);
         offsetScale = 0.1f;
      }
      else if (pos == -1)
      {
         offsetPos = new Vector3(-5f, -2f, 0f);
         offsetScale = 0.1f;
      }
      // The negative x scale mirrors the sprite horizontally; it is set before the offset scale so
      // that targetScale recovers exactly this value.
      curPetAni.transform.localScale = new Vector3(-0.013f, 0.013f, 0.00001f);
      curPetAni.transform.localPosition += offsetPos;
      curPetAni.transform.localScale *= offsetScale;
      Vector3 targetPos = curPetAni.transform.localPosition - offsetPos;
      Vector3 targetScale = curPetAni.transform.localScale / offsetScale;
      Util_zh.DoTweenKill(curPetAni.gameObject, false);
      Util_zh.DoTweenHandle(mITweenType.MoveTo, DG.Tweening.Ease.OutCirc, 0.4f, targetPos, curPetAni.gameObject, true, 0);
      Util_zh.DoTweenHandle(mITweenType.ScaleTo, DG.Tweening.Ease.OutCirc, 0.4f, targetScale, curPetAni.gameObject, false, 0);
      // Unity reports a destroyed object as null, so a mount already destroyed by an earlier
      // entrance is skipped here and below.
      if (oldPetAni != null)
      {
         // The old mount leaves the opposite way in x and moves downward. For pos 1 it moves by
         // (-5, -2) while shrinking to a tenth; for pos 0 it stays put and is only destroyed after
         // the wait.
         targetPos = oldPetAni.transform.localPosition - Vector3.right * offsetPos.x + Vector3.up * offsetPos.y;
         targetScale = oldPetAni.transform.localScale * offsetScale;
         Util_zh.DoTweenHandle(mITweenType.MoveTo, DG.Tweening.Ease.OutCirc, 0.4f, targetPos, oldPetAni.gameObject, true, 0);
         Util_zh.DoTweenHandle(mITweenType.ScaleTo, DG.Tweening.Ease.OutCirc, 0.4f, targetScale, oldPetAni.gameObject, false, 0);
      }

      yield return new WaitForSeconds(0.4f);
      if (oldPetAni != null)
      {
         Destroy(oldPetAni.gameObject);
      }

      isMove = false;
      maskObj.gameObject.SetActive(false);
   }
   // 返回坐骑
   public MountScriptLWF GetPet()
   {
      return this.curPetAni;
   }
   public MountScriptLWF GetOldPet()
   {
      return this.oldPetAni;
   }

   /// <summary>
   /// 坐骑升级冒泡动画
   /// </summary>
   public ParticleSystem PetGradeUpPre;
   private ParticleSystem PetGradeUpObj;
   /// <summary>
   /// Needs a current mount, since the effect is parented to it at local offset (113, -170).
   /// </summary>
   public void PetGradeUpEffect()
   {
      PetGradeUpObj = ObjectPoolExtensions.Spawn<ParticleSystem>(PetGradeUpPre);
      PetGradeUpObj.transform.SetParent(this.curPetAni.transform);
      PetGradeUpObj.transform.localPosition = new Vector3(113, -170f, 0.1f);

      // 调用声音模块，播放坐骑升级获得声音
      UISoundMgr.instance.PlayerUpGradeSound();
   }

   public static PetAnimationControl instance;
}
