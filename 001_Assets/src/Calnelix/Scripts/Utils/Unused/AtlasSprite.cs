/*
 * Pairs a named texture with integer tile coordinates for atlas building; Dispose destroys the
 * texture.
 */
using UnityEngine;

public class AtlasSprite {
	public string name;
	public Texture2D sprite;
	public int x;
	public int y;

	public AtlasSprite(string name, Texture2D tex, int x = 0, int y = 0) {
		this.name = name;
		this.sprite = tex;
		this.x = x;
		this.y = y;
	}

	public void Dispose() {
		GameObject.Destroy(sprite);
	}
}
