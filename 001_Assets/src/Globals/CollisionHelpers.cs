using UnityEngine;

/// <summary>
/// All tests work in the XZ plane; the y of every Vector3 is ignored. The static Vector2 and float
/// fields are scratch state for LineTouchesCircle, and each call overwrites every one before
/// reading it, so no value carries over between calls.
/// </summary>
public static class CollisionHelpers
{
	// Cache some objects
	static Vector2	d;
	static Vector2	f;
	static Vector2	tempPoint1		= new Vector2();
	static Vector2	tempPoint2		= new Vector2();
	static Vector2	tempCircleCenter= new Vector2();
	static float	a;
	static float	b;
	static float	c;
	static float	discriminant;
	
	/************************
	** Circle Rectangle
	*************************/
	/// <summary>
	/// CircleIntersectsRectangle
	/// 
	/// Lifted from http://stackoverflow.com/a/402019
	/// 
	/// Circle rounded towards point, transform the rectangle sides instead to bring computation cost down
	/// 
	/// Ex. NPC Kill Zone check with Player attack circle
	/// 
	/// </summary>
	/// <returns><c>true</c> if circle intersects rectangle; otherwise, <c>false</c>.</returns>
	/// <param name="circleCenter">Circle center.</param>
	/// <param name="radius">Radius.</param>
	/// <param name="left">Left X of Rectangle.</param>
	/// <param name="right">Right X of Rectangle.</param>
	/// <param name="top">Top Z of Rectangle.</param>
	/// <param name="bottom">Bottom Z of Rectangle.</param>
	public static bool CircleIntersectsRectangle(float radius, Vector3 circleCenter, float left, float right, float top, float bottom) {
		// Despite the names, these hold the closest point's coordinates, not distances. The clamps
		// assume left <= right and top <= bottom, with top the smaller z. Example: center (5, -3)
		// and rectangle x 0..4, z 0..10 give closest point (4, 0), so dx = -1, dz = 3, and 10 is
		// compared with radius squared.
		float circleDistanceX;
		float circleDistanceZ;

		// find closest point to circle within the rectangle
		circleDistanceX = circleCenter.x < left ? left : circleCenter.x > right ? right: circleCenter.x;
		circleDistanceZ = circleCenter.z < top ? top : circleCenter.z > bottom ? bottom: circleCenter.z;
		
		// Compute x and z deltas
		float dx = circleDistanceX - circleCenter.x;
		// The test uses <=, so a circle just touching an edge counts, unlike CircleCollision.
		float dz = circleDistanceZ - circleCenter.z;
		
		// If the distance from the closest point to the circle center is less than the radius, we've got a collision!
		return (dx * dx + dz * dz <= (radius * radius));
	}
	
	/************************
	** Circle Circle
	*************************/
	/// <summary>
	/// CircleCollision
	/// 
	/// Lifted from http://stackoverflow.com/a/402010
	/// 
	/// Circle on Circle collision. Transform both by the sum of the radii and if the Radius times itself
	/// is less than the total (dx squared + dz squared), we have a collision
	/// 
	/// </summary>
	/// <returns><c>true</c> if circle collision; otherwise, <c>false</c>.</returns>
	/// <param name="circleCenter1">Circle center for circle 1.</param>
	/// <param name="radius1">Radius for circle 1.</param>
	/// <param name="circleCenter2">Circle center for circle 2.</param>
	/// <param name="radius2">Radius for circle 2.</param>
	public static bool CircleCollision(Vector3 circleCenter1, float radius1, Vector3 circleCenter2, float radius2) {
		// calculate the delta-x between the two and the delta-z between the two
		float dx = circleCenter2.x - circleCenter1.x;
		// The test is strict, so circles that exactly touch do not collide. Example: centers 5
		// apart with radii 2 and 3 give 25 < 25, which is false.
		float dz = circleCenter2.z - circleCenter1.z;
		
		// find the total radii
		float radiiTotal = radius1 + radius2;
		
		// If the Radius total times itself is larger than the delta squared, 
		// then circles intersect (magnitude segment is shorter than radii combined)
		return ( (dx * dx + dz * dz) < (radiiTotal * radiiTotal) ); // note: we don't take the sqrt, because root both times results in wasted calculation cost
	}
	
