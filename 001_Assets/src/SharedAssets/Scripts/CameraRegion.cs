/*
 * Axis-aligned rectangle on the X-Z ground plane, kept in two forms that stay in sync: center plus
 * width and height, and left, right, top and bottom edges, where top is the smaller Z. Setting an
 * edge recomputes center and size, and setting the center or meter size recomputes the edges. Each
 * recompute refreshes the corners plus a second set of corners pushed outward by the main camera's
 * view from maxCameraHeight. The region also reads and writes itself as a Region XML element.
 */
using UnityEngine;
using System.Xml.Linq;
using System;
using System.Globalization;

public class CameraRegion : MonoBehaviour
{
	public Color color;
	public float width;
	public float height;

	/// <summary>
	/// Height fed to MathHelpers.GetFrustumDistance when pushing out the Cam corners. The
	/// four-argument center overload of Initialize sets it to 0.
	/// </summary>
	public float maxCameraHeight;

	private Vector3 TopLeft;
	private Vector3 TopRight;
	private Vector3 BottomLeft;
	private Vector3 BottomRight;
	
	private Vector3 xFrustumOffset;
	private Vector3 yFrustumOffset;

	/// <summary>
	/// Region corners pushed out by the frustum offsets. ClandestineMap reads them to size tile
	/// downloads.
	/// </summary>
	public Vector3 CamTL = Vector3.zero;
	public Vector3 CamTR = Vector3.zero;
	public Vector3 CamBL = Vector3.zero;
	public Vector3 CamBR = Vector3.zero;

	private float _left;
	private float _right;
	private float _top;
	private float _bottom;

	private float _centerX;
	private float _centerZ;

	public float left
	{
		get
		{ return _left; }
		set
		{
			_left = value;
			CalculateCenter();
		}
	}
	public float right
	{
		get
		{ return _right; }
		set
		{
			_right = value;
			CalculateCenter();
		}
	}
	public float top
	{
		get
		{ return _top; }
		set
		{
			_top = value;
			CalculateCenter();
		}
	}
	public float bottom
	{
		get
		{ return _bottom; }
		set
		{
			_bottom = value;
			CalculateCenter();
		}
	}
	public float centerX
	{
		get
		{ return _centerX; }
		set
		{
			_centerX = value;
			CalculateEdges();
		}
	}
	public float centerZ
	{
		get
		{ return _centerZ; }
		set
		{
			_centerZ = value;
			CalculateEdges();
		}
	}

	/// <summary>
	/// Size is stored as meters times LocationService.MetersPerWorldUnit, and the getter divides
	/// back. The setter takes the absolute value, so -50 and 50 give the same size.
	/// </summary>
	public float meterWidth
	{
		get
		{
			return (right - left) / LocationService.MetersPerWorldUnit;
		}
		set
		{
			width = Mathf.Abs(value) * LocationService.MetersPerWorldUnit;
			CalculateEdges();
		}
	}

	public float meterHeight
	{
		get
		{
			return (bottom - top) / LocationService.MetersPerWorldUnit;
		}
		set
		{
			height = Mathf.Abs(value) * LocationService.MetersPerWorldUnit;
			CalculateEdges();
		}
	}

	/// <summary>
	/// Rect x and y are taken as the center, not a corner, and width and height are taken as
	/// meters.
	/// </summary>
	public void Initialize( Rect rect )
	{
		Initialize( rect.x, rect.y, rect.width, rect.height );
	}

	public void Initialize( XElement rect )
	{
		Initialize( GetSerializableRect( rect ) );
	}

	public void Initialize( SerializedRect rect )
	{
		Initialize( rect.x, rect.y, rect.width, rect.height );
	}

	public void Initialize( CameraRegion camRegionToCopy )
	{
		Initialize( camRegionToCopy.centerX, camRegionToCopy.centerZ, camRegionToCopy.meterWidth, camRegionToCopy.meterHeight, camRegionToCopy.maxCameraHeight, camRegionToCopy.color );
	}

	public void Initialize( float cX, float cZ, float widthInMeters, float heightInMeters )
	{
		Initialize( cX, cZ, widthInMeters, heightInMeters, 0, Color.green );
	}

	public void Initialize( float widthInMeters, float heightInMeters, float maxCameraHeight, Color color )
	{
		Initialize( 0, 0, widthInMeters, heightInMeters, maxCameraHeight, color );
	}

	/// <summary>
	/// Backing fields are written directly so the center setters do not recompute edges before the
	/// size is set. CalculateEdges runs once at the end.
	/// </summary>
	public void Initialize( float cX, float cZ, float widthInMeters, float heightInMeters, float maxCameraHeight, Color color )
	{
		this.color = color;
		this._centerX = cX;
		this._centerZ = cZ;
		width = widthInMeters * LocationService.MetersPerWorldUnit;
		height = heightInMeters * LocationService.MetersPerWorldUnit;

		this.maxCameraHeight = maxCameraHeight;

		CalculateEdges();
	}

	/// <summary>
	/// Comparisons are strict, so a shared edge counts as not contained.
	/// </summary>
	public bool ContainsRegion( CameraRegion innerRegion )
	{
		return innerRegion.left > left &&
				innerRegion.right < right &&
				innerRegion.top > top &&
				innerRegion.bottom < bottom;
	}

