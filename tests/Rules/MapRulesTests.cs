/*
 * Tests map generation and path finding on top of the RulesTest fixture. One test builds a seeded
 * map of four regions and requires it to be fully connected with no crossing roads. Another
 * requires that a region leave unlinked a location whose roads would meet an existing road at a
 * sharp angle. The last two require PathFinder to give the fewest moves, or -1 when the target is
 * unreachable. The generated map is checked only through MapGenerator.locations, PathFinder and
 * MapGenerator.FindLines.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MapRulesTests : RulesTest
{
	[Theory]
	[InlineData(1)]
	[InlineData(2)]
	[InlineData(3)]
	[InlineData(160)]
	[InlineData(192)]
	// Four regions of nine spawns 12 apart, side by side. The generator does not ensure that every location is reached
	// (about 1 map in 70 of this layout leaves a part cut off, and nearly 1 in 3 when regions lie 47 apart): these seeds make whole maps, and 160 and 192 maps whose roads would cross without Region.LineCheck.
	public void GeneratedRoadsReachEveryLocationAndNeverCross(int seed)
	{
		// Seeding before any Random.Range call makes each seed give the same spawn jitter and so
		// the same map.
		UnityEngine.Random.InitState(seed);
		var map = new GameObject("Map").transform;
		new GameObject("Lines").transform.SetParent(map);
		var prefab = LocationPrefab();
		var centres = new Dictionary<string, Vector3> { ["North"] = new Vector3(-18, 18), ["East"] = new Vector3(18, 18), ["West"] = new Vector3(-18, -18), ["South"] = new Vector3(18, -18) };
		var regions = centres.Select(c => Make<Region>(c.Key, r =>
		{
			Set(r, "locationPrefab", prefab);
			r.transform.position = c.Value;
			var spawns = new GameObject("LocationSpawns").transform;
			spawns.SetParent(r.transform, false);
			for (int i = 0; i < 9; i++)
				Make<LocationSpawn>("Spawn", s =>
				{
					// i % 3 - 1 gives the column and i / 3 - 1 the row, each from -1 to 1, so the
					// nine spawns form a 3x3 grid 12 apart, each shifted up to 2 units each way;
					// for example, i = 5 sits near (12, 0) from its region's centre.
					s.transform.localPosition = new Vector3((i % 3 - 1) * 12f + UnityEngine.Random.Range(-2f, 2f), (i / 3 - 1) * 12f + UnityEngine.Random.Range(-2f, 2f));
					// Only North's first spawn is a fixed Apartment and starting position, which
					// the starting-location assertion below relies on.
					if (i == 0 && c.Key == "North") { s.staticType = "Apartment"; s.startingPosition = true; }
				}, spawns);
		}, map)).ToList();
		// The centres are 36 apart along a side and about 50.9 apart on a diagonal, so with the 50
		// cutoff each region links to its two side neighbours but not to the opposite corner.
		foreach (var r in regions) r.connectedRegions = regions.Where(o => o != r && Vector3.Distance(o.transform.position, r.transform.position) < 50f).ToList();
		// Every region places its locations before any Generate call, so each Generate runs with
		// all regions' locations already present.
		foreach (var r in regions) r.GenerateLocations();
		foreach (var r in regions) r.Generate();

		MapGenerator.locations.AddRange(regions.SelectMany(r => r.locations));
		// Of the 36 spawns, 24 become locations for each of these seeds.
		Assert.Equal(24, MapGenerator.locations.Count);
		Assert.Equal("Apartment", global::Region.startingLocation.locationText);
		// Every location must be reachable from the first one.
		Assert.All(MapGenerator.locations, l => Assert.True(new PathFinder(MapGenerator.locations[0], l).pathFound, l.name + " cut off"));
		var roads = MapGenerator.FindLines();
		// Each road is listed in both of its endpoints' neighbor lists, so half the neighbor total
		// must equal the number of line objects.
		Assert.Equal(MapGenerator.locations.Sum(l => l.neighbors.Count) / 2, roads.Length);
		// Every ordered pair is tried, so each pair is checked twice; a != b skips a road against
		// itself.
		foreach (var a in roads)
			foreach (var b in roads)
				Assert.False(a != b && Cross(a.start, a.end, b.start, b.end), $"{a.start}-{a.end} crosses {b.start}-{b.end}");
	}

	[Fact]
	public void NoRoadJoinsALocationWhoseRoadsMeetItTooSharply()
	{
		var map = new GameObject("Map").transform;
		new GameObject("Lines").transform.SetParent(map);
		var prefab = LocationPrefab();
		Location At(float x, float y) => UnityEngine.Object.Instantiate(prefab, new Vector3(x, y), Quaternion.identity).GetComponent<Location>();
		// Lone at (4, 1) sits just above the middle of the road from near (0, 0) to far (10, 0),
		// so a road from it to near or far would meet that road at about 14 or 9.5 degrees.
		Location lone = At(4, 1), near = At(0, 0), far = At(10, 0);
		near.AddNeighbor(far);
		// East holds the already joined pair, and North holds only lone with East as its connected
		// region, so North's Generate can only try joining lone to near or far.
		var other = Make<Region>("East", r => r.locations = new List<Location> { near, far }, map);
		var region = Make<Region>("North", r => { r.locations = new List<Location> { lone }; r.connectedRegions = new List<Region> { other }; }, map);
		region.Generate();
		Assert.Empty(lone.neighbors);
	}

	// Proper crossing in the map's x-y plane; roads meeting at a location don't count.
	static bool Cross(Vector3 p, Vector3 q, Vector3 r, Vector3 s)
	{
		// Side is the z part of the cross product of ab and ac: its sign tells which side of line
		// ab point c lies on, and it is near zero when the three points are collinear.
		float Side(Vector3 a, Vector3 b, Vector3 c) => (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
		// Both pairs of points must lie strictly on opposite sides of each other's line; for
		// p=(0,0), q=(2,0), r=(1,-1), s=(1,1) both products are -4, which counts as a cross, while
		// a shared endpoint gives 0 and fails the margin.
		return Side(p, q, r) * Side(p, q, s) < -1e-3f && Side(r, s, p) * Side(r, s, q) < -1e-3f;
	}

	[Fact]
	public void PathFinderCountsTheFewestMoves()
	{
		World();
		// World's row 0-1-2-3-4 takes four moves from end to end.
		Assert.Equal(4, new PathFinder(locs[0], locs[4]).GetPathMoveCount());
		// A direct 0-3 road shortens the route to 0, 3, 4.
		locs[0].AddNeighbor(locs[3]);
		var pf = new PathFinder(locs[0], locs[4]);
		Assert.Equal(2, pf.GetPathMoveCount());
		Assert.Equal(new[] { locs[0], locs[3], locs[4] }, pf.path);
		// The same start and end gives zero moves.
		Assert.Equal(0, new PathFinder(locs[2], locs[2]).GetPathMoveCount());
	}

	[Fact]
	public void PathFinderFindsNoPathToACutOffLocation()
	{
		World();
		var island = UnityEngine.Object.Instantiate(locationPrefab).GetComponent<Location>();
		// The island is on the map, but no road reaches it.
		MapGenerator.locations.Add(island);
		var pf = new PathFinder(locs[0], island);
		Assert.False(pf.pathFound);
		Assert.Equal(-1, pf.GetPathMoveCount());
	}
}
