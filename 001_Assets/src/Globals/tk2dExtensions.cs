/*
 * Adds extension methods that change one color channel or scale axis of tk2d text meshes and
 * sprites, and that read sizes from sprites and sprite collections. The setters read the color or
 * scale into a local copy, because Color and Vector3 are structs. Each setter then changes one
 * part and assigns the whole value back, since changing the local alone would leave the object
 * untouched. The collection width and height helpers all go through GetSpriteSize or
 * GetSpriteSizeUntrimmed, which log a missing sprite name and return zero.
 */
using UnityEngine;
//using Debug = Debug;

/// <summary>
/// Categories of methods used to extend Unity or tk2d classes as a matter of convenience
/// </summary>
public static class tk2dExtensions
{
#region TK2D TEXT MESH SETTERS
	public static void SetAlpha(this tk2dTextMesh t, float newAlpha) {
		Color temp = t.color;
		temp.a = newAlpha;
		t.color = temp;
	}
	public static void SetRed(this tk2dTextMesh t, float newRed) {
		Color temp = t.color;
		temp.r = newRed;
		t.color = temp;
	}
	public static void SetGreen(this tk2dTextMesh t, float newGreen) {
		Color temp = t.color;
		temp.g = newGreen;
		t.color = temp;
	}

	public static void SetBlue(this tk2dTextMesh t, float newBlue) {
		Color temp = t.color;
		temp.b = newBlue;
		t.color = temp;
	}

	public static void SetColor(this tk2dTextMesh t, Color newColor) {

		t.color = newColor;
	}
	/// <summary>
	/// Keeps the current alpha, while the Color overload above replaces alpha as well.
	/// </summary>
	public static void SetColor(this tk2dTextMesh t, float newRed, float newGreen, float newBlue) {
		Color temp = t.color;
		temp.r = newRed;
		temp.g = newGreen;
		temp.b = newBlue;
		t.color = temp;
	}
	
	/// <summary>
	/// Builds a new Vector3 from the two untouched components; for example, SetScaleX(2) on scale
	/// (1,3,1) gives (2,3,1).
	/// </summary>
	public static void SetScaleX(this tk2dTextMesh t, float newScaleX) {
		t.scale = new Vector3(newScaleX, t.scale.y, t.scale.z);
	}
	public static void SetScaleY(this tk2dTextMesh t, float newScaleY) {
		t.scale = new Vector3(t.scale.x, newScaleY, t.scale.z);
	}
	public static void SetScaleZ(this tk2dTextMesh t, float newScaleZ) {
		t.scale = new Vector3(t.scale.x, t.scale.y, newScaleZ);
	}
	public static void SetScaleXY(this tk2dTextMesh t, float newScaleX, float newScaleY) {
		t.scale = new Vector3(newScaleX, newScaleY, t.scale.z);
	}
#endregion //TK2D TEXT MESH SETTERS

#region TK2D SPRITE HELPERS
	/// <summary>
	/// Reads the renderer's world-space axis-aligned bounds, so transform scale and rotation count.
	/// For example, a sprite 2 wide and 1 high, rotated 90 degrees, reports a width of 1.
	/// </summary>
	public static float GetWidth(this tk2dBaseSprite sprite) {
		return sprite.GetComponent<Renderer>().bounds.size.x;
	}

	public static float GetHeight(this tk2dBaseSprite sprite) {
		return sprite.GetComponent<Renderer>().bounds.size.y;
	}
#endregion //TK2D SPRITE HELPERS

#region TK2D SPRITE STYLE HELPERS
	public static void SetAlpha(this tk2dBaseSprite t, float newAlpha) {
		Color temp = t.color;
		temp.a = newAlpha;
		t.color = temp;
	}
	public static void SetRed(this tk2dBaseSprite t, float newRed) {
		Color temp = t.color;
		temp.r = newRed;
		t.color = temp;
	}
	public static void SetGreen(this tk2dBaseSprite t, float newGreen) {
		Color temp = t.color;
		temp.g = newGreen;
		t.color = temp;
	}
	
