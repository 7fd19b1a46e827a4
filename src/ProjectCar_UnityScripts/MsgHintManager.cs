/*
 * Spawns pooled message hints and stacks each new one above the previous hint while that hint is
 * still showing.
 */
using UnityEngine;

public class MsgHintManager : MonoBehaviour {
	public MsgHint msgPre;
	private MsgHint tempMsg;
	private MsgHint preTmpMsg;
	private float msgPosY;
	
	private Vector3 createPos;
	public static MsgHintManager instance;
	
	private float lineOffset = 0.3f;
	void Awake () {
		instance = this;
		msgPre.CreatePool();
		createPos = new Vector3(1.8f, -1.8f, -2.05f);
	}
	
	public void CreateMsg (string msgStr, string playerName = null) {
		preTmpMsg = tempMsg;
		tempMsg = msgPre.Spawn();
		tempMsg.transform.SetParent(transform);
		tempMsg.SetMsg(msgStr, playerName);
		
		// A destroyed previous hint also compares equal to null here. E.g. a 2-line first hint
		// sits at -1.8 + 0.6 = -1.2; a 1-line hint that arrives while it still shows goes to -1.2
		// + 0.3 + 0.5 = -0.4.
		if(preTmpMsg == null || !preTmpMsg.gameObject.activeSelf) {
			msgPosY = -1.8f + lineOffset * tempMsg.textLine;
		} else {
			msgPosY = preTmpMsg.transform.localPosition.y + lineOffset * tempMsg.textLine + 0.5f;
		}
		createPos.y = msgPosY;
		tempMsg.transform.localPosition = createPos;
	}
}
