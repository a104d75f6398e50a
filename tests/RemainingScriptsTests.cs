/*
 * Tests single components in bare scenes instead of loaded levels: the skid mark ring and its
 * mesh, how terrain pushes are batched and scaled, a procedural sphere mesh, and the fade of glow
 * planes. Each scenario starts with Runtime.Reset and advances with Runtime.Step directly, without
 * a Play.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class RemainingScriptsTests
	{
		/// <summary>
		/// Vectors count as equal within 0.001.
		/// </summary>
		static void near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 1e-3f, expected + " != " + actual); }

		[Fact]
		public void SkidmarksReuseTheOldestSlotAndDrawOnlyLinkedSections() { Isolated.Run(typeof(RemainingScriptsTests), nameof(skidmarks)); }

		static void skidmarks()
		{
			Runtime.Reset();
			var car = new GameObject("car", typeof(Rigidbody));
			car.GetComponent<Rigidbody>().isKinematic = true;
			var mgcar = car.AddComponent<mgCar>();
			// The car stays disabled so it does not drive, and its rigidbody is assigned by hand.
			mgcar.enabled = false;
			mgcar.rb = car.GetComponent<Rigidbody>();
			var wheel = new GameObject("wheel");
			// The wheel is inactive while Skidmarks is added, so maxMarks is already 4 when
			// activation wakes the component.
			wheel.SetActive(false);
			wheel.transform.SetParent(car.transform);
			var skid = wheel.AddComponent<Skidmarks>();
			skid.maxMarks = 4;
			wheel.SetActive(true);

			// A negative intensity adds no mark and returns -1.
			Assert.Equal(-1, skid.AddSkidMark(Vector3.zero, Vector3.up, -0.5f, -1));
			int last = -1;
			for (int i = 0; i < 6; i++)
			{
				// Each mark links to the one before it; the returned index keeps counting from 0
				// to 5 even though there are only four slots.
				last = skid.AddSkidMark(new Vector3(i, 0, 0), Vector3.up, 0f, last);
				Assert.Equal(i, last);
			}
			// One step lets the component build the mesh named carSkid.
			Runtime.Step();
			var mesh = GameObject.Find("carSkid").GetComponent<MeshFilter>().mesh;
			// The four slots hold marks 4, 5, 2, 3; only the sections linking past mark 6 - 4 = 2 are drawn.
			Assert.Equal(16, mesh.vertices.Length);
			// The two drawn quads span marks 3 to 4 and 4 to 5. Each quad has four vertices at z =
			// ±0.5, raised to y = 0.02.
			for (int q = 0; q < 2; q++)
			{
				near(new Vector3(3 + q, 0.02f, 0.5f), mesh.vertices[q * 4]);
				near(new Vector3(3 + q, 0.02f, -0.5f), mesh.vertices[q * 4 + 1]);
				near(new Vector3(4 + q, 0.02f, 0.5f), mesh.vertices[q * 4 + 2]);
				near(new Vector3(4 + q, 0.02f, -0.5f), mesh.vertices[q * 4 + 3]);
			}
			Assert.All(mesh.vertices.Skip(8), v => Assert.Equal(Vector3.zero, v));
			// Each quad is split into the triangles (0, 2, 1) and (2, 3, 1), offset by 4 for every
			// quad.
			Assert.Equal(new[] { 0, 2, 1, 2, 3, 1, 4, 6, 5, 6, 7, 5 }, mesh.triangles.Take(12));
			Assert.All(mesh.triangles.Skip(12), t => Assert.Equal(0, t));
			Assert.Empty(Runtime.Exceptions);
		}

		[Fact]
		public void TerrainPushesApplyFourAtATime() { Isolated.Run(typeof(RemainingScriptsTests), nameof(terrainPushes)); }

		static void terrainPushes()
		{
			Runtime.Reset();
			var terrain = new GameObject("terrain", typeof(Terrain), typeof(TerrainCollider), typeof(mgTerrainDeform));
			Runtime.Step();
			var data = terrain.GetComponent<Terrain>().terrainData;
			var deform = terrain.GetComponent<mgTerrainDeform>();
			// 33 samples over 100 units (32 gaps, 0.32 a unit); the terrain is 50 high, so a force of 5 adds 5 / 50.
			for (int i = 0; i < 3; i++) deform.push(new Vector3(10, 0, 20), 5, 2);
			Assert.All(data.GetHeights(0, 0, 33, 33).Cast<float>(), h => Assert.Equal(0f, h));
			deform.push(new Vector3(50, 0, 50), 5, 2);
			var heights = data.GetHeights(0, 0, 33, 33);
			// Rows are z and columns are x: 20 * 0.32 = 6.4 gives row 6 and 10 * 0.32 = 3.2 gives
			// column 3, and three pushes of 0.1 make 0.3.
			Assert.Equal(0.3f, heights[6, 3], 4);
			Assert.Equal(0.3f, heights[7, 4], 4);
			Assert.Equal(0.1f, heights[16, 16], 4);
			Assert.Equal(0.1f, heights[17, 17], 4);
			// The sum is 3 pushes of 0.1 over four samples plus 1 push over four samples, 1.2 +
			// 0.4 = 1.6.
			Assert.Equal(1.6f, heights.Cast<float>().Sum(), 4);
			Assert.Empty(Runtime.Exceptions);
		}

		[Fact]
		public void SphereMeshHasItsRingsPolesAndIndexCounts() { Isolated.Run(typeof(RemainingScriptsTests), nameof(sphere)); }

		static void sphere()
		{
			Runtime.Reset();
			var go = new GameObject("sphere", typeof(MeshFilter), typeof(mgSphere));
			go.GetComponent<mgSphere>().create();
			var mesh = go.GetComponent<MeshFilter>().mesh;
			// 160 rings of 241 vertices plus the two pole vertices.
			int count = 241 * 160 + 2;
			Assert.Equal(count, mesh.vertexCount);
			Assert.Equal(count, mesh.normals.Length);
			Assert.Equal(count, mesh.uv.Length);
			Assert.Equal(count * 6, mesh.triangles.Length);
			// 240 top, 2 * 240 * 159 middle and 240 bottom triangles; the rest of the indexes stay 0.
			int used = (240 + 2 * 240 * 159 + 240) * 3;
			// Every triangle index that is used points at a real vertex.
			Assert.False(mesh.triangles.Take(used).Any(i => i < 0 || i >= count));
			Assert.False(mesh.triangles.Skip(used).Any(i => i != 0));
			near(Vector3.up, mesh.vertices[0]);
			near(Vector3.down, mesh.vertices[count - 1]);
			// A size of 2 on each axis means a radius of 1.
			near(new Vector3(2, 2, 2), mesh.bounds.size);
		}

		[Fact]
		public void TerrainPushesScaleByTheTerrainHeight() { Isolated.Run(typeof(RemainingScriptsTests), nameof(terrainHeight)); }

		// A terrain 20 high and 100 deep: a force of 5 adds 5 / 20 a push.
		static void terrainHeight()
		{
			Runtime.Reset();
			var terrain = new GameObject("terrain", typeof(Terrain), typeof(TerrainCollider), typeof(mgTerrainDeform));
			var data = terrain.GetComponent<Terrain>().terrainData;
			// The size is set before the Step, so the deform component sees it when it wakes.
			data.size = new Vector3(100, 20, 100);
			Runtime.Step();
			var deform = terrain.GetComponent<mgTerrainDeform>();
			// The four pushes fill one batch; the centre sample gets 4 * 5 / 20 = 1.
			for (int i = 0; i < 4; i++) deform.push(new Vector3(50, 0, 50), 5, 1);
			Assert.Equal(1f, data.GetHeights(16, 16, 1, 1)[0, 0], 4);
		}

		[Fact]
		public void AGlowPlaneFadesInWithItsDistanceToTheCamera() { Isolated.Run(typeof(RemainingScriptsTests), nameof(glowPlane)); }

		static void glowPlane()
		{
			Runtime.Reset();
			// The MainCamera tag lets Camera.main find this camera.
			new GameObject("cam", typeof(Camera)).tag = "MainCamera";
			var near = new GameObject("near", typeof(GlowPlaneOrient));
			var far = new GameObject("far", typeof(GlowPlaneOrient));
			foreach (var glow in new[] { near, far }) new GameObject("glow", typeof(MeshRenderer)).transform.SetParent(glow.transform);
			near.transform.position = new Vector3(0, 0, 20);
			far.transform.position = new Vector3(0, 0, 60);
			Runtime.Step();
			float a = near.transform.GetChild(0).GetComponent<Renderer>().material.color.a;
			// The plane at 60 units ends up more opaque than the one at 20, and both are above 0.
			Assert.True(a > 0f && far.transform.GetChild(0).GetComponent<Renderer>().material.color.a > a);
			Assert.Empty(Runtime.Exceptions);
		}
	}
}