	public static void SetBlue(this tk2dBaseSprite t, float newBlue) {
		Color temp = t.color;
		temp.b = newBlue;
		t.color = temp;
	}
	
	public static void SetColor(this tk2dBaseSprite t, Color newColor) {
		
		t.color = newColor;
	}
	public static void SetColor(this tk2dBaseSprite t, float newRed, float newGreen, float newBlue) {
		Color temp = t.color;
		temp.r = newRed;
		temp.g = newGreen;
		temp.b = newBlue;
		t.color = temp;
	}
	
	public static void SetScaleX(this tk2dBaseSprite t, float newScaleX) {
		t.scale = new Vector3(newScaleX, t.scale.y, t.scale.z);
	}
	public static void SetScaleY(this tk2dBaseSprite t, float newScaleY) {
		t.scale = new Vector3(t.scale.x, newScaleY, t.scale.z);
	}
	public static void SetScaleZ(this tk2dBaseSprite t, float newScaleZ) {
		t.scale = new Vector3(t.scale.x, t.scale.y, newScaleZ);
	}
	public static void SetScaleXY(this tk2dBaseSprite t, float newScaleX, float newScaleY) {
		t.scale = new Vector3(newScaleX, newScaleY, t.scale.z);
	}
#endregion //TK2D SPRITE STYLE HELPERS

#region TK2D SPRITE COLLECTION HELPERS
	/// <summary>
	/// Returns zero when the sprite name is not in the collection, so a zero width can mean a
	/// missing sprite rather than an empty one.
	/// </summary>
	public static float GetSpriteWidth(this tk2dSpriteCollectionData t, string spriteName) {
		return t.GetSpriteSize(spriteName).x;
	}
	public static float GetSpriteWidthUntrimmed(this tk2dSpriteCollectionData t, string spriteName) {
		return t.GetSpriteSizeUntrimmed(spriteName).x;
	}
	public static float GetSpriteHeight(this tk2dSpriteCollectionData t, string spriteName) {
		return t.GetSpriteSize(spriteName).y;
	}
	public static float GetSpriteHeightUntrimmed(this tk2dSpriteCollectionData t, string spriteName) {
		return t.GetSpriteSizeUntrimmed(spriteName).y;
	}
	/// <summary>
	/// Finds the definition through t.inst and measures its own bounds, so unlike GetWidth no
	/// renderer or transform affects the result.
	/// </summary>
	public static Vector3 GetSpriteSize(this tk2dSpriteCollectionData t, string spriteName) {
		tk2dSpriteDefinition d = t.inst.GetSpriteDefinition(spriteName);

		// A missing name is reported through LogError, which runs in every build and sends an
		// error event, and yields Vector3.zero instead of throwing.
		if (d == null)
		{
			Debug.LogError("GetSpriteSize could not find a tk2dSpriteDefinition named {0} in sprite collection {1}", spriteName, t.spriteCollectionName);
			return Vector3.zero;
		}

		return d.GetBounds().size;
	}
	/// <summary>
	/// Uses the same lookup and failure handling as GetSpriteSize but reads the untrimmed bounds
	/// instead.
	/// </summary>
	public static Vector3 GetSpriteSizeUntrimmed(this tk2dSpriteCollectionData t, string spriteName) {
		tk2dSpriteDefinition d = t.inst.GetSpriteDefinition(spriteName);
		
		if (d == null)
		{
			Debug.LogError("GetSpriteSizeUntrimmed could not find a tk2dSpriteDefinition named {0} in sprite collection {1}", spriteName, t.spriteCollectionName);
			return Vector3.zero;
		}

		return d.GetUntrimmedBounds().size;
	}
	#endregion //TK2D SPRITE COLLECTION HELPERS
}
