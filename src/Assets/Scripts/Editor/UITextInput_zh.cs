/*
 * Implements a single-line text field on tk2d UI. Clicking the selection button focuses it. Focus
 * subscribes a per-frame handler that turns Input.inputString keystrokes into edits. Outside the
 * desktop editors it also opens a TouchScreenKeyboard and copies its text every frame. Every
 * change goes through the Text setter, which clips to maxCharacterLength, masks passwords, drops
 * leading characters until the label fits fieldLength, and swaps between the placeholder and the
 * input label. Pressing any other tk2d item, or closing the touch keyboard, deselects the field
 * and raises the shared static deselect event.
 */
using UnityEngine;
using System.Collections;
using System;

public class UITextInput_zh : MonoBehaviour
{
	public tk2dUIItem selectionBtn;
	public TextMesh inputLabel;
	public TextMesh emptyDisplayLabel;
	public GameObject unSelectedStateGO;
	public GameObject selectedStateGO;
	public GameObject cursor;
	
	public string emptyDisplayText;
	public bool isPasswordField = false;
	
	public float fieldLength = 1.0f;
	public int maxCharacterLength = 30;
	public string passwordChar = "*";
	
	/// <summary>
	/// Kept serialized but hidden; code should assign through LayoutItem so the OnReshape
	/// subscription moves from the old layout to the new one.
	/// </summary>
	[SerializeField, HideInInspector] tk2dUILayout layoutItem;
	
	bool isSelected = false;
	
	string text = string.Empty;
	/// <summary>
	/// OnEnable runs before Start, so Start does the first OnAnyPress subscription and OnEnable
	/// re-subscribes only after an OnDisable has cleared the flag. This keeps AnyPress from being
	/// attached twice.
	/// </summary>
	bool wasStartedCalled = false, wasOnAnyPressEventAttached = false;
	
	// Mobile keyboard
	TouchScreenKeyboard keyboard;
	
	// String listener
	bool listenForKeyboardText = false;
	
	//显示显示文字
	bool isDisplayTextShown = false;
	
	//All Action
	public Action<UITextInput_zh> OnTextChange;
	
	public delegate void OnInputDeselectedEvent(GameObject obj);
	/// <summary>
	/// Static, so one handler list is shared by every UITextInput_zh instance; each deselect passes
	/// the field's own GameObject.
	/// </summary>
	public static event OnInputDeselectedEvent InputDeselectedEvt;
	
	public tk2dUILayout LayoutItem
	{
		get {
			return layoutItem;
		}
		set {
			// Assigning the same layout again is ignored, so the handler is not added a second
			// time.
			if (layoutItem != value) {
				if (layoutItem != null) {
					layoutItem.OnReshape -= LayoutReshaped;
				}
				layoutItem = value;
				if (layoutItem != null) {
					layoutItem.OnReshape += LayoutReshaped;
				}
			}
		}
	}
	
	public GameObject SendMessageTarget
	{
		// Stored on the selection button rather than here; reads null and writes are dropped when
		// no button is assigned.
		get {return selectionBtn ? selectionBtn.sendMessageTarget : null;}
		set {
			if (selectionBtn && selectionBtn.sendMessageTarget != value) {
				selectionBtn.sendMessageTarget = value;
			}
		}
	}
	
	// Method called on the send message target when the text changes
	public string SendMessageOnTextChangeMethodName = string.Empty;
	
	public static void TriggerOnInputDeselected(GameObject obj) {
		if (InputDeselectedEvt != null) {
			InputDeselectedEvt(obj);
		}
	}
	
	public bool IsFocus {
		get {return isSelected;}
	}
	
	public string Text
	{
		get {return text;}
		set {
			if (text != value) {
				text = value;
				// Clipping happens before formatting, so typed or pasted text past
				// maxCharacterLength is lost, not merely hidden: with a limit of 30, a
				// 35-character value keeps its first 30.
				if (text.Length > maxCharacterLength) {
					text = text.Substring(0, maxCharacterLength); // Trim
				}
				FormatTextForDisplay(text); // Display appropriate text
				
				// Update cursor position if focused
				if (isSelected) {
					SetCursorPosition();
				}
			}
		}
	}
	
	void Awake() {
		SetState();
		ShowDisplayText();
	}
	
	void Start() {
		wasStartedCalled = true;
		// Instance__NoCreate is checked so that Start does not create a UI manager when none
		// exists; the flag is still set so that OnEnable will not retry.
		if (tk2dUIManager.Instance__NoCreate != null) {
			tk2dUIManager.Instance.OnAnyPress += AnyPress;
		}
		wasOnAnyPressEventAttached = true;
	}
	
