// Stand-in for the UI toolkit (outside code that can't be had): text labels, buttons, toggle buttons
// and the panel manager, keeping what they were told. There is no drawing and no touch screen: the
// Player presses, releases and taps the controls. Not the real library; see README.md.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A text label.</summary>
public class SpriteText : MonoBehaviour
{
	public string Text = string.Empty;

	/// <summary>Stand-in: there is no drawing, so the font is not kept.</summary>
	public void SetFont(TextAsset font, Material material)
	{
	}
}

/// <summary>What a touch on a control did.</summary>
public struct POINTER_INFO
{
	public enum INPUT_EVENT
	{
		PRESS,
		TAP,
		RELEASE,
		DRAG,
		RELEASE_OFF
	}

	public INPUT_EVENT evt;
}

public delegate void PointerHandler(ref POINTER_INFO ptr);

/// <summary>
/// A control that can be touched. A press tells the input delegates PRESS; a release tells them
/// RELEASE, then calls the method named methodName on the target's game object and brings in its
/// panel.
/// </summary>
public class TouchControl : MonoBehaviour
{
	/// <summary>Stand-in: the script whose game object gets the method call on release, and the
	/// method's name; set by the scene.</summary>
	public MonoBehaviour target;
	public string methodName = string.Empty;

	/// <summary>Stand-in: the panel that a release then brings in, if any; set by the scene.</summary>
	public UIPanelManager panelManager;
	public string panel = string.Empty;

	readonly List<PointerHandler> inputDelegates = new List<PointerHandler>();

	public void AddInputDelegate(PointerHandler handler) { inputDelegates.Add(handler); }

	/// <summary>Stand-in: a finger goes down on the control.</summary>
	public void Press() { Tell(POINTER_INFO.INPUT_EVENT.PRESS); }

	/// <summary>Stand-in: the finger comes up on the control.</summary>
	public void Release()
	{
		Tell(POINTER_INFO.INPUT_EVENT.RELEASE);
		if (target != null && methodName != string.Empty)
			target.gameObject.SendMessage(methodName);
		if (panelManager != null && panel != string.Empty)
			panelManager.BringIn(panel);
	}

	/// <summary>Stand-in: a press and then a release.</summary>
	public void Tap()
	{
		Press();
		Release();
	}

	void Tell(POINTER_INFO.INPUT_EVENT evt)
	{
		POINTER_INFO ptr = new POINTER_INFO();
		ptr.evt = evt;
		foreach (PointerHandler handler in inputDelegates)
			handler(ref ptr);
	}
}

/// <summary>A button; its text is that of its label.</summary>
public class UIButton : TouchControl
{
	public SpriteText spriteText;

	public string Text
	{
		get { return spriteText.Text; }
		set { spriteText.Text = value; }
	}
}

/// <summary>A button that shows one of its states.</summary>
public class UIStateToggleBtn : TouchControl
{
	/// <summary>Stand-in: the state last set.</summary>
	public int toggleState { get; private set; }

	public void SetToggleState(int state) { toggleState = state; }
}

/// <summary>Brings in one panel of the menus at a time.</summary>
public class UIPanelManager : MonoBehaviour
{
	/// <summary>Stand-in: the name of the panel that is in, or null before any.</summary>
	public string panelIn { get; private set; }

	public void BringIn(string panelName) { panelIn = panelName; }
}
