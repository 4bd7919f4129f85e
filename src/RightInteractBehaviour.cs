using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The context actions of one object. Other components of the object add their options in Awake; a
/// click with a button the object listens to (Left, Right) runs the first option at once when
/// ImmediateFirst is set, and otherwise opens the interact menu titled interactionName. When several
/// objects are under the cursor the highest priority wins.
/// </summary>
public class RightInteractBehaviour : MonoBehaviour, IClickable
{
	public string interactionName = string.Empty;
	public int priority;
	public bool Left;
	public bool Right = true;
	public bool ImmediateFirst;

	private readonly List<InteractActionReturn> options = new List<InteractActionReturn>();

	public void AddMenuOption(InteractActionReturn option)
	{
		options.Add(option);
	}

	public void AddMenuOption(InteractActionReturn[] options)
	{
		this.options.AddRange(options);
	}

	public List<InteractActionReturn> GetMenuOptions()
	{
		return options;
	}

	public int Priority
	{
		get { return priority; }
	}

	public IMouseButton Listening
	{
		get { return (Left ? IMouseButton.Left : IMouseButton.None) | (Right ? IMouseButton.Right : IMouseButton.None); }
	}

	public void Click(IMouseButton clicks)
	{
		if (ImmediateFirst && options.Count > 0)
			options[0].OnClick();
		else
			InteractMenu.Instance.EnableMenu(this);
	}
}