	void OnEnable() {
		if (wasStartedCalled && !wasOnAnyPressEventAttached && tk2dUIManager.Instance__NoCreate != null) {
			tk2dUIManager.Instance.OnAnyPress += AnyPress;
		}
		if (layoutItem != null) {
			layoutItem.OnReshape += LayoutReshaped;
		}
		
		selectionBtn.OnClick += InputSelected;
	}
	
	void OnDisable() {
		if (tk2dUIManager.Instance__NoCreate != null) {
			tk2dUIManager.Instance.OnAnyPress -= AnyPress;
			// The input-update handler exists only while focused, so it is removed only when
			// listenForKeyboardText says it was added.
			if (listenForKeyboardText) tk2dUIManager.Instance.OnInputUpdate -= ListenForKeyboardTextUpdate;
		}
		wasOnAnyPressEventAttached = false;
		
		selectionBtn.OnClick -= InputSelected;
		
		// The flag is cleared on disable, so re-enabling starts without a keystroke listener even
		// if the field was focused.
		listenForKeyboardText = false;
		
		if (layoutItem != null) {
			layoutItem.OnReshape -= LayoutReshaped;
		}
	}
	
	public void SetFocus() {
		SetFocus(true);
	}
	
	/// <summary>
	/// Acts only on a real change of focus: focusing an already focused field, or unfocusing an
	/// unfocused one, does nothing.
	/// </summary>
	public void SetFocus(bool focus) {
		if (!IsFocus && focus) {
			InputSelected();
		} else if (IsFocus && !focus) {
			InputDeselected();
		}
	}
	
	void FormatTextForDisplay(string modifiedText) {
		if (isPasswordField) {
			// PadRight on an empty string yields l copies of the mask character, so "abc" becomes
			// "***"; an empty passwordChar falls back to '*'.
			int l = modifiedText.Length;
			char c = (passwordChar.Length > 0)?passwordChar[0]:'*';
			modifiedText = string.Empty;
			modifiedText = modifiedText.PadRight(l, c);
		}
		inputLabel.text = modifiedText;
		
		// Trim the text if it is longer than fieldLength
		while ( inputLabel.GetComponent<Renderer>().bounds.extents.x*2.0f > fieldLength ) {
			// Drops characters from the front until the rendered width (twice the bounds extent)
			// fits fieldLength, so the end of long text, where typing happens, stays visible.
			modifiedText = modifiedText.Substring(1, modifiedText.Length-1);
			inputLabel.text = modifiedText;
		}
		
		// Show the appropriate label based on text display
		if (modifiedText.Length == 0 && !listenForKeyboardText) {
			// The placeholder returns only when the field is both empty and unfocused; an empty
			// focused field keeps the input label and cursor shown.
			ShowDisplayText();
		} else {
			HideDisplayText();
		}
	}
	
	void ListenForKeyboardTextUpdate() {
		// Register whether text has changed or not
		bool modifiedString = false;
		
		string modifiedText = text;
		foreach (char c in Input.inputString) {
			// Backspace removes the last character of the stored text and does nothing when it is
			// empty.
			if (c == "\b"[0]) {
				//退格键
				if (text.Length != 0) {
					modifiedText = text.Substring(0, text.Length - 1);
					modifiedString = true;
				}
			} else {
				if ((c == "\n"[0]) || (c == "\r"[0])) {
					//回车键 很多时候 在设计ui 时也需要回车，所以把它取消了
					continue;
				} else if ((c != '\t') && (c != (char)27)) {
					//Escape
					modifiedText += c;
					modifiedString = true;
				} else {
					// Ignore tab and ESC
				}
			}
		}
		if (modifiedString) {
			// Setting Text applies clipping, formatting and cursor placement; the listeners below
			// are told only when some character actually changed the string.
			Text = modifiedText;
			
			//Send out OnTextChange action
			if (OnTextChange != null) {
				OnTextChange(this); 
			}
			if (SendMessageTarget != null && SendMessageOnTextChangeMethodName.Length > 0) {
				// RequireReceiver makes Unity log an error if the target has no method with this
				// name.
				SendMessageTarget.SendMessage(SendMessageOnTextChangeMethodName, this, SendMessageOptions.RequireReceiver);
			}
		}
	}
	
