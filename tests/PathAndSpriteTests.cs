/*
 * Checks waypoint recording and playback on MovementPath and SpriteMovementPath, the clipped
 * vertices and UVs a tk2dClippedSpriteSample builds, and the world-space sprite rectangles
 * GFXUtils reports. Each test starts a fresh engine with no scene. The sprite tests share the
 * two-definition collection from Quads, so every expected vertex, UV and rectangle below is worked
 * from one quad 4 wide and 2 high with UVs spanning 0.4 in each direction.
 */
using UnityEngine;
using Xunit;

public class PathAndSpriteTests
{
	/// <summary>
	/// Both definitions get the same UV corners, so any UV difference between sprite 0 and sprite 1
	/// comes only from the flip flag set on the second.
	/// </summary>
	static tk2dSpriteCollectionData Quads()
	{
		// One quad 4 wide and 2 high around the origin, its image at u 0.1-0.5, v 0.2-0.6 of the atlas.
		var collection = tk2dSpriteCollectionData.CreateBlank("quads", new[] { "plain", "turned" }, 4, 2);
		foreach (var def in collection.spriteDefinitions) {
			def.uvs = new[] { new Vector2(0.1f, 0.2f), new Vector2(0.5f, 0.2f), new Vector2(0.1f, 0.6f), new Vector2(0.5f, 0.6f) };
		}
		collection.spriteDefinitions[1].flipped = tk2dSpriteDefinition.FlipMode.Tk2d;
		return collection;
	}

	[Fact]
	public void PathRecordsWaypointsAndTeleportsBack()
	{
		TestSupport.Start(null);
		var parent = new GameObject("parent");
		parent.transform.position = new Vector3(10, 0, 0);
		var path = new GameObject("mover").AddComponent<MovementPath>();
		var t = path.transform;
		t.parent = parent.transform;
		// The parent sits at x 10 and is neither scaled nor turned, so this world position is
		// local (1, 2, 3), the value the teleport check expects back.
		t.position = new Vector3(11, 2, 3);
		t.localScale = new Vector3(2, 2, 1);
		t.localRotation = Quaternion.Euler(0, 0, 30);
		path.AddWaypointFromCurrentTransform();
		// A separate Waypoint taken from the same transform, used to test equality against what
		// the path stored.
		var first = new Waypoint(t);
		t.position = Vector3.zero;
		t.localScale = Vector3.one;
		t.localRotation = Quaternion.identity;
		path.AddWaypointFromCurrentTransform();
		Assert.Equal(2, path.GetNumWaypoints());

		// Teleporting restores local position, scale and rotation together, even though the
		// transform was reset to the origin with unit scale.
		path.TeleportToWaypoint(0);
		Assert.True(t.localPosition == new Vector3(1, 2, 3));
		Assert.True(t.localScale == new Vector3(2, 2, 1));
		Assert.True(t.localRotation == Quaternion.Euler(0, 0, 30));
		Assert.True(first.Equals(new Waypoint(t)));
		Assert.Equal(first.GetHashCode(), new Waypoint(t).GetHashCode());
		path.DeleteWaypoint(0);
		Assert.Equal(1, path.GetNumWaypoints());
		// After deleting waypoint 0 only the origin waypoint is left, so a random pick can never
		// equal the first one.
		Assert.False(first.Equals(path.GetRandomWaypoint()));
		// Only the scale differs here, which shows scale is part of Waypoint equality, as position
		// is at the next test's move.
		t.localScale = new Vector3(3, 2, 1);
		Assert.False(first.Equals(new Waypoint(t)));
	}

	[Fact]
	public void SpritePathKeepsScaleAndFlips()
	{
		TestSupport.Start(null);
		var go = new GameObject("sprite");
		var sprite = go.AddComponent<tk2dSprite>();
		sprite.SetSprite(Quads(), 0);
		var path = go.AddComponent<SpriteMovementPath>();
		sprite.scale = new Vector3(2, 3, 1);
		// With x scale 2, FlipX true is what later reads back as x scale -2, so the stored state
		// holds the flip and the scale consistently.
		sprite.FlipX = true;
		path.AddWaypointFromCurrentTransform();
		var flipped = new SpriteWaypoint(go.transform);
		Assert.True(flipped.Equals(new SpriteWaypoint(go.transform)));
		go.transform.position = new Vector3(1, 0, 0);
		Assert.False(flipped.Equals(new SpriteWaypoint(go.transform)));
		// Flips and scale are all changed after recording, so the checks below can only pass if
		// the teleport writes back every one of them.
		sprite.FlipX = false;
		sprite.FlipY = true;
		sprite.scale = new Vector3(1, -1, 1);

		path.TeleportToWaypoint(0);
		Assert.True(sprite.FlipX);
		Assert.False(sprite.FlipY);
		Assert.True(sprite.scale == new Vector3(-2, 3, 1));
		Assert.True(go.transform.position == Vector3.zero);
		Assert.False(TestSupport.Printed("ERROR"));

		// An object without a tk2dSprite cannot fill a SpriteWaypoint; the path logs a message
		// instead.
		new GameObject("plain").AddComponent<SpriteMovementPath>().AddWaypointFromCurrentTransform();
		Assert.True(TestSupport.Printed("SpriteWaypoint can be populated only"));
	}

