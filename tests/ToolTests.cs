/*
 * Tests check a tile map's editor tools, a mesh combiner, several scene helper components, an
 * object pool and TMPro's FastAction. The first three tests run inside a Game.Island() scope that
 * is disposed at the end, while the FastAction test needs no scene. Small helpers build meshes and
 * tiles with known vertices so that positions after merging can be worked out by hand.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// The editor tools, the scene helpers, the pool and TMPro's FastAction, on the running island.
/// </summary>
public class ToolTests
{
    /// <summary>
    /// Returns a mesh with only three vertices, at the origin, (size,0,0) and (0,0,size), so
    /// merging two of them must give exactly six vertices.
    /// </summary>
    private static Mesh Quad(float size)
    {
        return new Mesh { vertices = new[] { Vector3.zero, new Vector3(size, 0, 0), new Vector3(0, 0, size) } };
    }

    /// <summary>
    /// Builds a child tile at a local offset, with worldPositionStays false, and gives it a
    /// renderer, a material and a unit mesh, so a merge moves its vertices by the parent's and the
    /// tile's positions.
    /// </summary>
    private static MeshFilter Tile(Transform parent, float x, float z)
    {
        var tile = new GameObject("Tile");
        tile.transform.SetParent(parent, false);
        tile.transform.localPosition = new Vector3(x, 0, z);
        tile.AddComponent<MeshRenderer>().sharedMaterial = new Material();
        var filter = tile.AddComponent<MeshFilter>();
        filter.sharedMesh = Quad(1);
        return filter;
    }

    [Fact]
    public void EditorToolsSizeTheTileMapClearItAndMergeChildMeshes()
    {
        using (Game.Island())
        {
            var map = new GameObject("Map").AddComponent<TileMap>();
            map.gameObject.AddComponent<BoxCollider>();
            map.Width = 20;
            map.Height = 30;
            // OnDrawGizmos is non-public, so it is invoked by reflection; the test expects it to
            // size the collider to Width by 1 by Height.
            typeof(TileMap).GetMethod("OnDrawGizmos", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(map, null);
            Assert.Equal(new Vector3(20, 1, 30), map.GetComponent<BoxCollider>().size);

            map.transform.position = new Vector3(10, 0, 0);
            MeshFilter first = Tile(map.transform, 0, 0), second = Tile(map.transform, 2, 0);
            map.Combine();
            // Single() also fails unless the merge left exactly one MeshCollider in the scene.
            var terrain = Object.FindObjectsOfType<MeshCollider>().Single();
            Assert.Equal(6, terrain.sharedMesh.vertices.Length);
            // With the map at x=10 and the second tile at local x=2, that tile's (1,0,0) vertex
            // lands at 10+2+1=13.
            Assert.Contains(new Vector3(13, 0, 0), terrain.sharedMesh.vertices);
            Assert.False(first.gameObject.activeSelf || second.gameObject.activeSelf);

            map.Positions.Add(Vector3.one);
            map.Reset();
            Assert.Equal(0, map.transform.childCount);
            Assert.Empty(map.Positions);

            var combiner = new GameObject("Combiner").AddComponent<MeshCombiner>();
            combiner.gameObject.AddComponent<MeshFilter>().sharedMesh = Quad(2);
            Tile(combiner.transform, 0, 5);
            // The combiner's own (0,0,2) vertex and the child tile's (0,0,1) vertex at z=5 give
            // (0,0,6). Three own vertices plus three child vertices make six, and the child is
            // expected to be gone afterwards.
            combiner.Combine(true);
            // Unity's overloaded != reports a destroyed object as null, so this checks that the
            // combiner itself survived.
            Assert.True(combiner != null);
            Assert.True(combiner.gameObject.activeSelf);
            Assert.Contains(new Vector3(0, 0, 6), combiner.GetComponent<MeshFilter>().mesh.vertices);
            Assert.Equal(6, combiner.GetComponent<MeshFilter>().mesh.vertices.Length);
            Assert.Equal(0, combiner.transform.childCount);
        }
    }

    [Fact]
    public void SceneHelpersMoveAsTheyShould()
    {
        using (var game = Game.Island())
        {
            var helpers = new GameObject("Helpers", typeof(RectTransform));
            helpers.AddComponent<Billboard>();
            var rotator = new GameObject("Rotator").AddComponent<Rotator>();
            rotator.Axis = Vector3.up;
            rotator.Speed = 45;
            var fader = helpers.AddComponent<BlinkFader>();
            fader.Group = helpers.AddComponent<CanvasGroup>();
            fader.MinAlpha = 0.2f;
            fader.MaxAlpha = 1;
            fader.Speed = 1;
            var anchor = new GameObject("Anchor", typeof(RectTransform));
            var background = new GameObject("Background", typeof(RectTransform)).AddComponent<UpdateBackgroundPosition>();
            background.Anchor = (RectTransform)anchor.transform;
            var positioner = new GameObject("Label", typeof(RectTransform)).AddComponent<WorldPositioner>();
            positioner.Setup(new GameObject("Target").transform, new Vector3(6, 0, 0));

            // The anchor moves only after this wait, so the background must follow a later change.
            game.Run("wait 0.4");
            anchor.transform.position = new Vector3(3, 4, 0);
            var alphas = new List<float>();
            // The predicate always returns false, so the full 1.6 seconds run, sampling the
            // fader's alpha at each step.
            game.Until(() => { alphas.Add(fader.Group.alpha); return false; }, 1.6f);

            Assert.Equal(Camera.main.transform.rotation * Vector3.back, helpers.transform.forward);
            // Over the 0.4 + 1.6 = 2 seconds, 45 degrees per second about up adds up to 90
            // degrees, turning forward (0,0,1) into (1,0,0).
            Assert.True(Vector3.Distance(new Vector3(1, 0, 0), rotator.transform.forward) < 0.05f);
            Assert.InRange(alphas.Min(), 0.2f, 0.25f);
            Assert.InRange(alphas.Max(), 0.95f, 1f);
            Assert.Equal(anchor.transform.position, background.transform.position);
            Assert.Equal(180f, ((RectTransform)positioner.transform).anchoredPosition.x, 1);

            var interactive = helpers.AddComponent<InteractiveObject>();
            int calls = 0;
            interactive.OnInteraction = () => calls++;
            interactive.Interact();
            // While paused, the second Interact must not invoke the callback.
            GameManager.Shared.IsPaused = true;
            interactive.Interact();
            Assert.Equal(1, calls);
        }
    }

    [Fact]
    public void ThePoolReusesFreeItemsAndGrowsUnlessCapped()
    {
        using (Game.Island())
        {
            var pool = new GameObject("Pool").AddComponent<Pool>();
            pool.ItemPrefab = new GameObject("Item");
            pool.ItemPrefab.SetActive(false);
            pool.PoolSize = 2;
            pool.PopulatePool();
            Assert.Equal(new[] { 0, 1 }, pool.ItensOnPool.Select(item => item.UniqueID));
            Assert.False(pool.ItensOnPool[0].gameObject.activeSelf);

            PoolItem first = pool.Spawn(Vector3.one);
            Assert.Same(pool.ItensOnPool[0], first);
            Assert.True(first.gameObject.activeSelf);
            pool.Spawn(Vector3.zero);
            // Both items are already in use, so this spawn grows the pool to three.
            PoolItem grown = pool.Spawn(Vector3.zero);
            Assert.Equal(3, pool.ItensOnPool.Count);
            Assert.Same(pool, grown.MyPool);

            first.Despawn();
            // A despawned item is handed out again before any new one is made.
            Assert.Same(first, pool.Spawn(Vector3.zero));
            pool.CapPoolSize = true;
            // All three items are in use and the pool is capped, so Spawn gives null.
            Assert.Null(pool.Spawn(Vector3.zero));

            // Populating again clears every item, those in use too.
            pool.PopulatePool();
            // Destroyed items compare equal to null; the two children left are the new PoolSize
            // items.
            Assert.True(first == null && grown == null);
            Assert.Equal(2, pool.transform.childCount);
        }
    }

    [Fact]
    public void FastActionCallsEachHandlerOnceInOrderUntilRemoved()
    {
        var calls = new List<string>();
        System.Action a = () => calls.Add("a"), b = () => calls.Add("b");
        var action = new FastAction();
        action.Add(a);
        action.Add(b);
        action.Add(a);
        // Adding a second time does not register it twice: this call adds only "a" and "b".
        action.Call();
        action.Remove(a);
        action.Call();
        Assert.Equal(new[] { "a", "b", "b" }, calls);

        int sum = 0;
        var withArgument = new FastAction<int>();
        System.Action<int> add = value => sum += value;
        withArgument.Add(add);
        withArgument.Call(2);
        withArgument.Remove(add);
        // After Remove, this call adds nothing, so the sum stays 2.
        withArgument.Call(5);
        Assert.Equal(2, sum);
    }
}
