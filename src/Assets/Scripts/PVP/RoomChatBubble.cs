/*
 * Builds and shows one chat bubble, then fades and destroys it. SetBubble first calls JudgeStr,
 * which reads an optional 5-character tag prefix (":/QW_" quick word, ":/QI_" quick image, ":/CC_"
 * character click) or treats the string as plain text via FormatChatStr. Those steps set
 * textLineNum and bubbleTextWidth, which SetBubble then turns into the background size, so
 * JudgeStr must run before the sizing. Finally the ShowBubble coroutine scales the bubble in,
 * holds it for 2 seconds, fades it and removes it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using KBEngine;

public class RoomChatBubble : MonoBehaviour {

	/// <summary>
	/// BG's size comes from the line count and text width worked out for the message.
	/// </summary>
	public tk2dSlicedSprite BG;
	public TextMesh bubbleText;
	public tk2dSprite QImg;

	private Vector2 BGDimensions = new Vector2(200f, 40f);
	/// <summary>
	/// Line count set by JudgeStr or FormatChatStr; it can be fractional (1.5 for an image bubble).
	/// </summary>
	private float textLineNum = 1;

	private int lineWidth = 140;
	private int bubbleTextWidth;

	public void SetBubble(string chatStr){
		BG.renderer.sortingOrder = 5;
		bubbleText.renderer.sortingOrder = 6;
		QImg.renderer.sortingOrder = 6;
		
		JudgeStr(chatStr);

		// Height is 27 per line plus 13, e.g. 1 line gives 40, 1.5 gives 53.5 and 2 gives 67.
		BGDimensions.y = textLineNum * 27 + 13;
		// Only bubbles under two lines are resized horizontally, e.g. width 6 gives 6 * 10 + 40 =
		// 100; taller bubbles keep the width already in BGDimensions (200 at first).
		if (textLineNum < 2) {
			BGDimensions.x = bubbleTextWidth * 10 +40;
		}
		BG.dimensions = BGDimensions;

		StartCoroutine("ShowBubble");
	}

	private void JudgeStr(string chatContent){
		string[] quickString = QuickChatControl.quickWordStr;
		int quickImgNum = QuickChatControl.quickImgNum;
	
		// A tagged message needs at least 7 characters: the 5-character prefix plus a two-digit
		// index.
		if (chatContent.Length >= 7) {
			string headString = chatContent.Substring(0, 5);
			if(headString == ":/QW_"){
				headString = chatContent.Substring(5, 2);
				int wordTagNum = int.Parse(headString);
				if(wordTagNum >= 0 && wordTagNum < quickString.Length){
					// Replace swaps every occurrence of the 7-character tag in the string, not
					// only the leading one.
					chatContent = chatContent.Replace(chatContent.Substring(0, 7),quickString[wordTagNum]);
					FormatChatStr(chatContent);
				}
				else{
					FormatChatStr(chatContent);
				}
			}
			else if(headString == ":/QI_"){
				headString = chatContent.Substring(5, 2);
				int imgTagNum = int.Parse(headString);
				// An out-of-range image index changes nothing, so the text and line count keep
				// their earlier values.
				if(imgTagNum >= 0 && imgTagNum < quickImgNum)
				{
					QImg.renderer.enabled = true;
					QImg.SetSprite("QImg_"+imgTagNum);
					
					// 1.5 lines and width 6 give a 100 x 53.5 background around the image.
					textLineNum = 1.5f;
					bubbleTextWidth = 6;
				}
			}
			else if(headString == ":/CC_"){
				// The click tag is three single digits after the prefix (receiver, animation,
				// tap), as built by RoomControl.TriggerCharacterClick, e.g. ":/CC_231".
				int receiver = int.Parse(chatContent.Substring(5, 1));
				int animIndex = int.Parse(chatContent.Substring(6, 1));
				int tapIndex = int.Parse(chatContent.Substring(7, 1));
				if(receiver >= 0 && receiver < 4 && animIndex >= 0 && animIndex < 9){
					QImg.renderer.enabled = true;
					QImg.scale = Vector3.one;
					QImg.transform.localPosition = new Vector3 (-0.34f, -0.16f, QImg.transform.localPosition.z);
					QImg.SetSprite("QImg_"+20);
					
					bubbleTextWidth = 6;
					
					RoomControl.instance.ReceiveCharacterClick(receiver, animIndex, tapIndex);
					chatContent = chatContent.Replace(chatContent.Substring(0, 8),"    <color=#FF6347>[戳一下]</color>\n"+RoomPlayerManager.instance.GetRoomPlayerName(receiver));
					bubbleText.text = chatContent;
					// Two lines give a height of 67; because textLineNum is not below 2, SetBubble
					// leaves the width unchanged.
					textLineNum = 2;
				}
			}
			else{
				FormatChatStr(chatContent);
			}
		}
		else{
			FormatChatStr(chatContent);
		}
	}

	private void FormatChatStr(string formatStr){
		// HandleText returns the wrapped text, the line count and the width as strings, in that
		// order.
		string[] bubbleContent = Util_zh.HandleText(bubbleText, formatStr, lineWidth);
		
		bubbleText.text = bubbleContent[0];
		textLineNum = int.Parse(bubbleContent[1]);
		bubbleTextWidth = int.Parse(bubbleContent[2]);
	}

	IEnumerator ShowBubble(){

		Util_zh.DoTweenHandle(mITweenType.ScaleTo, DG.Tweening.Ease.Linear, 0.1f, new Vector3(transform.localScale.x, 1, transform.localScale.z), this.gameObject, false, 0);
		
		yield return new WaitForSeconds(2);
		Util_zh.AlphaTo(BG.gameObject, BG.color.a, 0f, 0.15f);
		Util_zh.AlphaTo(QImg.gameObject, QImg.color.a, 0f, 0.15f);
		Util_zh.AlphaTo(bubbleText.gameObject, bubbleText.color.a, 0f, 0.15f);
		
		// The destroy delay matches the 0.15 s fade, so the object is removed once it is fully
		// transparent.
		Destroy(this.gameObject, 0.15f);
	}
}