	[Fact]
	public void ClippedSpriteBuildsClippedVerticesAndUVs()
	{
		TestSupport.Start(null);
		var clipped = new GameObject("clipped").AddComponent<tk2dClippedSpriteSample>();
		var collection = Quads();
		clipped.SetSprite(collection, 0);
		clipped.scale = new Vector3(2, 1, 1);
		clipped.clipBottomLeft = new Vector2(0.25f, 0.5f);
		clipped.clipTopRight = new Vector2(0.75f, 1);
		var mesh = clipped.GetComponent<MeshFilter>().mesh;
		// Scale 2 makes the quad span x -4 to 4 and y -1 to 1; clipping x to 0.25-0.75 gives -2 to
		// 2, and y to 0.5-1 gives 0 to 1.
		Assert.Equal(new[] { new Vector3(-2, 0, 0), new Vector3(2, 0, 0), new Vector3(-2, 1, 0), new Vector3(2, 1, 0) }, mesh.vertices);
		// u runs 0.1 to 0.5, so x clips 0.25 and 0.75 map to 0.2 and 0.4; v runs 0.2 to 0.6, so y
		// clips 0.5 and 1 map to 0.4 and 0.6.
		AssertNear(new[] { new Vector2(0.2f, 0.4f), new Vector2(0.4f, 0.4f), new Vector2(0.2f, 0.6f), new Vector2(0.4f, 0.6f) }, mesh.uv);
		Assert.Same(collection.spriteDefinitions[0].material, clipped.GetComponent<Renderer>().sharedMaterial);

		// A definition stored turned in the atlas: the x clip runs along v, the y clip along u.
		clipped.spriteId = 1;
		mesh = clipped.GetComponent<MeshFilter>().mesh;
		// Here the x clip 0.25-0.75 lands on v as 0.3 to 0.5, and the y clip 0.5-1 lands on u as
		// 0.3 to 0.5.
		AssertNear(new[] { new Vector2(0.3f, 0.3f), new Vector2(0.3f, 0.5f), new Vector2(0.5f, 0.3f), new Vector2(0.5f, 0.5f) }, mesh.uv);

		clipped.clipTopRight = new Vector2(1.5f, -1);
		// Each component of the clip corner is clamped into the 0 to 1 range.
		Assert.True(clipped.clipTopRight == new Vector2(1, 0));

		// saved with an id past the collection: falls back to sprite 0
		Engine.BuildingPrefabs = true;
		var saved = new GameObject("saved").AddComponent<tk2dClippedSpriteSample>();
		saved.SetSprite(collection, 0);
		// Writes the private field directly, past the spriteId property, to store an id beyond the
		// two definitions.
		TestSupport.SetField(saved, "_spriteId", 7);
		Engine.BuildingPrefabs = false;
		var copy = ((GameObject)Object.Instantiate(saved.gameObject)).GetComponent<tk2dClippedSpriteSample>();
		Assert.Equal(0, copy.spriteId);
		Assert.Equal(4, copy.GetComponent<MeshFilter>().mesh.vertices.Length);
	}

	static void AssertNear(Vector2[] expected, Vector2[] actual)
	{
		Assert.Equal(expected.Length, actual.Length);
		for (int i = 0; i < expected.Length; i++) {
			// A squared distance under 1e-8 means each UV is within 1e-4 of the expected one; the
			// message names the failing index.
			Assert.True((expected[i] - actual[i]).sqrMagnitude < 1e-8f, "uv " + i + ": " + actual[i]);
		}
	}

	[Fact]
	public void SpriteBoundsFollowTheTransform()
	{
		TestSupport.Start(null);
		var collection = Quads();
		var a = new GameObject("a").AddComponent<tk2dSprite>();
		a.SetSprite(collection, 0);
		a.transform.position = new Vector3(10, 5, 0);
		a.transform.localScale = new Vector3(-2, 1, 1);
		// The 4 by 2 quad scaled by -2 in x spans 8 wide around x 10, from 6 to 14, and y 4 to 6;
		// the negative scale still yields a positive width.
		Assert.Equal(new Rect(6, 4, 8, 2), GFXUtils.GetSpriteBounds(a));
		// The corner (14, 6) counts as inside, so the edges are inclusive, while 0.1 past the
		// right edge is outside.
		Assert.True(GFXUtils.IsPosInsideSpriteBounds(new Vector3(14, 6, 0), a));
		Assert.False(GFXUtils.IsPosInsideSpriteBounds(new Vector3(14.1f, 5, 0), a));

		var b = new GameObject("b").AddComponent<tk2dSprite>();
		b.SetSprite(collection, 0);
		b.transform.position = new Vector3(15, 5, 0);
		b.transform.rotation = Quaternion.Euler(0, 0, 90);
		Rect turned = GFXUtils.GetSpriteBounds(b);
		// Turned 90 degrees the quad is 2 wide and 4 high around (15, 5), so x 14 to 16 and y 3 to
		// 7; a tolerance covers rotation rounding.
		Assert.True(Mathf.Abs(turned.xMin - 14) < 1e-4f && Mathf.Abs(turned.yMax - 7) < 1e-4f && Mathf.Abs(turned.width - 2) < 1e-4f, turned.ToString());
		// a ends at x 14 and b starts there, so rectangles that only touch count as intersecting;
		// moving b half a unit right separates them.
		Assert.True(GFXUtils.AreSpriteBoundingRectsIntersecting(a, b));
		b.transform.position = new Vector3(15.5f, 5, 0);
		Assert.False(GFXUtils.AreSpriteBoundingRectsIntersecting(a, b));
	}
}
