/*
 * One egg slot in the list: a tap passes the egg to EggInfoManager, quality picks the sprite named
 * egg_ plus the quality number, and a state number from 0 to 3 sets the status text.
 */
using UnityEngine;

public class EggItem : MonoBehaviour
{
	public int eggNum;

	/// <summary>
	/// Starts at -1 so the first SetStateNum with 0-3 differs and runs SwitchState; setting the
	/// same state again does nothing.
	/// </summary>
	private int _eggStateNum = -1;
	private int eggState {
		get {
			return _eggStateNum;
		}
		set {
			if (_eggStateNum != value) {
				_eggStateNum = value;
				SwitchState (_eggStateNum);
			}
		}
	}

	public int petLevel = 1;

	private EggQuality _eggQuality;
	public EggQuality eggQuality {
		get {
			return _eggQuality;
		}
		set {
			_eggQuality = value;
			eggSprite.SetSprite ("egg_" + (int)_eggQuality);
		}
	}
	
	public tk2dUIItem eggBtn;
	public tk2dSprite eggSprite;
	
	EggItem eggItem;
	
	public TextMesh infoText;
	
	void Awake ()
	{
		eggItem = this;
	}
	
	void OnEnable ()
	{
		eggBtn.OnDown += EggBtnClick;
	}
	
	void OnDisable ()
	{
		eggBtn.OnDown -= EggBtnClick;
	}
	
	void EggBtnClick ()
	{
		EggInfoManager.instance.EggBtnClick (eggItem);
	}
	
	void SwitchState (int index)
	{
		eggSprite.renderer.enabled = true;
		switch (index) {
		case 0:
			infoText.text = "购买蛋";
			break;
			
		case 1:
			infoText.text = "待孵化";
			break;
			
		case 2:
			// State 2 keeps whatever text is already shown.
			break;
			
		case 3:
			infoText.text = "可打开";
			break;
			
		default:
			break;
			
		}
	}
	
	public void RandomPetTypeNum ()
	{
		
	}

	public void SetStateNum (int StateNum)
	{
		eggState = StateNum;
	}

	public int GetState ()
	{
		return eggState;
	}
}
