/*
 * Packs textures into one 2048×2048 ARGB32 atlas as 256-pixel tiles, placed by each sprite's
 * integer tile position. It keeps a UV rectangle and a name for each sprite so quads can be mapped
 * onto it. Init normalizes the tile positions and calls CreateAtlas, which fills the texture, sets
 * up a Diffuse material and builds an index-keyed UV table with a matching name list. Save writes
 * the object through SerializationManager, with the PNG either inline or in a separate file; Load
 * reverses this and rebuilds the texture and material. AssignToAtlasTexture gives a quad the
 * shared material and the UVs for a named sprite.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using Stopwatch = System.Diagnostics.Stopwatch;

[System.Serializable]
public class CustomAtlas {


	/// <summary>
	/// Runtime only; Load rebuilds it from atlasBytes.
	/// </summary>
	[System.NonSerialized]
	private Texture2D atlasTexture;

	[System.NonSerialized]
	private Material atlasMaterial;

	/// <summary>
	/// Keyed by sprite index, matching positions in spriteNames.
	/// </summary>
	[SerializeField]
	public Dictionary<int, SerializedRect> uvTable;

	[SerializeField]
	public List<string> spriteNames;

	[SerializeField]
	private int atlasWidth;

	[SerializeField]
	private int atlasHeight;

	/// <summary>
	/// PNG-encoded atlas, filled by Save when the image is not written as a separate file, and null
	/// when it is.
	/// </summary>
	[SerializeField]
	private byte[] atlasBytes;

	// atlas creation
	// many sprites with custom names and offsets
	// ouput single (2048x2048)  Texture2D 
	// method to extrude edges
	// output UV's for passed in Textures
	public void Init(List<AtlasSprite> atlasSprites) {
		Texture2D[] textures = new Texture2D[atlasSprites.Count];
		string[] names = new string[atlasSprites.Count];

		int minX = int.MaxValue;
		int minY = int.MaxValue;

		// Negates each y, so a larger input y lands lower in the atlas, and finds the smallest x
		// and y. This changes the caller's sprites in place.
		for (int i = 0; i < atlasSprites.Count; i++) {
			atlasSprites[i].y = - atlasSprites[i].y;

			if (atlasSprites[i].x < minX) {
				minX = atlasSprites[i].x;
			}

			if (atlasSprites[i].y < minY) {
				minY = atlasSprites[i].y;
			}

			names[i] = atlasSprites[i].name;
			textures[i] = atlasSprites[i].sprite;
		}

		// Shifts tiles so the smallest coordinates become 0. For example, x 3, 4, 5 becomes 0, 1,
		// 2, and y 1, 2 becomes -1, -2 and then 1, 0.
		for (int i = 0; i < atlasSprites.Count; i++) {
			atlasSprites[i].x -= minX;
			atlasSprites[i].y -= minY;
		}

		CreateAtlas(textures, names, atlasSprites);
	}

	/// <summary>
	/// With saveExternalImage, the PNG goes to the file name plus ".png" and atlasBytes stays null;
	/// Load detects this and reads that file instead.
	/// </summary>
	public void Save(string atlasFileName, bool saveExternalImage = false) {
		atlasBytes = null;
		if (saveExternalImage) {
			File.WriteAllBytes(Application.temporaryCachePath + "/" + atlasFileName+ ".png", atlasTexture.EncodeToPNG());
		} else {
			atlasWidth = atlasTexture.width;
			atlasHeight = atlasTexture.height;
			atlasBytes = atlasTexture.EncodeToPNG();
		}

		Singleton<SerializationManager>.Instance.Save(Application.temporaryCachePath + "/" + atlasFileName, this);
	}
	
	/// <summary>
	/// Returns null if the file is missing. The texture is created at the stored size, and
	/// LoadImage then replaces its contents with the decoded PNG.
	/// </summary>
	public static CustomAtlas Load(string fileName) {
		CustomAtlas atlas = null;
		if (File.Exists(Application.temporaryCachePath + "/" + fileName)) {
			atlas = Singleton<SerializationManager>.Instance.Load<CustomAtlas>(Application.temporaryCachePath + "/" + fileName);


			if (atlas.atlasBytes == null
				&& File.Exists(Application.temporaryCachePath + "/" + fileName+ ".png")){
				atlas.atlasBytes = File.ReadAllBytes(Application.temporaryCachePath + "/" + fileName + ".png");
			}
			atlas.atlasTexture = new Texture2D(atlas.atlasWidth, atlas.atlasHeight, TextureFormat.ARGB32, false);
			atlas.atlasTexture.LoadImage(atlas.atlasBytes);
			atlas.SetupMaterial();
			return atlas;
		}
		return atlas;
	}

	// methods
	public static Texture2D Extrude(Texture2D texture, int padWidth, int padHeight) {
	    int width = texture.width + padWidth*2;
		int height = texture.height + padHeight*2;
		Texture2D extruded = new Texture2D(width, height, TextureFormat.ARGB32, false);

		extruded.SetPixels(padWidth, padHeight, texture.width, texture.height, texture.GetPixels());
		extruded.Apply();

		//left and right
		for (int y = 0; y < height; ++y) {
			for (int x = 0; x < padWidth; ++x) {
				int compY = Mathf.Clamp(y - padHeight, 0, texture.height - 1);
				Color pixelLeft = texture.GetPixel(0, compY);
				Color pixelRight = texture.GetPixel(texture.width - 1, compY);
				
				if (y >= x && y < height - x) {
					extruded.SetPixel(x, y, pixelLeft);
					extruded.SetPixel(width - x - 1, y, pixelRight);
				}
			}
		}
		//top and bottom
		for (int x = 0; x < width; ++x) {
			for (int y = 0; y < padHeight; ++y) {
				int compX = Mathf.Clamp(x - padWidth, 0, texture.width - 1);
				Color pixelTop = texture.GetPixel(compX, 0);
				Color pixelBottom = texture.GetPixel(compX, texture.height - 1);
				
				if (x >= y && x < width - y) {
					extruded.SetPixel(x, y, pixelTop);
					extruded.SetPixel(x, height - y - 1, pixelBottom);
				}
			}
		}

		extruded.Apply();
		// cleanup
		Texture2D.Destroy(texture);
	  
	    return extruded;
	}
	
	/// <summary>
	/// Writes each sprite into a 256×256 block at its tile position times 256 and records the
	/// matching normalized rect. For example, tile (2,1) goes to pixels (512,256) with UV rect
	/// (0.25, 0.125, 0.125, 0.125). Sprites are expected to be 256×256, since their pixel arrays
	/// are written as a block of that size, and tile coordinates 0–7 keep every block inside the
	/// texture.
	/// </summary>
	private void CreateAtlas(Texture2D[] textures, string[] textureNames, List<AtlasSprite> sprites) {
		Stopwatch cpuTimer = Stopwatch.StartNew();	
		cpuTimer.Stop();
		long timerResults = cpuTimer.ElapsedMilliseconds;

		cpuTimer = Stopwatch.StartNew();	
		atlasTexture = new Texture2D(2048, 2048, TextureFormat.ARGB32, false);
		atlasTexture.Apply();
		Rect[] uvs = new Rect[sprites.Count];

		int tileSize = 256;
		float normalizedSizeOfTile = 256 / 2048.0f;
		for (int i = 0; i < sprites.Count; i++) {

			Color[] allPixels = sprites[i].sprite.GetPixels();
			
			// all flipped around
			int xPos = sprites[i].x * tileSize;
			int yPos = (sprites[i].y) * tileSize;

			atlasTexture.SetPixels(xPos, yPos, tileSize, tileSize, allPixels, 0);
			atlasTexture.Apply();

			uvs[i] = new Rect(xPos/ 2048.0f, yPos / 2048.0f, normalizedSizeOfTile, normalizedSizeOfTile);
		}
		
		SetupMaterial();
		
		// Keys run from 0 to n-1 in input order, so uvTable[i] and spriteNames[i] describe the
		// same sprite.
		uvTable = new Dictionary<int, SerializedRect>();

		spriteNames = new List<string>();
		for (int i = 0; i < uvs.Length; i++) {
			SerializedRect serRect = new SerializedRect();
			serRect.Init(uvs[i]);
			uvTable.Add(i, serRect);
			spriteNames.Add(textureNames[i]);
		}
		cpuTimer.Stop();
		timerResults = cpuTimer.ElapsedMilliseconds;
	}
	
	/// <summary>
	/// SetShader and SetTexture need atlasMaterial, which SetupMaterial creates during CreateAtlas
	/// or Load.
	/// </summary>
	public void SetShader(Material tileMaterial) {
		atlasMaterial.shader = tileMaterial.shader;
	}

	public void SetTexture(string propertyName, Texture texture) {
		atlasMaterial.SetTexture(propertyName, texture);
	}
	
	/// <summary>
	/// Reuses an existing material and only repoints its main texture.
	/// </summary>
	private void SetupMaterial() {
		if (atlasMaterial == null) {
			atlasMaterial = new Material(Shader.Find("Diffuse"));
		}
		atlasMaterial.mainTexture = atlasTexture;
	}
	
	
	bool HasTexture(string textureName) {
		return spriteNames.Contains(textureName);
	}
	
	/// <summary>
	/// Returns the sprite indices, not the names.
	/// </summary>
	public ICollection sprites {
		get { 
			return uvTable.Keys; 
		}
	}
	
	/// <summary>
	/// Snaps a UV coordinate down to a texel edge for the given width. For example, width 2048 and
	/// position 0.3 give texel 614, which maps back to about 0.2998.
	/// </summary>
	public float PixelPerfect(float pixelPosition, float width) {
		const float edgePadding = 0.0f;
		float uvWidth = (1.0f / width);
		return (((int)(pixelPosition / uvWidth) * uvWidth) + edgePadding);
	}
	
	public void Invert() {
		Invert(atlasTexture);
	}

	/// <summary>
	/// Inverts RGB and keeps alpha, then uploads the result. GetPixels is row-major, so pixel (i,j)
	/// is at index j*width+i.
	/// </summary>
	public static void Invert(Texture2D texture) {
		Stopwatch cpuTimer = Stopwatch.StartNew();	
		Color[] pixels = texture.GetPixels();
		for (int i = 0; i < texture.width; i++) {
			for (int j = 0; j < texture.height; j++) {
				Color srcColor = pixels[j * texture.width + i];
				Color newColor = new Color(1.0f - srcColor.r, 1.0f - srcColor.g, 1.0f - srcColor.b, srcColor.a);
				pixels[j * texture.width + i] = newColor;
			}
		}

		texture.SetPixels(pixels);
		texture.Apply();
		pixels = null;
		cpuTimer.Stop();
		long timerResults = cpuTimer.ElapsedMilliseconds;
	}
	
	public void AssignToAtlasTexture(GameObject obj, string textureName) {
		// An object that already uses this atlas material is left unchanged.
		if (obj.GetComponent<Renderer>().material == atlasMaterial) {
			return; //assumed we set everything up
		}

		if (HasTexture(textureName)) {
			
			// find sprite name index
			int spriteNameIndex = 0;
			// The index of the first matching name is its uvTable key.
			for (int i = 0; i < spriteNames.Count; i++) {
				if (spriteNames[i] == textureName) {
					spriteNameIndex = i;
					break;
				}
			}

			SerializedRect rect = uvTable[spriteNameIndex];
			
			// NOTE order matters
			obj.GetComponent<Renderer>().material = atlasMaterial;
			// MeshFilter.mesh gives this object its own mesh instance, so changing UVs here leaves
			// other quads untouched.
			Mesh m = obj.GetComponent<MeshFilter>().mesh;
			
			Vector2[] uvs = new Vector2[4];
			
			// Corner order: 0 gets (x+w, y+h), 1 gets (x+w, y), 2 gets (x, y) and 3 gets (x, y+h).
			// This order has to match the mesh's four vertices; for example, rect (0.25, 0.125,
			// 0.125, 0.125) gives vertex 0 the UV (0.375, 0.25).
			for (int i = 0; i < 4; i++) {
				uvs[i] = new Vector2(rect.x + ((i == 0 || i == 1) ? 1.0f : 0.0f) * rect.width, rect.y + ((i == 0 || i == 3) ? 1.0f : 0.0f) * rect.height);
			}
			
			m.uv = uvs;
		}
	}

	/// <summary>
	/// Releases the texture, material and PNG bytes, but the UV table and names remain.
	/// </summary>
	public void Dispose() {
		// cleanup
		GameObject.Destroy(atlasTexture);
		GameObject.Destroy(atlasMaterial);
		atlasBytes = null;
	}

}