	/// <summary>
	/// Padding shrinks the allowed area on every side. With padding 5, the point must lie more than
	/// 5 units inside each edge.
	/// </summary>
	public bool ContainsPoint( Vector3 point, float padding=0)
	{
		return point.x - padding > left &&
				point.x + padding < right &&
				point.z - padding > top &&
				point.z + padding < bottom;
	}

	/// <summary>
	/// Inverted edges are swapped first, so left 10 and right -10 become left -10 and right 10,
	/// giving width 20 and centerX 0.
	/// </summary>
	private void CalculateCenter()
	{
		if ( _right < _left )
		{
			float tmp = _right;
			_right = _left;
			_left = tmp;
		}
		if ( _bottom < _top )
		{
			float tmp = _bottom;
			_bottom = _top;
			_top = tmp;
		}
		width = _right - _left;
		_centerX = _left + width * .5f;
		height = _bottom - _top;
		_centerZ = _top + height * .5f;

		CalculateBounds();
	}

	private void CalculateEdges()
	{
		_top = -height * .5f + _centerZ;
		_bottom = height * .5f + _centerZ;
		_left = -width * .5f + _centerX;
		_right = width * .5f + _centerX;

		CalculateBounds();
	}

	// calculates the bounds of the camera frustrum on the X-Z plane
	public void CalculateBounds()
	{
		TopLeft = new Vector3( left, 0, top );
		TopRight = new Vector3( right, 0, top );
		BottomLeft = new Vector3( left, 0, bottom );
		BottomRight = new Vector3( right, 0, bottom );

		CalculateFrustrumBounds();
	}

	private bool hasWarned;

	/// <summary>
	/// Without a main camera the offsets are zero and the Cam corners equal the plain corners.
	/// Otherwise the X offset widens left and right and the Z offset lengthens top and bottom, each
	/// from the camera pitch, its field-of-view angle and maxCameraHeight.
	/// </summary>
	private void CalculateFrustrumBounds()
	{
		if ( Camera.main == null )
		{
			if ( !hasWarned )
			{
				hasWarned = true;
			}

			xFrustumOffset = Vector3.zero;
			yFrustumOffset = Vector3.zero;
		}
		else
		{
			float xFOV = 0f;
			float yFOV = 0f;
			MathHelpers.GetFrustrumAngles( Camera.main, out xFOV, out yFOV );
			xFrustumOffset = Vector3.right * MathHelpers.GetFrustumDistance( maxCameraHeight, Camera.main.transform.rotation.eulerAngles.x, xFOV );
			yFrustumOffset = Vector3.forward * MathHelpers.GetFrustumDistance( maxCameraHeight, Camera.main.transform.rotation.eulerAngles.x, yFOV );
		}

		CamTL = TopLeft - xFrustumOffset - yFrustumOffset;
		CamTR = TopRight + xFrustumOffset - yFrustumOffset;
		CamBL = BottomLeft - xFrustumOffset + yFrustumOffset;
		CamBR = BottomRight + xFrustumOffset + yFrustumOffset;
	}

	public static SerializedRect GetSerializableRect( XElement element )
	{
		return new SerializedRect( GetFloat( element, "x" ), GetFloat( element, "y" ), GetFloat( element, "width" ), GetFloat( element, "height" ) );
	}

	/// <summary>
	/// A missing or unparsable attribute yields 0. Parsing uses the invariant culture to match
	/// ToXml.
	/// </summary>
	static float GetFloat( XElement element, string attrName )
	{
		float val = 0;

		if ( element.Attribute( attrName ) != null )
		{
			float.TryParse( element.Attribute( attrName ).Value, NumberStyles.Float, CultureInfo.InvariantCulture, out val );
		}

		return val;
	}

	/// <summary>
	/// Writes the center as x and y and the size in meters, the same layout GetSerializableRect
	/// reads back.
	/// </summary>
	public XElement ToXml()
	{
		return new XElement( "Region",
			 new XAttribute( "x", _centerX.ToString( CultureInfo.InvariantCulture ) ),
			 new XAttribute( "y", _centerZ.ToString( CultureInfo.InvariantCulture ) ),
			 new XAttribute( "width", meterWidth.ToString( CultureInfo.InvariantCulture ) ),
			 new XAttribute( "height", meterHeight.ToString( CultureInfo.InvariantCulture ) ) );
	}

	void OnDrawGizmos()
	{
		if ( !Application.isEditor ) return;

		// Edges are rebuilt from center and size on every draw before anything is drawn.
		CalculateEdges();
		Color tmp = Gizmos.color;
		Gizmos.color = color;
		Gizmos.DrawLine( BottomLeft, TopLeft );
		Gizmos.DrawLine( BottomRight, TopRight );
		Gizmos.DrawLine( TopLeft, TopRight );
		Gizmos.DrawLine( BottomLeft, BottomRight );

		Gizmos.color = Color.white;
		if ( Camera.main != null )
		{
			// draw the ground line
			Gizmos.DrawLine( Camera.main.transform.position, Camera.main.transform.position + Camera.main.transform.forward * MathHelpers.GetCameraDistanceToGround( Camera.main ) );

			Gizmos.color = Color.green;
			Gizmos.DrawLine( CamBL, CamTL );
			Gizmos.DrawLine( CamBR, CamTR );
			Gizmos.DrawLine( CamTL, CamTR );
			Gizmos.DrawLine( CamBL, CamBR );
		}

		Gizmos.color = tmp;
	}
}
