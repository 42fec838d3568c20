// Stand-in for 2D Toolkit's sprites (tk2dBaseSprite and kin), sprite collections and the sprite animator: blank art of a fixed size.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteDefinition
{
	public static readonly Vector3 size = new Vector3(64f, 64f, 0f);
	public string name;
	public Bounds GetBounds() { return new Bounds(Vector3.zero, size); }
	public Bounds GetUntrimmedBounds() { return GetBounds(); }
}

public class tk2dSpriteCollectionData
{
	internal static tk2dSpriteCollectionData sDefault;
	public string spriteCollectionName = "Default";
	readonly Dictionary<string, int> mIds = new Dictionary<string, int>();
	public tk2dSpriteCollectionData inst { get { return this; } }
	public int GetSpriteIdByName(string name)
	{
		int id;
		if (!mIds.TryGetValue(name ?? "", out id)) mIds[name ?? ""] = id = mIds.Count;
		return id;
	}
	public tk2dSpriteDefinition GetSpriteDefinition(string name) { GetSpriteIdByName(name); return new tk2dSpriteDefinition { name = name }; }
}

public class tk2dBaseSprite : MonoBehaviour
{
	public Color color = Color.white;
	public int spriteId, SortingOrder;
	[SerializeField] Vector3 _scale = Vector3.one;
	[System.NonSerialized] Mesh mMesh;
	// Like tk2d's [RequireComponent]: a MeshFilter and MeshRenderer whose bounds are the sprite's size, so Renderer.bounds measures it.
	protected tk2dBaseSprite()
	{
		if (gameObject == null || GetComponent<Renderer>() != null) return;
		gameObject.AddComponent<MeshFilter>();
		gameObject.AddComponent<MeshRenderer>();
		UpdateBounds();
	}
	void Awake() { UpdateBounds(); }
	protected void UpdateBounds()
	{
		MeshFilter f = GetComponent<MeshFilter>();
		if (f == null) return;
		if ((object)mMesh == null || f.sharedMesh != mMesh) f.sharedMesh = mMesh = new Mesh();
		Bounds b = LocalBounds;
		mMesh.bounds = new Bounds(Vector3.Scale(b.center, _scale), Vector3.Scale(b.size, _scale));
	}
	public Vector3 scale { get { return _scale; } set { _scale = value; UpdateBounds(); } }
	public tk2dSpriteCollectionData Collection { get { return tk2dSpriteCollectionData.sDefault ?? (tk2dSpriteCollectionData.sDefault = new tk2dSpriteCollectionData()); } }
	public int GetSpriteIdByName(string name) { return Collection.GetSpriteIdByName(name); }
	public void SetSprite(int newSpriteId) { spriteId = newSpriteId; }
	public bool SetSprite(string spriteName) { spriteId = GetSpriteIdByName(spriteName); return true; }
	protected virtual Bounds LocalBounds { get { return new Bounds(Vector3.zero, tk2dSpriteDefinition.size); } }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
	[SerializeField] Vector2 _dimensions = new Vector2(64f, 64f);
	public Vector2 dimensions { get { return _dimensions; } set { _dimensions = value; UpdateBounds(); } }
	protected override Bounds LocalBounds { get { return new Bounds(_dimensions / 2f, _dimensions); } }
}

public class tk2dTiledSprite : tk2dBaseSprite
{
	[SerializeField] Vector2 _dimensions = new Vector2(64f, 64f);
	public Vector2 dimensions { get { return _dimensions; } set { _dimensions = value; UpdateBounds(); } }
	protected override Bounds LocalBounds { get { return new Bounds(_dimensions / 2f, _dimensions); } }
}

public class tk2dClippedSprite : tk2dBaseSprite
{
	[SerializeField] Rect _clipRect = new Rect(0f, 0f, 1f, 1f);
	public Rect ClipRect { get { return _clipRect; } set { _clipRect = value; } }
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	string mPlaying;
	public void Play(string clipName) { mPlaying = clipName; }
	public void Stop() { mPlaying = null; }
	public bool IsPlaying(string clipName) { return mPlaying != null && mPlaying == clipName; }
}
