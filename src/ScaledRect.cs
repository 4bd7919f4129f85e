/*
 * Holds a rectangle in a fixed 1024x748 design space and converts it to screen pixels, implicitly
 * wherever a Rect is expected.
 */
using UnityEngine;

public class ScaledRect {
	public const float customWidth = 1024;
	public const float customHeight = 748;
	float x, y;
	float width, height;
	
	float xMax {
		get {
			return x + width;
		}
		set {
			width = value - x;
		}
	}

	float yMax {
		get {
			return y + height;
		}
		set {
			height = value - y;
		}
	}
	
	Vector2 center {
		get {
			return new Vector2(x + width / 2, y + height / 2);
		}
		set {
			x = value.x - width / 2;
			y = value.y - height / 2;
		}
	}
	
	public ScaledRect(float x, float y, float width, float height) {
		this.x = x; this.y = y; this.width = width; this.height = height;
	}
	
	/// <summary>
	/// Each axis scales by screen size over design size: on a 2048x1496 screen, an x of 100 becomes
	/// 200.
	/// </summary>
	public Rect AsRect() {
		return new Rect(
			x * Screen.width / customWidth,
			y * Screen.height / customHeight,
			width * Screen.width / customWidth,
			height * Screen.height / customHeight);
	}
	
	public static implicit operator Rect(ScaledRect r) {
		return r.AsRect();
	}
}