	/************************
	** Circle Point
	*************************/
	/// <summary>
	/// CircleContainsPoint
	/// 
	/// Lifted from http://stackoverflow.com/a/44345
	/// 
	/// Circle Point Distance, if the distance between the point and the circle is less than the radius squared, 
	/// we have a point intersection
	/// </summary>
	/// <returns><c>true</c> if circle contains point; otherwise, <c>false</c>.</returns>
	/// <param name="circleRadius">Circle radius.</param>
	/// <param name="circleCenter">Circle center.</param>
	/// <param name="point">Point.</param>
	public static bool CircleContainsPoint(float circleRadius, Vector3 circleCenter, Vector3 point) {
		// Strict <, so a point exactly on the circle counts as outside.
		var contains = (point.x - circleCenter.x) * (point.x - circleCenter.x) 
                     + (point.z - circleCenter.z) * (point.z - circleCenter.z)
                     < circleRadius * circleRadius;
		
		return contains;
	}
	
	/************************
	** Circle Line
	*************************/
	/// <summary>
	/// LineTouchesCircle
	/// 
	/// Lifted from http://gamedev.stackexchange.com/a/86460
	/// 
	/// Circle Line intersection, takes in two points on the line segment, a circle in world space, and a radius
	/// </summary>
	/// <returns><c>true</c> if line touches circle; otherwise, <c>false</c>.</returns>
	/// <param name="point1">Point1.</param>
	/// <param name="point2">Point2.</param>
	/// <param name="circleCenter">Circle center.</param>
	/// <param name="radius">Radius.</param>
	public static bool LineTouchesCircle(Vector3 point1, Vector3 point2, Vector3 circleCenter, float radius) {
		// Convert the vectors to Vector2, to avoid unnecessary calculation
		tempPoint1.Set(point1.x, point1.z);
		tempPoint2.Set(point2.x, point2.z);
		tempCircleCenter.Set(circleCenter.x, circleCenter.z);
		
		// a is the squared segment length. Solving |f + t*d| = radius for t gives a*t² + b*t + c =
		// 0, where t = 0 is point1 and t = 1 is point2.
		d = tempPoint2 - tempPoint1;
		f = tempPoint1 - tempCircleCenter;
		
		// Example: point1 (0,0), point2 (4,0), center (2,1), radius 2 give d = (4,0), f = (-2,-1),
		// a = 16, b = -16, c = 1, discriminant 192, t1 ≈ 0.07, t2 ≈ 0.93, so the result is true.
		a = Vector2.Dot(d,d);
		b = 2*Vector2.Dot(f,d);
		c = Vector2.Dot(f,f) - radius*radius;
		
		discriminant = b*b-4*a*c;
		
		// A negative value means even the infinite line misses the circle.
		if( discriminant < 0 )
		{
			// no intersection
			return false;
		}
		else
		{
			// ray didn't totally miss sphere,
			// so there is a solution to
			// the equation.
			
			discriminant = Mathf.Sqrt( discriminant );
			
			// Check to see if it's on the line segment
			float t1 = (-b - discriminant)/(2*a);
			// If point1 and point2 share x and z, a is 0 and both t become NaN or infinite. They
			// then fail the range checks and the call returns false.
			float t2 = (-b + discriminant)/(2*a);
			
			// t1 <= t2 here. A segment lying wholly inside the circle has t1 < 0 and t2 > 1 and
			// returns false, so only boundary crossings within the segment count.
			if( t1 >= 0.0f && t1 <= 1.0f )
			{
				return true;
			}
			
			if( t2 >= 0.0f && t2 <= 1.0f )
			{
				return true;
			}
			
			// Neither intersection lies on the segment
			return false; 
		}
	}
}
