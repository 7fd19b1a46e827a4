/*
 * Award cell that caches its Sprite and Value child components in Awake. The write-only crt and
 * numValue setters push a sprite name and a number into those components, so they work only after
 * Awake has run.
 */
using UnityEngine;

public class LuckyDrawAwardItem : MonoBehaviour {
	private tk2dSprite sprite;
	private tk2dTextMesh valueText;

	private CurrencyType _crt;
	private int _numVlaue;
	public CurrencyType crt{
		set{
			_crt = value;
			// The enum member's name is used directly as the sprite name.
			sprite.SetSprite(_crt.ToString());
		}
	}

	public int numValue{
		set{
			_numVlaue = value;
			valueText.text = _numVlaue.ToString();
		}
	}


	void Awake () {
		sprite = transform.FindChild("Sprite").GetComponent<tk2dSprite>();
		valueText = transform.FindChild("Value").GetComponent<tk2dTextMesh>();
	}
}
