/*
 * Jobs 11 to 15: the dead body's effects (skid splats, bursts, the head breaking off, blood flow,
 * fading splats, AutoDestructer), the dead body in water, blood particles, the camera's wind sound
 * and slow motion.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The frame counts in these tests assume 1/60 s a frame: 60 frames leave a 1 s AutoDestructer
/// alive and 62 remove it.
/// </summary>
public class EffectsTests
{
    /// <summary>
    /// Bone path under the ragdoll root; the head's localScale, Rigidbody and CharacterJoint show
    /// whether it has broken off.
    /// </summary>
    private const string HEAD = "Male_Hips/Male_Spine/Male_Spine2/Male_Neck/Male_Head";
    /// <summary>
    /// Unity names an instantiated prefab with "(Clone)" added, so GameObject.Find locates the
    /// spawned splat by this name.
    /// </summary>
    private const string SPLAT = "BloodSplatPrefab(Clone)";

    // Makes the deadly block a trigger zone a third of the way below pHeight, lets the rider drop
    // into it from rest and returns the ragdoll.
    private static GameObject drop(float pHeight)
    {
        GameObject block = GameObject.Find("DeadlyBlock");
        // For pHeight 60 the block sits at y 40, so the rider falls 20 units before it; for 3 it
        // sits at y 2.
        block.transform.position = new Vector3(0f, pHeight * 2f / 3f, 20f);
        block.GetComponent<BoxCollider>().isTrigger = true;
        GameObject player = GameObject.FindWithTag("Player");
        player.transform.position = new Vector3(0f, pHeight, 20f);
        // Starting at rest makes the landing speed depend only on pHeight, which decides between a
        // hard and a light landing below.
        player.rigidbody.velocity = Vector3.zero;
        // The ragdoll carries the DeadPlayer tag; if none appears the test fails here rather than
        // on a null later.
        Assert.True(Play.Until(() => GameObject.FindWithTag("DeadPlayer") != null));
        return GameObject.FindWithTag("DeadPlayer");
    }

    // Particle hits on the ground, sent as the engine would.
    private static void hits(GameObject pSpray, int pCount)
    {
        for (int i = 0; i < pCount; i++)
        {
            // Passing Ground as the collided object makes each call a hit on the ground.
            pSpray.SendMessage("OnParticleCollision", GameObject.Find("Ground"));
        }
    }

    [Fact]
    public void HardLandingBreaksTheHeadAndTheBodyBleeds()
    {
        Play.Start(1);
        // A 60-unit drop lands hard enough to break the head, unlike the 3-unit drop of the
        // light-landing test.
        GameObject dead = drop(60f);
        Transform head = dead.transform.Find(HEAD);
        Transform hips = dead.transform.Find("Male_Hips");
        Assert.True(Play.Until(() => head.localScale == Vector3.zero));
        // Kept to check below that the guts effect lasts about 12 s from the break.
        float broke = Time.time;
        Assert.Null(head.GetComponent<Rigidbody>());
        Assert.Null(head.GetComponent<CharacterJoint>());
        // Enabled only after a hard landing; the light-landing test finds it disabled.
        Assert.True(hips.GetComponent<BloodFlowScript>().enabled);
        Assert.NotNull(GameObject.Find("DeathStarExplosion(Clone)"));
        GameObject guts = GameObject.Find("GutsFX(Clone)");
        Assert.NotNull(guts);

        // A skid mark stays on the ground and fades out over its 3 s
        Assert.True(Play.Until(() => GameObject.Find(SPLAT) != null));
        GameObject splat = GameObject.Find(SPLAT);
        Assert.Equal("Ground", splat.transform.parent.name);
        // 135 frames are 2.25 s, part way through the 3 s fade, so alpha lies between its ends.
        Play.Frames(135);
        Assert.InRange(splat.renderer.material.color.a, 0.3f, 0.7f);
        Play.Frames(50);
        // Unity's == reports a destroyed object as null while the C# reference stays set, so this
        // checks destruction where Assert.Null would not.
        Assert.True(splat == null);
        // Broken once: the head's removed body no longer pulls it off again
        Assert.Single(Object.FindObjectsOfType(typeof(GameObject)), go => go.name == "GutsFX(Clone)");
        Assert.InRange(hips.position.y, 0f, 0.5f);

        // Blood planes spread under the body at rest; the flow script leaves when they stop
        Assert.True(Play.Until(() => GameObject.Find("BloodPlane(Clone)") != null));
        Transform plane = GameObject.Find("BloodPlane(Clone)").transform;
        float size = plane.localScale.x;
        Play.Frames(30);
        Assert.True(plane.localScale.x > size);
        Assert.True(Play.Until(() => hips.GetComponent<BloodFlowScript>() == null));
        // Destroying the flow script leaves the planes it made in place.
        Assert.True(plane != null);

        // The guts object removes itself; its lifetime is pinned to 12 s from the break, within
        // 0.1 s.
        Assert.True(Play.Until(() => guts == null, 30));
        Assert.InRange(Time.time - broke, 11.9f, 12.1f);
        Play.NoExceptions();
    }

    [Fact]
    public void LightLandingOnlyBurstsAndOnlyAPulledOffHeadBreaks()
    {
        Play.Start(1);
        GameObject dead = drop(3f);
        Transform head = dead.transform.Find(HEAD);
        Transform hips = dead.transform.Find("Male_Hips");
        Assert.True(Play.Until(() => GameObject.Find("DeathStarExplosion(Clone)") != null));
        ParticleEmitter burst = GameObject.Find("DeathStarExplosion(Clone)").particleEmitter;
        Assert.Equal(15f, burst.maxEmission);
        // A y of 0 in rndVelocity spreads the burst only sideways.
        Assert.Equal(new Vector3(1f, 0f, 1f), burst.rndVelocity);
        Play.Frames(60);
        Assert.Equal(Vector3.one, head.localScale);
        Assert.False(hips.GetComponent<BloodFlowScript>().enabled);
        Assert.Null(GameObject.Find(SPLAT));
        Assert.Null(hips.GetComponent<PlayerDeadWaterDriftManager>());

        // Break on a head still in its joint does nothing: no guts appear on the next frame.
        hips.gameObject.AddComponent<PlayerDeadGutsFX>().Break();
        Play.Frames(1);
        Assert.Null(GameObject.Find("GutsFX(Clone)"));
        // Moving the head 1.5 units away from the body counts as pulled off, and the next frame
        // breaks it.
        head.localPosition += Vector3.up * 1.5f;
        Play.Frames(1);
        Assert.Equal(Vector3.zero, head.localScale);
        Assert.NotNull(GameObject.Find("GutsFX(Clone)"));
        Play.NoExceptions();
    }

    [Fact]
    public void BloodColourSetAfterTheFlowRepaintsThePlanesOfTheRaysThatHit()
    {
        Play.Start(1);
        // Over the ground's edge: about half the rays miss it.
        GameObject bleeder = new GameObject("Bleeder");
        bleeder.transform.position = new Vector3(20f, 1f, 150f);
        BloodFlowScript flow = bleeder.AddComponent<BloodFlowScript>();
        flow.BloodPlaneNum = 40;
        Assert.True(Play.Until(() => GameObject.Find("BloodPlane(Clone)") != null));
        // Setting the colour after the planes exist repaints them: green (0, 1, 0) shows as (0,
        // 0.75, 0).
        flow.SetBloodColor(Color.green);
        foreach (GameObject go in Object.FindObjectsOfType(typeof(GameObject)))
        {
            if (go.name == "BloodPlane(Clone)")
            {
                Assert.Equal(new Color(0f, 0.75f, 0f), go.renderer.material.color);
            }
        }
    }

    [Fact]
    public void AutoDestructerRemovesItsObjectAfterTimeToLive()
    {
        Play.Start(1);
        // One second to live: 60 frames leave it in place, two more pass the limit.
        new GameObject("Debris").AddComponent<AutoDestructer>().TimeToLive = 1f;
        Play.Frames(60);
        Assert.NotNull(GameObject.Find("Debris"));
        Play.Frames(2);
        Assert.Null(GameObject.Find("Debris"));
    }

    [Fact]
    public void DeadBodyInWaterSplashesOnceAndFloats()
    {
        Play.Start(1);
        // The Water-tagged object at y 1 sets the surface the hips are awaited to sink below.
        GameObject water = new GameObject("Water");
        water.tag = "Water";
        water.transform.position = Vector3.up;
        Rigidbody hips = drop(3f).transform.Find("Male_Hips").rigidbody;
        Assert.True(Play.Until(() => hips.position.y < 1f));
        // In water the hips' drag rises to 10; after 300 frames they float within 0.3 of the
        // surface.
        Assert.Equal(10f, hips.drag);
        Play.Frames(300);
        Assert.InRange(hips.position.y, 0.7f, 1.3f);
        // One splash object and one splash sound: the splash happens once even while the body bobs
        // at the surface.
        Assert.Single(Object.FindObjectsOfType(typeof(GameObject)), go => go.name == "WaterSplash(Clone)");
        Assert.Single(Engine.Log, line => line.StartsWith("PlayOneShot WaterSplash"));
        Play.NoExceptions();
    }

    [Fact]
    public void EmitBloodSetsUpTheEmitterAndEveryEighthHitLeavesASplat()
    {
        Play.Start(1);
        GameObject go = new GameObject("BloodSpray");
        go.AddComponent<ParticleEmitter>();
        go.AddComponent<ParticleRenderer>();
        BloodParticleSystemScript blood = go.AddComponent<BloodParticleSystemScript>();
        blood.BloodSplatPrefab = (GameObject)Resources.Load("Effects/BloodSysPrefabs/BloodSplatPrefab");
        blood.EmitBlood(go, new Vector3(0f, 2f, 10f), Vector3.right, Color.red, 2f, 5f, 1f);
        Play.Frames(1);
        // After one frame maxEmission is 100 and at least 100 particles are alive, so the spray
        // emitted at once.
        Assert.Equal(100f, go.particleEmitter.maxEmission);
        Assert.Equal(0.2f, go.particleEmitter.maxSize, 4);
        Assert.True(go.particleEmitter.particleCount >= 100);
        Assert.Equal(Color.red, go.GetComponent<ParticleRenderer>().material.color);
        // The spray turns to face the given direction.
        Assert.True(Vector3.Distance(Vector3.right, go.transform.forward) < 0.001f);

        // Seven hits leave no splat and the eighth does: a splat comes on every eighth hit.
        hits(go, 7);
        Assert.Null(GameObject.Find(SPLAT));
        hits(go, 1);
        GameObject splat = GameObject.Find(SPLAT);
        // Placed at y 0.1, just over the ground, in the blood's colour.
        Assert.Equal(0.1f, splat.transform.position.y, 3);
        Assert.Equal(Color.red, splat.renderer.material.color);
        Assert.InRange(splat.GetComponent<BloodSplatFadeScript>().lifeTime, 5f, 6f);
        Play.NoExceptions();
    }

    [Fact]
    public void HitsWithoutASplatPrefabAreReportedOnlyWhereTheRayLands()
    {
        Play.Start(1);
        GameObject go = new GameObject("BloodSpray");
        go.AddComponent<BloodParticleSystemScript>();
        // At x 100 the ray misses the ground, so the missing prefab is never reported.
        go.transform.position = new Vector3(100f, 2f, 10f);
        hits(go, 8);
        Assert.False(Play.Logged("BloodSplatPrefab"));
        go.transform.position = new Vector3(0f, 2f, 10f);
        hits(go, 8);
        Assert.True(Play.Logged("Error: BloodSplatPrefab is not defined!"));
    }

    [Fact]
    public void CameraWindFollowsTheSpeedSmoothlyAndQuitsWhenNoBodyIsLeft()
    {
        Play.Start(1);
        AudioSource wind = Camera.main.audio;
        // Holding Space for 60 frames gets the rider moving, so the wind loop plays at a
        // speed-based pitch.
        Play.Hold(60, KeyCode.Space);
        Assert.True(wind.isPlaying && wind.loop);
        // At speed 20, 20 × 0.025 = 0.5, squared 0.25, so pitch is 0.75 + 0.1875 = 0.9375 and
        // volume 0.1.
        float speedVol = Mathf.Pow(GameObject.FindWithTag("Player").rigidbody.velocity.magnitude * 0.025f, 2f);
        Assert.Equal(0.75f + speedVol * 0.75f, wind.pitch, 3);
        Assert.Equal(speedVol * 0.4f, wind.volume, 3);

        // The ragdoll's fall raises it; the sudden stop lowers it step by step
        GameObject dead = drop(60f);
        Rigidbody hips = dead.transform.Find("Male_Hips").rigidbody;
        // Waits until the ragdoll has landed (falling slower than 1 unit/s) while the pitch is
        // still high from the fall.
        Assert.True(Play.Until(() => wind.pitch > 1.2f && hips.velocity.y > -1f));
        Play.Frames(1);
        // One frame after the stop the pitch has only stepped down.
        Assert.InRange(wind.pitch, 1.05f, 1.4f);
        Play.Frames(10);
        // Ten frames later it reaches 0.75, the pitch at zero speed.
        Assert.Equal(0.75f, wind.pitch, 3);

        // With no body left to follow, the camera stops the wind and its object is removed.
        Object.Destroy(dead);
        Play.Frames(2);
        Assert.False(wind.isPlaying);
        Assert.Null(GameObject.Find("Main Camera"));
    }

    [Fact]
    public void SlowMotionSlowsTimeMasksTheScreenAndFadesBack()
    {
        Play.Start(1);
        GameObject camera = Camera.main.gameObject;
        camera.AddComponent<SlowMotion>();
        Play.Frames(1);
        Assert.Equal(0.45f, Time.timeScale, 4);
        GUIRecord mask = Play.Drawn("Texture", "ScreenMaskSlomotion");
        Assert.Equal(new Rect(0f, 0f, 960f, 600f), mask.Rect);
        Assert.Equal(new Color(1f, 0f, 0f), mask.Color);

        // Halfway through the fade over the last quarter of its 2 s of real time
        Play.Frames(105);
        // 1.75 s of real time is halfway between 1.5 and 2 s, so 0.45 + 0.5 × 0.55 = 0.725, while
        // the mask slides left off the screen.
        Assert.InRange(Time.timeScale, 0.72f, 0.73f);
        Assert.InRange(Play.Drawn("Texture", "ScreenMaskSlomotion").Rect.x, -33f, -31f);
        // 17 more frames pass 2 s of real time, though game time runs slower: normal time returns,
        // and the component removes itself and its mask.
        Play.Frames(17);
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(camera.GetComponent<SlowMotion>());
        Assert.Null(Play.Drawn("Texture", "ScreenMaskSlomotion"));

        // Removed early, it gives normal time back
        camera.AddComponent<SlowMotion>();
        Play.Frames(2);
        // Destroying the component two frames in still restores a time scale of 1.
        Object.Destroy(camera.GetComponent<SlowMotion>());
        Play.Frames(1);
        Assert.Equal(1f, Time.timeScale);
        Play.NoExceptions();
    }
}