	void InputSelected() { // Called only by the selection button
		if (text.Length == 0) {
			HideDisplayText(); // Hide the display text label if visible
		}
		
		isSelected = true;
		
		// Register the listener
		if (!listenForKeyboardText) {
			// Guarded by the flag so that repeated selection cannot stack several
			// ListenForKeyboardTextUpdate subscriptions.
			tk2dUIManager.Instance.OnInputUpdate += ListenForKeyboardTextUpdate;
		}
		listenForKeyboardText = true;
		
		SetState();
		SetCursorPosition();
		
		// The Windows and OSX editors take keys through Input.inputString only; other platforms
		// also get an on-screen keyboard seeded with the current text.
		if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor) {
			TouchScreenKeyboard.hideInput = false;
			keyboard = TouchScreenKeyboard.Open(text, TouchScreenKeyboardType.Default, false, false, false, false);
			StartCoroutine(TouchScreenKeyboardLoop());
		}

	}
	
	IEnumerator TouchScreenKeyboardLoop() {
		// Mirrors the keyboard into Text once per frame. InputDeselected sets keyboard to null,
		// which ends the loop on its next check when focus is lost elsewhere.
		while (keyboard != null && !keyboard.done && keyboard.active) {
			Text = keyboard.text;
			yield return null;
		}
		
		// Update text one last time from the keyboard
		if (keyboard != null) {
			Text = keyboard.text;
		}

		// Skipped when AnyPress or SetFocus(false) already deselected, so InputDeselected does not
		// run twice.
		if (isSelected) {
			InputDeselected();
		}
	}

	void InputDeselected() {
		if (text.Length == 0) {
			ShowDisplayText(); // Show the display text if not visible
		}
		
		isSelected = false;
		
		// Remove the listener if it exists
		if (listenForKeyboardText) {
			tk2dUIManager.Instance.OnInputUpdate -= ListenForKeyboardTextUpdate;
		}
		listenForKeyboardText = false;
		
		SetState();
		
		if (keyboard != null && !keyboard.done) {
			// Setting active to false closes a keyboard that is still open; one already finished
			// is left alone.
			keyboard.active = false;
		}
		keyboard = null;
		
		UITextInput_zh.TriggerOnInputDeselected(this.gameObject);
	}
	
	void AnyPress() {
		// Any press on a different tk2d item, or on nothing (PressedUIItem not the selection
		// button), removes focus.
		if (isSelected && tk2dUIManager.Instance.PressedUIItem != selectionBtn) {
			InputDeselected(); // Deselect the field
		}
	}
	
	void SetState() {
		tk2dUIBaseItemControl.ChangeGameObjectActiveStateWithNullCheck(unSelectedStateGO, !isSelected);
		tk2dUIBaseItemControl.ChangeGameObjectActiveStateWithNullCheck(selectedStateGO, isSelected);
		tk2dUIBaseItemControl.ChangeGameObjectActiveState(cursor, isSelected);
	}
	
	void SetCursorPosition() {
		float direction = 1.0f;
		float offset = -0.02f;
		
		// direction and offset map the label's half-width (bounds extent) to its trailing edge.
		// Left anchor: x + (extent − 0.02) × 2, so an extent of 0.5 gives x + 0.96. Right anchor:
		// x − (extent + 0.012) × 2. Any other anchor: x + extent − 0.02.
		if (inputLabel.anchor == TextAnchor.UpperLeft || 
			inputLabel.anchor == TextAnchor.MiddleLeft ||
			inputLabel.anchor == TextAnchor.LowerLeft) 
		{
			direction = 2.0f;
		} 
		else if (inputLabel.anchor == TextAnchor.UpperRight ||
				 inputLabel.anchor == TextAnchor.MiddleRight ||
				 inputLabel.anchor == TextAnchor.LowerRight)
		{
			direction = -2.0f;
			offset = 0.012f;
		}
		
		cursor.transform.localPosition = new Vector3(inputLabel.transform.localPosition.x + (inputLabel.GetComponent<Renderer>().bounds.extents.x + offset) * direction,
													 cursor.transform.localPosition.y,
													 cursor.transform.localPosition.z);
	}
	
	void ShowDisplayText() {
		// The flag makes repeated calls no-ops. Awake calls this, so the field starts with the
		// placeholder shown and the input label hidden.
		if (!isDisplayTextShown) {
			isDisplayTextShown = true;
			if (emptyDisplayLabel != null) {
				emptyDisplayLabel.text = emptyDisplayText;
				tk2dUIBaseItemControl.ChangeGameObjectActiveState(emptyDisplayLabel.gameObject, true);
			}
			tk2dUIBaseItemControl.ChangeGameObjectActiveState(inputLabel.gameObject, false);
		}
	}
	
	void HideDisplayText() {
		if (isDisplayTextShown) {
			isDisplayTextShown = false;
			if (emptyDisplayLabel != null) {
				tk2dUIBaseItemControl.ChangeGameObjectActiveStateWithNullCheck(emptyDisplayLabel.gameObject, false);
			}
			tk2dUIBaseItemControl.ChangeGameObjectActiveState(inputLabel.gameObject, true);
		}
	}
	
	void LayoutReshaped(Vector3 dMin, Vector3 dMax) {
		// fieldLength grows by the change in width: dMin.x = −0.1 and dMax.x = 0.2 add 0.3.
		fieldLength += dMax.x - dMin.x;
		string displayText = text;
		// Clearing text first makes the Text setter see a change even when the string is
		// unchanged, so the label is re-trimmed for the new width.
		text = string.Empty; // trigger a full format
		Text = displayText;
	}
}
