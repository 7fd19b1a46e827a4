using UnityEngine;
using PathologicalGames;

/// <summary>
/// Relays Initial and Attack to whichever mount scripts subscribed in OnEnable.
/// </summary>
public class MountTools : MonoBehaviour {

	public MountBean mountData;
	public delegate void MountEvent();
	public event MountEvent MountStart, MountAttack;

	public int skillLevel;
	public bool isCancle = false;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	//初始化
	public void Initial() {
		// The event is null when nothing has subscribed.
		if(MountStart != null) {
			MountStart();
		}
	}

	//攻击状态的动画
	public void Attack() {
		if (MountAttack != null) {
			MountAttack();
		}
	}




	private void Destroy() {
		Destroy(gameObject);
	}
	
	public void Recovery() {
		this.Recycle ();
	}
}
