/*
 * Jobs 17 to 20: the pedestrian on its waypoints and its death, mesh combining, the editor gizmos,
 * and the algebra and game-object utilities.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Most tests start level 1 and use its rider, its pedestrian and the pedestrian's two waypoints.
/// The gizmo test places those waypoints at x −6 and x 6, both at y 1 and z 30.
/// </summary>
public class WorldTests
{
    [Fact]
    public void RidingIntoThePedestrianLeavesOneDeadCopyInItsPoseThatCriesOut()
    {
        Play.Start(1);
        Play.Frames(60);
        GameObject walker = GameObject.Find("Pedestrian");
        Assert.Equal(-4f, walker.transform.position.x, 1);
        Assert.Equal(90f, walker.transform.eulerAngles.y, 1);

        // A second limb's trigger reports in the same step as the hips'.
        Transform head = walker.transform.Find("Ped_Hips/Ped_Head");
        // The head gets a turn of its own, so the pose check below compares a non-trivial
        // rotation.
        head.localRotation = Quaternion.Euler(0f, 0f, 40f);
        // The head gets a trigger and a reporter pointing at the same root, so two reporters fire
        // on one contact.
        head.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        head.gameObject.AddComponent<PedestrianCollisionReporter>().PedestrianRoot = walker;
        Quaternion headPose = head.rotation;
        Vector3 where = walker.transform.position;
        // The runner is kept because the pedestrian object is gone after the hit.
        WaypointRunner runner = walker.GetComponent<WaypointRunner>();
        GameObject.FindWithTag("Player").transform.position = where;
        Play.Frames(1);

        Assert.Null(GameObject.Find("Pedestrian"));
        Assert.False(runner.enabled);
        // Although two limbs reported, the runner was disabled and exactly one sound manager
        // exists.
        Assert.Single(Object.FindObjectsOfType(typeof(PedestrianDeadSoundManager)));
        GameObject dead = GameObject.Find("PedestrianDead(Clone)");
        // The dead copy's head keeps the live head's world rotation within 0.1 degrees.
        Assert.True(Quaternion.Angle(headPose, dead.transform.Find("Ped_Hips/Ped_Head").rotation) < 0.1f);
        Play.Frames(1);
        // The pain cry is logged one frame after the dead copy appears.
        Assert.True(Play.Logged("PlayOneShot Pain"));
        Play.NoExceptions();
    }

    [Fact]
    public void PedestrianTurnsBetweenWaypointsAndTeleportsBackFromTheLast()
    {
        Play.Start(1);
        GameObject walker = GameObject.Find("Pedestrian");
        // The second waypoint's turn is cleared, so only the pedestrian's own 10 degrees mixes
        // into the result below.
        walker.GetComponent<WaypointRunner>().Waypoints[1].rotation = Quaternion.identity;
        // Its own starting turn stays on top of the waypoints' turns.
        walker.transform.rotation = Quaternion.Euler(0f, 10f, 0f);
        // After 180 frames the pedestrian stands at x 0 with a yaw between 54 and 56 degrees.
        Play.Frames(180);
        Assert.Equal(0f, walker.transform.position.x, 1);
        Assert.InRange(walker.transform.eulerAngles.y, 54f, 56f);

        // Past the last waypoint at 6 s it starts again from the first, not walking back.
        Play.Frames(200);
        // Between x −6 and x −4 it is near the first waypoint again, not on its way back from x 6.
        Assert.InRange(walker.transform.position.x, -6f, -4f);

        // Moving more than twice the reach distance a frame, it still reaches the last.
        WaypointRunner runner = walker.GetComponent<WaypointRunner>();
        // At speed 50 a frame's step is much larger than the reach distance.
        runner.Velocity = 50f;
        walker.transform.position = runner.Waypoints[0].position;
        Assert.True(Play.Until(() => walker.transform.position.x > 5f));
        // Once past x 5 it goes back below 0 within 2 s, so it restarts from the first waypoint.
        Assert.True(Play.Until(() => walker.transform.position.x < 0f, 2));
    }

    [Fact]
    public void PedestrianBonesKeepTheirLocalPoseOnlyWhileTheAnimationPlays()
    {
        Play.Start(1);
        Play.Frames(1);
        Transform hips = GameObject.Find("Ped_Hips").transform;
        hips.localPosition = Vector3.up;
        Play.Frames(1);
        // While the looping animation plays, a moved bone is put back to its local pose on the
        // next frame.
        Assert.Equal(Vector3.zero, hips.localPosition);
        Assert.Equal(WrapMode.Loop, hips.animation.wrapMode);

        hips.animation.Stop();
        hips.localPosition = Vector3.up;
        Play.Frames(1);
        // With the animation stopped, the manual offset stays.
        Assert.Equal(Vector3.up, hips.localPosition);
    }

    [Fact]
    public void PedestrianScriptsWithoutTheirSettingsLogWhatIsMissing()
    {
        Play.Start(1);
        GameObject bare = new GameObject("Bare");
        bare.AddComponent<WaypointRunner>();
        bare.AddComponent<PedestrianController>();
        bare.AddComponent<PedestrianCollisionReporter>();
        bare.AddComponent<PedestrianDeadSoundManager>();
        // None of the bare object's scripts has its settings, and each logs what is missing
        // without throwing.
        Play.Frames(2);
        Assert.True(Play.Logged("Error: Waypoints are not defined for Bare"));
        Assert.True(Play.Logged("Warning: PedestrianController: dead prefab is not set"));
        Assert.True(Play.Logged("Error: PedestrianCollisionReporter: PedestrianRoot is not set"));
        Assert.True(Play.Logged("Error: PedestrianDeadSoundManager: sounds are not set"));
        Play.NoExceptions();
    }

    [Fact]
    public void CombiningChildMeshesMergesThemPerMaterialInWorldSpace()
    {
        Play.Start(1);
        Material stone = new Material(Shader.Find("Diffuse"));
        GameObject houses = new GameObject("Houses");
        houses.transform.position = new Vector3(0f, 0f, 50f);
        MeshRenderer a = meshChild(houses, new Vector3(1f, 0f, 0f), stone);
        MeshRenderer b = meshChild(houses, new Vector3(2f, 0f, 0f), stone);
        // new Material(stone) is a separate material object, so the roof part falls into its own
        // group.
        MeshRenderer roof = meshChild(houses, Vector3.zero, new Material(stone));
        MeshRenderer both = meshChild(houses, Vector3.zero, stone);
        // With two materials, Both cannot be merged, and it stays as it is.
        both.sharedMaterials = new Material[] { stone, roof.sharedMaterial };
        both.name = "Both";
        houses.AddComponent<CombineChildMeshes>();
        Play.Frames(1);

        int combined = 0;
        foreach (MeshFilter f in houses.GetComponentsInChildren<MeshFilter>())
        {
            if (f.name == "_CombMesh")
            {
                combined++;
                // Materials are compared by reference, which picks out the stone group.
                if (f.renderer.sharedMaterial == stone)
                {
                    // Each part's vertices (0,0,0) and (0,1,0), placed at local x 1 and 2 under a
                    // parent at z 50, give these four world points in child order.
                    Assert.Equal(new Vector3[] { new Vector3(1f, 0f, 50f), new Vector3(1f, 1f, 50f), new Vector3(2f, 0f, 50f), new Vector3(2f, 1f, 50f) }, f.sharedMesh.vertices);
                }
            }
        }
        // Two meshes are built, one for stone and one for the roof material. The merged parts' own
        // renderers are switched off.
        Assert.Equal(2, combined);
        Assert.False(a.enabled || b.enabled || roof.enabled);
        Assert.True(both.enabled);
        Assert.True(Play.Logged("Warning: CombineChildMeshes: could not combine mesh because it has multiple materials. Both"));
    }

    [Fact]
    public void StaticBatchingGivesTheChildrenOneSharedWorldMesh()
    {
        Play.Start(1);
        GameObject town = new GameObject("Town");
        MeshRenderer a = meshChild(town, Vector3.zero, new Material(Shader.Find("Diffuse")));
        MeshRenderer b = meshChild(town, Vector3.forward, new Material(Shader.Find("Diffuse")));
        town.AddComponent<StaticBatchCombine>();
        Play.Frames(1);
        Mesh batch = a.GetComponent<MeshFilter>().sharedMesh;
        Assert.Same(batch, b.GetComponent<MeshFilter>().sharedMesh);
        // Even with different materials, both children share one batched mesh of 2 + 2 = 4
        // vertices.
        Assert.Equal(4, batch.vertices.Length);
    }

    [Fact]
    public void SelectedWaypointsAndPedestrianDrawTheirGizmos()
    {
        Play.Start(1);
        Play.Frames(1);
        // The gizmo messages are sent by hand, and their draws are read from the screen list.
        GameObject.Find("PedestrianWaypoints").SendMessage("OnDrawGizmosSelected");
        GameObject.Find("Pedestrian").SendMessage("OnDrawGizmosSelected");
        Assert.Equal(Color.green, Play.Drawn("GizmoSphere", "(-6.0, 1.0, 30.0) r=0.75").Color);
        Assert.NotNull(Play.Drawn("GizmoSphere", "(6.0, 1.0, 30.0) r=0.75"));
        Assert.NotNull(Play.Drawn("GizmoRay", "(6.0, 1.0, 30.0) (1.0, 0.0, 0.0)"));
        // Two spheres sit at the first waypoint, told apart by radius (0.75 green, 0.5 yellow),
        // since Drawn returns the first match.
        Assert.Equal(Color.yellow, Play.Drawn("GizmoSphere", "(-6.0, 1.0, 30.0) r=0.5").Color);
    }

    [Fact]
    public void AlgebraStepsTowardTargetsWithoutOvershootAndMeasuresToSegments()
    {
        // The step is the third argument times the fourth: 10 × 0.05 = 0.5, taken in the target's
        // direction.
        Assert.Equal(0.5f, UtilityAlgebra.SmoothFloat(0f, 1f, 10f, 0.05f));
        Assert.Equal(-0.5f, UtilityAlgebra.SmoothFloat(0f, -1f, 10f, 0.05f));
        // From 0.6 a step of 0.5 would pass 0.8, so the result stops at 0.8.
        Assert.Equal(0.8f, UtilityAlgebra.SmoothFloat(0.6f, 0.8f, 10f, 0.05f));

        // SmoothVector takes no time argument, so a running engine is started first.
        Play.Start(1);
        Play.Frames(1);
        Vector3 target = new Vector3(0f, 10f, 0f);
        Assert.Equal(0.1f, UtilityAlgebra.SmoothVector(Vector3.zero, target, 6f).y, 4);
        // From 9.95 the target is only 0.05 away, closer than the 0.1 step, so the result lands on
        // it exactly.
        Assert.Equal(target, UtilityAlgebra.SmoothVector(new Vector3(0f, 9.95f, 0f), target, 6f));

        Vector3 line = new Vector3(2f, 0f, 0f);
        // For the point (1,1,0) over the segment from the origin to (2,0,0), the result points up,
        // from the segment to the point.
        Assert.Equal(Vector3.up, UtilityAlgebra.GetVectorToLine(new Vector3(1f, 1f, 0f), Vector3.zero, line));
        // At x 3 the point lies past the segment's end, and the result is zero.
        Assert.Equal(Vector3.zero, UtilityAlgebra.GetVectorToLine(new Vector3(3f, 1f, 0f), Vector3.zero, line));
    }

    [Fact]
    public void GameObjectUtilitiesReachRootsInactiveBodiesAndOnlyTheirOwnMaterials()
    {
        Play.Start(1);
        // From the rider's head bone, FindRootParent climbs to the Player object.
        Assert.Same(GameObject.FindWithTag("Player"), UtilityGameObject.FindRootParent(GameObject.Find("Male_Head")));

        GameObject body = new GameObject("Body");
        body.AddComponent<Rigidbody>();
        GameObject limb = new GameObject("Limb");
        limb.transform.parent = body.transform;
        limb.AddComponent<Rigidbody>();
        // The limb is inactive, yet it is still changed below, as the asserts check.
        limb.active = false;
        UtilityGameObject.SetKinematicRecursive(body, true);
        UtilityGameObject.SetUseGravityRecursive(body, false);
        Assert.True(body.rigidbody.isKinematic && limb.rigidbody.isKinematic);
        Assert.False(body.rigidbody.useGravity || limb.rigidbody.useGravity);

        // Two objects share an outlined material; only the one lowered loses the outline.
        Material outline = new Material(Shader.Find("Toon/Lighted Outline"));
        MeshRenderer own = meshChild(body, Vector3.zero, outline);
        MeshRenderer other = meshChild(new GameObject("Other"), Vector3.zero, outline);
        // Only the renderers under body have their materials changed. The other object keeps the
        // shared outlined shader.
        UtilityGameObject.SetObjectToLowQuallity(body);
        Assert.Equal("Diffuse", own.sharedMaterial.shader.name);
        Assert.Equal("Toon/Lighted Outline", other.sharedMaterial.shader.name);
    }

    // A child with a two-vertex mesh and one material.
    private static MeshRenderer meshChild(GameObject pParent, Vector3 pLocalPosition, Material pMaterial)
    {
        GameObject go = new GameObject("Part");
        go.transform.parent = pParent.transform;
        go.transform.localPosition = pLocalPosition;
        Mesh mesh = new Mesh();
        // Two vertices with no triangles are enough for the combining and batching tests to count
        // and place vertices.
        mesh.vertices = new Vector3[] { Vector3.zero, Vector3.up };
        go.AddComponent<MeshFilter>().sharedMesh = mesh;
        MeshRenderer renderer = go.AddComponent<MeshRenderer>();
        renderer.sharedMaterial = pMaterial;
        return renderer;
    }
}
