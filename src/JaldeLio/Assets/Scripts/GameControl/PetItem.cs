/*
 * Backs one mount head button: setting PetType and PetQuality updates its thumbnail and frame, and
 * a click passes petNum to PetManager.
 */
using UnityEngine;

public class PetItem : MonoBehaviour
{
   int petType;
   public int petNum; 
   EggQuality petQuality;
   public int petLevel = 1;
   public tk2dSprite petSprite;
   public tk2dSprite frame;
   public tk2dUIItem btn;

   public int PetType{ 
      get
      { 
         return this.petType;
      }
      set
      { 
         // A negative type is stored but keeps the old thumbnail; type 3 shows PetHead_3.
         petType = value;

         // 更改为坐骑缩略图
         if (value >= 0)
         {
            petSprite.SetSprite("PetHead_" + PetType);
         }
      }
   }

   public EggQuality PetQuality
   { 
      get
      { 
         return this.petQuality;
      }
      set
      { 
         this.petQuality = value; // 更改坐骑品质
         // Quality cast to int picks the frame, so quality 2 shows PetFrame_2.
         this.frame.SetSprite("PetFrame_" + (int)petQuality); // 更改坐骑蛋品质边框
      }
   }

   void OnEnable()
   {
      btn.OnClick += BtnClick;
   }

   void OnDisable()
   {
      btn.OnClick -= BtnClick;
   }

   void BtnClick()
   {// 设置显示的坐骑并入包
      PetManager.instance.PetBtnClick(petNum);
   }
}
