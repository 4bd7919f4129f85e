/*
 * Holds one menu entry: its caption and an optional click callback.
 */
using System;

public sealed class InteractActionReturn
{
	public string Title;
	public Action OnClick;
}
