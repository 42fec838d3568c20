/*
 * Each grid slot belongs to a pulsar and is sized from its collider in Start. SetBlockedIntersect
 * marks the slot blocked if any given point lies in a circle around it, or if any match portal's
 * circle overlaps its rectangle. It then refreshes the visuals through SetGridVisual. Start must
 * run before SetBlockedIntersect, because the half sizes and the offset limit it sets stay zero
 * until then.
 */
using UnityEngine;
using System.Collections.Generic;
using Frankfort.Threading.NavMesh;
using DarkTonic.MasterAudio;
using DG.Tweening;

public class Grid : MonoBehaviour 
{
    public EdcArray array = null;
    public Pulsar pulsarOwner = null;
    public bool blocked = false;
	public float width;
	public float height;
	private float mHalfWidth = 0f;
	private float mHalfHeight = 0f;
    private float mNavitaRandomOffsetLimit = 0f;
    /// <summary>
    /// Filled lazily from MatchManager on the first portal check and dropped in OnDisable, so a
    /// re-enabled slot fetches the portal list again.
    /// </summary>
    private List<NavitaPortal> mNavitaPortals = null;
    private float xCenter = 0f;
    private float yCenter = 0f;
    private float left = 0f;
    private float right = 0f;
    private float top = 0f;
    private float bottom = 0f;

    private bool highlight = false;

    public MeshRenderer selectedRenderer = null;
    public GameObject highlightGameObject = null;
    public Material outerGridSlotSharedMaterial;
    public Material innerGridSlotSelectedSharedMaterial;

    void OnDisable()
    {
        mNavitaPortals = null;
    }

	void Start() 
	{
		mHalfWidth = transform.GetComponent<Collider>().bounds.extents.x;
		mHalfHeight = transform.GetComponent<Collider>().bounds.extents.z;
		width = mHalfWidth * 2;
		height = mHalfHeight * 2;
        highlight = false;

        GetComponent<Renderer>().sharedMaterial = outerGridSlotSharedMaterial;
        selectedRenderer.sharedMaterial = innerGridSlotSelectedSharedMaterial;

        mNavitaRandomOffsetLimit = Singleton<DefDataManager>.Instance.matchConstants.NavitaRandomOffsetLimit;
    }

    public void SetGridVisual(bool selected)
    {
        // The slot is hidden when it is blocked, when its owner is placed but unpowered, or when
        // its owner is unplaced and not placeable.
        if(blocked
            || (pulsarOwner.placed && !pulsarOwner.isPowered)
            || (!pulsarOwner.placed && !pulsarOwner.placeable))
        {
            transform.GetComponent<Renderer>().enabled = false;
            selectedRenderer.enabled = false;
            highlightGameObject.SetActive(false);
        }
        else
        {
            transform.GetComponent<Renderer>().enabled = true;
            selectedRenderer.enabled = true;
            if(selected)
                selectedRenderer.gameObject.SetActive(true);
            else
                selectedRenderer.gameObject.SetActive(false);

            // An active highlight replaces both renderers, so only the highlight object is shown
            // whether or not the slot is selected.
            if(highlight)
            {
                highlightGameObject.SetActive(true);
                selectedRenderer.enabled = false;
                GetComponent<Renderer>().enabled = false;
            }
            else
            {
                highlightGameObject.SetActive(false);
            }
        }
    }

    public void HighlightGridSlot(bool highlight)
    {
        this.highlight = highlight;
    }

    public void SetBlockedIntersect(List<Vector3> points)
    {
        // Starts from false so a slot no longer overlapped is unblocked again; the portal check
        // afterwards can only set it back to true.
        blocked = false;
        Vector3 point = Vector3.zero;
        for(int x = 0; x < points.Count; x++)
        {
            point = points[x];
            // Uses a circle of half width plus the offset limit, not the slot's rectangle. For
            // example, with half width 1 and limit 0.5, a point 1.4 from the centre blocks the
            // slot.
            if(CollisionHelpers.CircleContainsPoint(mHalfWidth + mNavitaRandomOffsetLimit, transform.position, point))
            {
                blocked = true;
                break;
            }
        }

        SetBlockedFromPortals();
        // Always refreshes as selected, so the inner selected renderer's object is activated
        // whenever the slot is visible.
        SetGridVisual(true);
    }

    private void SetBlockedFromPortals()
    {
        xCenter = transform.position.x;
        yCenter = transform.position.z;
        left = xCenter - mHalfWidth;
        right = xCenter + mHalfWidth;
        // Rectangle edges on the XZ plane; "top" is the smaller z value and "bottom" the larger.
        top = yCenter - mHalfHeight;
        bottom = yCenter + mHalfHeight;

        if(mNavitaPortals == null)
            mNavitaPortals = Singleton<MatchManager>.Instance.Portals;

        NavitaPortal portal = null;
        for(int x = 0; x < mNavitaPortals.Count; x++)
        {
            portal = mNavitaPortals[x];
            if(CollisionHelpers.CircleIntersectsRectangle(portal.radius, portal.transform.position, left, right, top, bottom))
            {
                blocked = true;
                break;
            }
        }
    }
}
