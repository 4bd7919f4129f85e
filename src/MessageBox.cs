/*
 * Queues and draws modal dialogs through Unity's immediate-mode GUI. Each public factory builds a
 * DrawFunc closure, pushes it onto one of two static stacks (message boxes or info popups), and
 * returns a CloseAction that removes that same closure. The single persistent component created in
 * ApplicationStart runs OnGUI, which on each GUI event draws only the topmost entry of each stack
 * and pops that entry once its closure returns false. Every closure reads skins and textures
 * through the static instance, so ApplicationStart must have run before the first box is drawn.
 * Boxes may be queued earlier because the stacks are static.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[StartupHook("ApplicationStart")]
public class MessageBox : MonoBehaviour {
	/// <summary>
	/// Every factory returns one of these; invoking it removes that box's closure from its stack so
	/// code can close the box, and calling it after the box has already closed leaves the stack
	/// unchanged.
	/// </summary>
	public delegate void CloseAction();
	/// <summary>
	/// Draws one box for the current GUI event and returns false once a button press means the box
	/// should close, which tells OnGUI to pop it.
	/// </summary>
	delegate bool DrawFunc();
	[SerializeField] GUISkin messageBoxSkin;
	GUISkin infoBoxSkin;
	[SerializeField] Texture messageBoxBackground;
	[SerializeField]
	Texture scrollBottom;

	/// <summary>
	/// Stack of modal boxes; only the last element is drawn, so a newer box hides older ones until
	/// it closes.
	/// </summary>
	static List<DrawFunc> messageBoxes = new List<DrawFunc>();
	static MessageBox instance;
	/// <summary>
	/// Separate stack for PopupInfo boxes, drawn before the message box in OnGUI and independent of
	/// it.
	/// </summary>
	static List<DrawFunc> infoBoxes = new List<DrawFunc>();
	
	public static void ApplicationStart() {
		// Passing the component type to the constructor adds MessageBox at once, which runs Awake
		// and sets instance; DontDestroyOnLoad keeps it and its queued boxes alive across scene
		// loads.
		GameObject g = new GameObject("MessageBox", typeof(MessageBox));
		GameObject.DontDestroyOnLoad(g);
	}
	
	public void Awake() {
		// The loads below overwrite whatever was serialized for these fields.
		instance = this;
		messageBoxSkin = UEx.Resources.Load<GUISkin>("GUI/playerconfig");
		infoBoxSkin = UEx.Resources.Load<GUISkin>("GUI/infobox");
		messageBoxBackground = UEx.Resources.Load<Texture>("GUI/Textures/EO scroll base");
		scrollBottom = UEx.Resources.Load<Texture>("GUI/Textures/EO Scroll Front");
	}
	
	public static CloseAction Info(string title, string message) {
		DrawFunc drawFunc = delegate() {
			GUI.skin = instance.messageBoxSkin;
			// Positions use integer division of the screen size to centre an 800x600 backdrop: on
			// a 1024x768 screen it sits at (112, 84), the 300-wide content area at (362, 109) and
			// the 749x134 scroll bottom at (137, 609).
			GUI.DrawTexture(new Rect((Screen.width - 800) / 2, (Screen.height - 600) / 2, 800, 600), instance.messageBoxBackground, ScaleMode.ScaleAndCrop);
			GUILayout.BeginArea(new Rect((Screen.width - 300) / 2, ((Screen.height - 450) / 2) - 50, 300, 520));
			GUILayout.BeginHorizontal();
			GUILayout.Label(title);
			GUILayout.EndHorizontal();
			GUILayout.Space(15);
			GUILayout.BeginHorizontal();
			GUILayout.Label(message);
			GUILayout.EndHorizontal();
			GUILayout.EndArea();
			GUI.DrawTexture(new Rect((Screen.width - (749)) / 2, ((Screen.height - 600) / 2) + 525, 749, 134), instance.scrollBottom, ScaleMode.ScaleAndCrop);
			// Always true: with no button, this box stays until the returned CloseAction or
			// CloseTopBox removes it.
			return true;
		};
		messageBoxes.Add(drawFunc);
		return delegate() {
			try {
				messageBoxes.Remove(drawFunc);
			} catch {
				Debug.Log("Box already closed.");
			}
		};
	}
	
	public static CloseAction OneButton(string title, string message, string buttonText, Action onButtonPress) {
		DrawFunc drawFunc = delegate() {
			GUI.skin = instance.messageBoxSkin;
			GUI.DrawTexture(new Rect((Screen.width - 800) / 2, (Screen.height - 600) / 2, 800, 600), instance.messageBoxBackground, ScaleMode.ScaleAndCrop);
			GUILayout.BeginArea(new Rect((Screen.width - 300) / 2, ((Screen.height - 450) / 2) - 50, 300, 520));
			GUILayout.BeginHorizontal();
			GUILayout.Label(title);
			GUILayout.EndHorizontal();
			GUILayout.Space(15);
			GUILayout.BeginHorizontal();
			GUILayout.Label(message);
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			bool open = true;
			// GUILayout.Button is true only for the GUI event of the click, so onButtonPress runs
			// once and the false return lets OnGUI pop the box in that same call.
			if (GUILayout.Button(buttonText)) {
				onButtonPress();
				open = false;
			}
			GUILayout.EndHorizontal();
			GUILayout.EndArea();
			GUI.DrawTexture(new Rect((Screen.width - (749)) / 2, ((Screen.height - 600) / 2) + 525, 749, 134), instance.scrollBottom, ScaleMode.ScaleAndCrop);
			return open;
		};
		messageBoxes.Add(drawFunc);
		return delegate() {
			try {
				messageBoxes.Remove(drawFunc);
			} catch {
				Debug.Log("Box already closed.");
			}
		};
	}
	
	public static CloseAction TwoButton(string title, string message, string buttonTextOne, string buttonTextTwo, Action onButtonOne, Action onButtonTwo) {
		DrawFunc drawFunc = delegate() {
			GUI.skin = instance.messageBoxSkin;
			GUI.DrawTexture(new Rect((Screen.width - 800) / 2, (Screen.height - 600) / 2, 800, 600), instance.messageBoxBackground, ScaleMode.ScaleAndCrop);
			GUILayout.BeginArea(new Rect((Screen.width - 300) / 2, ((Screen.height - 450) / 2) - 50, 300, 520));
			GUILayout.BeginHorizontal();
			GUILayout.Label(title);
			GUILayout.EndHorizontal();
			GUILayout.Space(15);
			GUILayout.BeginHorizontal();
			GUILayout.Label(message);
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			bool open = true;
			// Both buttons are tested on each event, but a click triggers only the button under
			// it, so one callback runs before the box closes.
			if (GUILayout.Button(buttonTextOne)) {
				onButtonOne();
				open = false;
			}
			if (GUILayout.Button(buttonTextTwo)) {
				onButtonTwo();
				open = false;
			}
			GUILayout.EndHorizontal();
			GUILayout.EndArea();
			GUI.DrawTexture(new Rect((Screen.width - (749)) / 2, ((Screen.height - 600) / 2) + 525, 749, 134), instance.scrollBottom, ScaleMode.ScaleAndCrop);
			return open;
		};
		messageBoxes.Add(drawFunc);
		return delegate() {
			try {
				messageBoxes.Remove(drawFunc);
			} catch {
				Debug.Log("Box already closed.");
			}
		};
	}

	public static CloseAction CopyBox(string title, string message, string textToCopy, Action onButtonPress, int textBoxHeight = 0) {
		DrawFunc drawFunc = delegate() {
			GUI.skin = instance.messageBoxSkin;
			GUI.DrawTexture(new Rect((Screen.width - 800) / 2, (Screen.height - 600) / 2, 800, 600), instance.messageBoxBackground, ScaleMode.ScaleAndCrop);
			GUILayout.BeginArea(new Rect((Screen.width - 300) / 2, ((Screen.height - 450) / 2) - 50, 300, 520));
			GUILayout.BeginHorizontal();
			GUILayout.Label(title);
			GUILayout.EndHorizontal();
			GUILayout.Space(15);
			GUILayout.BeginHorizontal();
			GUILayout.Label(message);
			GUILayout.EndHorizontal();
			GUILayout.Space(15);
			// The TextArea's return value is not kept, so any edit is replaced by textToCopy on
			// the next event.
			GUILayout.BeginHorizontal();
			// The height is the larger of the text's measured height and textBoxHeight. The
			// default of 0 sizes the box to its text. The text is measured at the area's 300 width.
			GUILayout.TextArea(textToCopy, GUILayout.Height(Math.Max(instance.messageBoxSkin.textArea.CalcHeight(new GUIContent(textToCopy), 300), textBoxHeight)));
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			bool open = true;
			// The button label is fixed and is not taken from the arguments.
			if (GUILayout.Button("Ok")) {
				onButtonPress();
				open = false;
			}
			GUILayout.EndHorizontal();
			GUILayout.EndArea();
			GUI.DrawTexture(new Rect((Screen.width - (749)) / 2, ((Screen.height - 600) / 2) + 525, 749, 134), instance.scrollBottom, ScaleMode.ScaleAndCrop);
			return open;
		};
		messageBoxes.Add(drawFunc);
		return delegate() {
			try {
				messageBoxes.Remove(drawFunc);
			} catch {
				Debug.Log("Text Box already closed.");
			}
		};
	}

	public delegate void TextBoxAction(string text);
	/// <summary>
	/// One input buffer shared by every text box, so a new text box starts with whatever an earlier
	/// one left in it. It is cleared only after a button callback receives it, and closing through
	/// the CloseAction keeps the typed text.
	/// </summary>
	static string textInput = string.Empty;
	public static CloseAction TextBoxOneButton(string title, string message, string buttonText, TextBoxAction onButtonPress, int textBoxHeight = 128) {
		DrawFunc drawFunc = delegate() {
			GUI.skin = instance.messageBoxSkin;
			GUI.DrawTexture(new Rect((Screen.width - 800) / 2, (Screen.height - 600) / 2, 800, 600), instance.messageBoxBackground, ScaleMode.ScaleAndCrop);
			GUILayout.BeginArea(new Rect((Screen.width - 300) / 2, ((Screen.height - 450) / 2) - 50, 300, 520));
			GUILayout.BeginHorizontal();
			GUILayout.Label(title);
			GUILayout.EndHorizontal();
			GUILayout.Space(15);
			GUILayout.BeginHorizontal();
			GUILayout.Label(message);
			GUILayout.EndHorizontal();
			GUILayout.Space(15);
			GUILayout.BeginHorizontal();
			// Writing the result back is what keeps keystrokes from one event to the next.
			textInput = GUILayout.TextArea(textInput, GUILayout.Height(textBoxHeight));
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			bool open = true;
			if (GUILayout.Button(buttonText)) {
				// The callback receives the text before the buffer is cleared for the next box.
				onButtonPress(textInput);
				textInput = String.Empty;
				open = false;
			}
			GUILayout.EndHorizontal();
			GUILayout.EndArea();
			GUI.DrawTexture(new Rect((Screen.width - (749)) / 2, ((Screen.height - 600) / 2) + 525, 749, 134), instance.scrollBottom, ScaleMode.ScaleAndCrop);
			return open;
		};
		messageBoxes.Add(drawFunc);
		return delegate() {
			try {
				messageBoxes.Remove(drawFunc);
			} catch {
				Debug.Log("Text Box already closed.");
			}
		};
	}

	public static CloseAction TextBoxTwoButton(string title, string message, string buttonTextOne, string buttonTextTwo, TextBoxAction onButtonPressOne, TextBoxAction onButtonPressTwo, int textBoxHeight = 128) {
		DrawFunc drawFunc = delegate() {
			GUI.skin = instance.messageBoxSkin;
			GUI.DrawTexture(new Rect((Screen.width - 800) / 2, (Screen.height - 600) / 2, 800, 600), instance.messageBoxBackground, ScaleMode.ScaleAndCrop);
			GUILayout.BeginArea(new Rect((Screen.width - 300) / 2, ((Screen.height - 450) / 2) - 50, 300, 520));
			GUILayout.BeginHorizontal();
			GUILayout.Label(title);
			GUILayout.EndHorizontal();
			GUILayout.Space(15);
			GUILayout.BeginHorizontal();
			GUILayout.Label(message);
			GUILayout.EndHorizontal();
			GUILayout.Space(15);
			GUILayout.BeginHorizontal();
			textInput = GUILayout.TextArea(textInput, GUILayout.Height(textBoxHeight));
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			bool open = true;
			if (GUILayout.Button(buttonTextOne)) {
				onButtonPressOne(textInput);
				textInput = String.Empty;
				open = false;
			}
			if (GUILayout.Button(buttonTextTwo)) {
				onButtonPressTwo(textInput);
				textInput = String.Empty;
				open = false;
			}
			GUILayout.EndHorizontal();
			GUILayout.EndArea();
			GUI.DrawTexture(new Rect((Screen.width - (749)) / 2, ((Screen.height - 600) / 2) + 525, 749, 134), instance.scrollBottom, ScaleMode.ScaleAndCrop);
			return open;
		};
		messageBoxes.Add(drawFunc);
		return delegate() {
			try {
				messageBoxes.Remove(drawFunc);
			} catch {
				Debug.Log("Box already closed.");
			}
		};
	}
	
	public static CloseAction OK(string title, string message, Action onOK) {
		return OneButton(title, message, "OK", onOK);
	}
	
	public static CloseAction OK(string title, string message) {
		// An empty delegate stands in for the callback, so OneButton can invoke it without a null
		// check.
		return OK(title, message, delegate() {});
	}
	
	public static CloseAction Error(string message, Action onOK) {
		// The title is fixed to Error.
		return OK("Error", message, onOK);
	}
	
	public static CloseAction Error(string message) {
		return Error(message, delegate() {});
	}
	
	public static CloseAction YesNo(string title, string message, Action onYes, Action onNo) {
		return TwoButton(title, message, "Yes", "No", onYes, onNo);
	}
	
	public static CloseAction YesNo(string title, string message, Action onYes) {
		return YesNo(title, message, onYes, delegate() {});
	}
	
	public static CloseAction YesNo(string title, string message, Action<bool> onYesNo) {
		// Adapts one bool callback: Yes calls it with true and No calls it with false.
		return YesNo(title, message, delegate() { onYesNo(true); }, delegate() { onYesNo(false); });
	}
	
	public static CloseAction Cancel(string title, string message, Action onCancel) {
		return OneButton(title, message, "Cancel", onCancel);
	}
	
	public static CloseAction Cancel(string title, string message) {
		return Cancel(title, message, delegate() {});
	}

	public static CloseAction PopupInfo(string title, string message) {
		// The closure captures these two locals, so the popup is fixed at the mouse position of
		// the first GUI event it is drawn in, not where it was created.
		Vector2 mousePos = default(Vector2);
		bool setMousePose = false;

		DrawFunc drawFunc = delegate() {

			GUI.skin = instance.infoBoxSkin;

			if(!setMousePose) {
				mousePos = Event.current.mousePosition;
				setMousePose = true;		
			}
			int boxWidth = 300;
			GUIContent content = new GUIContent(message);
			// Height is measured with messageBoxSkin's label style at the 300 box width, and 80 is
			// then added to get the box height.
			float height = instance.messageBoxSkin.label.CalcHeight(content, boxWidth);
			Rect popupSize = new Rect(mousePos.x, mousePos.y, boxWidth, height + 80);

			// Clamp to the right and bottom edges: on a 1024-wide screen, a popup opened at x 900
			// would end at 1200, so x becomes 724.
			if(popupSize.x + popupSize.width > Screen.width) {
				popupSize.x = Screen.width - popupSize.width;

			}

			if(popupSize.y + popupSize.height > Screen.height) {
				popupSize.y = Screen.height - popupSize.height;
			}
			GUI.Box(popupSize, string.Empty);
			GUILayout.BeginArea(popupSize);
			GUILayout.BeginHorizontal();
			GUILayout.Label(title);
			GUILayout.EndHorizontal();
			GUILayout.Space(15);
			GUILayout.BeginHorizontal();
			GUILayout.Label(content);
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			bool open = true;
			// OK only closes the popup; there is no callback.
			if (GUILayout.Button("OK")) {
				open = false;
			}
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			GUILayout.EndArea();
			
			return open;
		};
		
		infoBoxes.Add(drawFunc);
		
		return delegate() {
			try {
				infoBoxes.Remove(drawFunc);
			} catch {
				Debug.Log("info already closed.");
			}
		};
	}


	
	/// <summary>
	/// Runs for every GUI event (layout, repaint, input), so each top closure is drawn several
	/// times per frame and must lay out the same controls each time. Info popups are drawn first,
	/// then the top message box, and both set depth 0.
	/// </summary>
	void OnGUI() {
		if(infoBoxes.Count > 0) {
			GUI.depth = 0;
			DrawFunc drawInfo = infoBoxes[infoBoxes.Count - 1];
			if(!drawInfo()) 
				infoBoxes.Remove(drawInfo);
		}
		if(messageBoxes.Count > 0) {
			GUI.depth = 0;
			DrawFunc draw = messageBoxes[messageBoxes.Count - 1];
			// Removal is by reference, so the closure is popped even if the callback it just ran
			// pushed a new box on top.
			if(!draw())
				messageBoxes.Remove(draw);
		}
	}
	
	public static void CloseTopBox() {
		// Pops the newest message box without calling any of its callbacks and leaves info popups
		// alone; the list must not be empty, since RemoveAt(-1) throws
		// ArgumentOutOfRangeException.
		messageBoxes.RemoveAt(messageBoxes.Count - 1);
	}
}
