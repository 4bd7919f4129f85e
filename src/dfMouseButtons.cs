/*
 * Bit-flag mouse buttons combine, e.g. Left | Right = 3; IClickable exposes priority, listened
 * buttons and Click.
 */
using UnityEngine;
using System;

[System.Flags]
public enum IMouseButton
{
	None = 0,
	Left = 1,
	Right = 2,
	Middle = 4
}
internal interface IClickable
{
	int Priority
	{
		get;
	}

	IMouseButton Listening
	{
		get;
	}

	void Click(IMouseButton clicks);
}
