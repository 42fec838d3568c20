/*
 * Lets a CameraRegion be positioned and sized in the Unity editor. Initialize copies the region's
 * size and center onto this object, and each gizmo draw writes the transform position and the
 * public meter fields back into the region. The same draw tints the region green while it stays
 * inside the optional constraint region and keeps the optional padded constraint point inside
 * itself, and red otherwise.
 */
using UnityEngine;

public class CameraRegionSnap : MonoBehaviour
{
	private float centerX;
	private float centerZ;
	public float meterWidth; // input meter width on map from unityEditor and snap to set region
	public float meterHeight; // input meter height on map from unityEditor and snap to set region
	public CameraRegion cameraRegion;
	public CameraRegion constraintRegion;

	public bool isConstraintPoint;
	private float pointPadding;
	private Vector3 constraintPoint = Vector3.zero;

	public void Initialize( CameraRegion cameraRegion )
	{
		Initialize( cameraRegion, null );
	}
	public void Initialize( CameraRegion cameraRegion,CameraRegion constraintRegion)
	{
		this.cameraRegion = cameraRegion;
		this.constraintRegion = constraintRegion;
		CopyFromRegion();
	}

	/// <summary>
	/// The point fields are set before delegating because the delegated overload never touches
	/// them.
	/// </summary>
	public void Initialize( CameraRegion cameraRegion, CameraRegion constraintRegion, Vector3 constraintPoint, float pointPadding=0 )
	{
		this.constraintPoint = constraintPoint;
		this.isConstraintPoint = true;
		this.pointPadding = pointPadding;
		Initialize( cameraRegion, constraintRegion );
	}

	void CopyFromRegion()
	{
		meterWidth = cameraRegion.meterWidth;
		meterHeight = cameraRegion.meterHeight;
		// Y is fixed at 0, so the region is edited on the ground plane.
		transform.position = new Vector3( cameraRegion.centerX, 0, cameraRegion.centerZ );
	}

	void OnDrawGizmos()
	{
		if ( !Application.isEditor )
			return;

		if ( cameraRegion == null ) return;

		bool isInBounds = true;

		if ( isConstraintPoint && !cameraRegion.ContainsPoint( constraintPoint, pointPadding ) )
		{
			isInBounds = false;
		}

		if ( constraintRegion != null && !constraintRegion.ContainsRegion( cameraRegion ) )
		{
			isInBounds = false;
		}

		if ( isInBounds )
		{
			cameraRegion.color = Color.green;
		}
		else
		{
			cameraRegion.color = Color.red;
		}

		centerX = transform.position.x;
		centerZ = transform.position.z;

		// Only the first differing value is written per draw. If both X and Z moved, Z is written
		// on a later draw. Each write goes through a CameraRegion setter that recomputes its
		// edges.
		if ( cameraRegion.centerX != centerX )
		{
			cameraRegion.centerX = centerX;
		}
		else if ( cameraRegion.centerZ != centerZ )
		{
			cameraRegion.centerZ = centerZ;
		}
		else if ( cameraRegion.meterWidth != meterWidth )
		{
			cameraRegion.meterWidth = meterWidth;
		}
		else if ( cameraRegion.meterHeight != meterHeight )
		{
			cameraRegion.meterHeight = meterHeight;
		}
	}
}
