using UnityEngine;
using Xunit;

// The XZ shapes that placement (grids against portals) and targeting (vision and attack circles) rest on: height never counts.
public class GeometryTests : GameTest
{
	[Fact]
	public void CirclesRectanglesAndSegmentsMeetOnTheGroundPlane()
	{
		Assert.True(CollisionHelpers.CircleIntersectsRectangle(1, new Vector3(0, 50, 0.5f), 0.9f, 3, 0, 2));
		Assert.False(CollisionHelpers.CircleIntersectsRectangle(1, new Vector3(0, 0, -0.5f), 0.9f, 3, 0, 2));
		Assert.True(CollisionHelpers.CircleCollision(new Vector3(0, 0, 0), 1, new Vector3(1.9f, -9, 0), 1));
		Assert.False(CollisionHelpers.CircleCollision(new Vector3(0, 0, 0), 1, new Vector3(0, 0, 2), 1));
		Assert.True(CollisionHelpers.CircleContainsPoint(2, new Vector3(5, 0, 5), new Vector3(6, 100, 6)));
		Assert.False(CollisionHelpers.CircleContainsPoint(1, new Vector3(5, 0, 5), new Vector3(6, 0, 6)));
		Assert.True(CollisionHelpers.LineTouchesCircle(new Vector3(-3, 0, 0), new Vector3(3, 7, 0), new Vector3(0, 0, 0.5f), 1));
		Assert.False(CollisionHelpers.LineTouchesCircle(new Vector3(-3, 0, 2), new Vector3(3, 0, 2), new Vector3(0, 0, 0), 1));
		Assert.False(CollisionHelpers.LineTouchesCircle(new Vector3(-3, 0, 0), new Vector3(-2, 0, 0), new Vector3(0, 0, 0), 1));
	}
}
