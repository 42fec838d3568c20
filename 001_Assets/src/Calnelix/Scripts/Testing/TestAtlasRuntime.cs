/*
 * Loads or builds a runtime texture atlas and shows each of its sprites on a quad. Start first
 * tries to load a saved atlas from the temporary cache. If there is none, a coroutine reads up to
 * maxTexturesInAtlas cached PNGs, builds the atlas, lays out the quads and saves the result. The
 * stopwatch runs from Start until the quads exist.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Diagnostics;
using Stopwatch = System.Diagnostics.Stopwatch;

public class TestAtlasRuntime : MonoBehaviour {
	public CustomAtlas myAtlas;
	private Stopwatch stopwatch;
	public int maxTexturesInAtlas = 16;
	
	IEnumerator PopulateTextures() {
		List<AtlasSprite> spritesToAtlas = new List<AtlasSprite>();
		// load all downloaded Textures
		string[] allTextures = Directory.GetFiles(Application.temporaryCachePath, "*.png");
		for (int i = 0; i < allTextures.Length; i++) {
			// Failed loads don't count toward the limit.
			if (spritesToAtlas.Count >= maxTexturesInAtlas) {
				break;
			}
			WWW www = new WWW("file:///"+allTextures[i]);
            yield return www;
			if (string.IsNullOrEmpty(www.error) && !www.text.Contains("404 Not Found")) {
				Texture2D texture = new Texture2D(1, 1, TextureFormat.ARGB32, true);
				www.LoadImageIntoTexture(texture);	
				spritesToAtlas.Add(new AtlasSprite(System.IO.Path.GetFileNameWithoutExtension(allTextures[i]),texture));
			}
		}

		// now create the atlas
		myAtlas = new CustomAtlas();
		myAtlas.Init(spritesToAtlas);
		CreateObjectsFromAtlas();
		stopwatch.Stop();
		myAtlas.Save("testAtlas.atl");
	}
	
	// Use this for initialization
	void Start () {
		stopwatch = new Stopwatch();
		stopwatch.Start();
		myAtlas = CustomAtlas.Load("testAtlas.atl");
		if (myAtlas == null) {
			StartCoroutine(PopulateTextures());

		} else { 
			CreateObjectsFromAtlas();
			stopwatch.Stop();
		}
	}

	private void CreateObjectsFromAtlas() {
		int i = 0;
		foreach (int id in myAtlas.uvTable.Keys) {
			GameObject go = GameObject.CreatePrimitive(PrimitiveType.Quad);
			go.name = myAtlas.spriteNames[id];
			
			// Quads go in rows of 8, one unit apart; for example, i = 9 lands at x 1, y 1.
			go.transform.position = Vector3.right * 1.0f * (i % 8)  + Vector3.up * (i / 8);
			myAtlas.AssignToAtlasTexture(go, myAtlas.spriteNames[id]);
			i++;
		}
	}
}
