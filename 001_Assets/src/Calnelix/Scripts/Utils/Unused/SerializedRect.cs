/*
 * Holds a Rect's position and size as four public floats in a serializable class, which is how
 * CustomAtlas stores its UV rectangles. Init copies the values from an existing Rect.
 */
using System;
using UnityEngine;

[Serializable]
public class SerializedRect {
	
	public float x;
	public float y;
	public float width;
	public float height;
	
	public SerializedRect() {}

	public SerializedRect(float x, float y, 
						 float width, float height) {

		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
	}

	public void Init(Rect inRect) {
		x = inRect.x;
		y = inRect.y;
		width = inRect.width;
		height = inRect.height;
	}

	
	public override string ToString ()
	{
		return string.Format ("[SerializedRect: x={0}, y={1}, width={2}, height={3}]", x, y, width, height);
	}
}
