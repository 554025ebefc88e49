/*
 * Builds small scenes with the shared Scene helpers and checks each level script: collision
 * button, smashable object, cube spawner, cube detector, cutscene, subtitle, teleport, ladder and
 * jump switch. Each test drives input, moves the player into triggers or drops bodies, runs the
 * engine for set times and then reads colours, layers, positions, enabled flags, GUI output and
 * the loaded level. The times passed to Engine.Run are chosen to fall before or after each
 * script's delays, so changing a delay in a test needs its run times changed with it.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LevelTests : Scene
{
    /// <summary>
    /// Makes a body at height 2.6 above x with the given downward speed and runs 0.3 s so it
    /// reaches the box below; callers use different x so later drops don't land on earlier bodies.
    /// </summary>
    static Rigidbody Drop(float x, float speed)
    {
        Rigidbody body = Body(new Vector3(x, 2.6f, 0));
        body.velocity = Vector3.down * speed;
        Engine.Run(0.3f);
        return body;
    }

    [Fact]
    public void CollisionButtonFiresOnlyAboveItsThresholdSpeed()
    {
        CollisionButton button = Box(Vector3.zero, 4).AddComponent<CollisionButton>();
        button.thresholdSpeed = 5;
        button.buttonHead = button.renderer;
        MovingPlatform platform = EventPlatform();
        button.receivers = new List<GameObject> { platform.gameObject };

        // Speed 3 is under the threshold of 5, so the head stays white and the platform stays at x
        // 0; speed 8 turns the head green and sets the platform moving.
        Drop(-1.5f, 3);
        Assert.Equal(Color.white, button.renderer.material.color);
        Assert.Equal(0, platform.transform.position.x);
        Drop(1.5f, 8);
        Assert.Equal(Color.green, button.renderer.material.color);
        Assert.True(platform.transform.position.x > 0.2f);
    }

    [Fact]
    public void SmashableBreaksAboveBreakSpeedAndTintsSlowerHits()
    {
        SmashableObject smashable = Box(Vector3.zero, 4).AddComponent<SmashableObject>();
        smashable.breakSpeed = 8;
        smashable.brokenObject = new GameObject("Broken");
        smashable.brokenObject.transform.parent = smashable.transform;
        smashable.brokenObject.SetActive(false);

        // With breakSpeed 8, a speed-3 hit tints green, a speed-6 hit tints red, and a speed-10
        // hit destroys the object and leaves its broken object active.
        Drop(-1.5f, 3);
        Assert.Equal(Color.green, smashable.renderer.material.color);
        Drop(0, 6);
        Assert.Equal(Color.red, smashable.renderer.material.color);
        Drop(1.5f, 10);
        Assert.False(smashable);
        Assert.True(smashable.brokenObject.activeInHierarchy);
    }

    [Fact]
    public void CubeSpawnerSpawnsOnUseAndTheCubeBeforeDies()
    {
        Level1();
        CubeSpawner spawner = Trigger<CubeSpawner>(new Vector3(10, 1, 0));
        // The template cube sits far off at (0, 50, 50), so the overlap at the spawn point finds
        // only the spawned copy.
        spawner.cube = Body(new Vector3(0, 50, 50), false);
        spawner.spawnPos = Marker(new Vector3(12, 3, 0));
        spawner.spawnPos.rotation = Quaternion.Euler(0, 90, 0);
        Put(new Vector3(10, 1, 0));

        Input.Press("Use");
        Engine.Frame();
        Rigidbody first = Physics.OverlapSphere(spawner.spawnPos.position, 0.1f)[0].rigidbody;
        // Velocity and spin are set in the spawn point's frame: turned 90 degrees about y, (-2.5,
        // 8.25, 0) becomes (0, 8.25, 2.5) and (0, 0, 50) becomes (50, 0, 0).
        Near(spawner.spawnPos.rotation * new Vector3(-2.5f, 8.25f, 0), first.velocity);
        Near(spawner.spawnPos.rotation * new Vector3(0, 0, 50), first.angularVelocity);

        Engine.Run(0.5f);
        // A second Use destroys the first cube within a second and spawns a new body near the
        // spawn point.
        Input.Press("Use");
        Engine.Run(1);
        Assert.False(first);
        Assert.True(Physics.OverlapSphere(spawner.spawnPos.position, 3).Length > 0);
    }

    [Fact]
    public void CubeDetectorCapturesTheFirstBodyAndPullsItToItsTarget()
    {
        MovingPlatform platform = EventPlatform();
        CubeDetector detector = Trigger<CubeDetector>(new Vector3(0, 1, 0), 3);
        detector.targetPos = Marker(new Vector3(0, 3, 0));
        detector.receivers = new[] { platform.gameObject };
        Engine.Frame();
        Rigidbody body = Body(new Vector3(0, 1, 0));
        GameObject cube = body.gameObject;

        // The body made inside the trigger is captured: within 3 s the platform has moved past x
        // 2, the original Rigidbody is no longer alive, and the object's rigidbody has no gravity,
        // layer 0, sits at the target and is scaled to about 0.5.
        Engine.Run(3);
        Assert.True(platform.transform.position.x > 2);
        Assert.False(body);
        Assert.False(cube.rigidbody.useGravity);
        Assert.Equal(0, cube.layer);
        Near(new Vector3(0, 3, 0), cube.transform.position);
        Assert.InRange(cube.transform.localScale.x, 0.5f, 0.55f);

        // Only the first body is captured, so a later body in the same trigger keeps layer 10 and
        // gravity.
        Rigidbody later = Body(new Vector3(0, 1, 0));
        Engine.Run(0.1f);
        Assert.Equal(10, later.gameObject.layer);
        Assert.True(later.useGravity);
    }

    [Fact]
    public void CutsceneTakesControlMovesItsCameraAndGivesControlBack()
    {
        Level1();
        Camera main = Camera.main;
        CharacterMotor motor = Player.GetComponent<CharacterMotor>();
        CutsceneTrigger cutscene = Trigger<CutsceneTrigger>(new Vector3(10, 1, 0));
        cutscene.mainCam = main;
        cutscene.secCam = Level.level.secCam;
        cutscene.mouseX = Level.level.mouseX;
        cutscene.mouseY = Level.level.mouseY;
        cutscene.charMot = motor;
        MovingPlatform camera = EventPlatform();
        camera.gameObject.AddComponent<Camera>().enabled = false;
        cutscene.cutsceneCam = camera.transform;
        cutscene.movingPlat = true;
        cutscene.startPos = Marker(new Vector3(0, 5, 0));
        cutscene.endPos = Marker(new Vector3(0, 5, 10));
        cutscene.moveSpeed = 1;
        cutscene.startDelay = 0.5f;
        cutscene.endDelay = 1;

        Put(new Vector3(10, 1, 0));
        Assert.True(main.enabled);
        // After one frame the main and second cameras, the motor's control and both mouse looks
        // are off, the cutscene camera is on, and no GUI is drawn.
        cutscene.SendMessage("ReceiveEvent", true);
        Engine.Frame();
        Assert.False(main.enabled || cutscene.secCam.enabled || motor.canControl || cutscene.mouseX.enabled || cutscene.mouseY.enabled);
        Assert.True(camera.camera.enabled);
        Assert.Empty(GUI.drawn);

        // After 1 s the camera has moved over 2 along z; x above 0.2 shows the platform's own
        // motion runs as well.
        Engine.Run(1);
        Assert.True(camera.transform.position.z > 2);
        Assert.True(camera.transform.position.x > 0.2f);
        // By 1.6 s control and cameras are back, the GUI draws again, and the cutscene camera,
        // both markers and the trigger are destroyed.
        Engine.Run(0.6f);
        Assert.True(main.enabled && cutscene.secCam.enabled && motor.canControl && cutscene.mouseX.enabled && cutscene.mouseY.enabled);
        Assert.NotEmpty(GUI.drawn);
        Assert.False(camera.gameObject || cutscene.startPos || cutscene.endPos || cutscene);
    }

    [Fact]
    public void SubtitleTriggerShowsItsTextForItsTimeAndCount()
    {
        Level1();
        SubtitleTrigger subtitle = Trigger<SubtitleTrigger>(new Vector3(10, 1, 0));
        subtitle.subtitleText = "Mind the gap";
        subtitle.subtitleTime = 2;
        subtitle.displayCounter = 2;

        // Entering shows the text as the first GUI item for 2 s, then the crosshair again; leaving
        // and reentering uses the second of its two showings, after which the trigger is
        // destroyed.
        Put(new Vector3(10, 1, 0));
        Assert.Equal("Mind the gap", GUI.drawn[0]);
        Engine.Run(2);
        Assert.Equal("crosshair", GUI.drawn[0]);
        Put(Vector3.up);
        Put(new Vector3(10, 1, 0));
        Assert.Equal("Mind the gap", GUI.drawn[0]);
        Assert.False(subtitle);
    }

    [Fact]
    public void TeleportTriggerFadesOutAndLoadsItsLevelAfterItsDelay()
    {
        Level1();
        TeleportTrigger teleport = Trigger<TeleportTrigger>(new Vector3(10, 1, 0));
        teleport.targetLevel = "StartMenu";
        teleport.delay = 1;

        // Entering sets the fade colour to black; the level index is still 1 at 0.8 s and is 0 by
        // 1 s, matching the 1 s delay.
        Put(new Vector3(10, 1, 0));
        Assert.Equal(Color.black, Level.level.effectColour);
        Engine.Run(0.8f);
        Assert.Equal(1, Application.loadedLevel);
        Engine.Run(0.2f);
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void LadderLetsThePlayerClimbWhileOnIt()
    {
        Level1();
        // The ladder is scaled to height 6 around y 3, so it spans y 0 to 6 around the player's
        // path.
        GameObject ladder = Box(new Vector3(10, 3, 0), 1, true);
        ladder.transform.localScale = new Vector3(1, 6, 1);
        ladder.AddComponent<LadderTrigger>();

        Put(new Vector3(10, 1, 0));
        // Holding Vertical for 0.5 s climbs to y 2.5, and the player stays there after release
        // while on the ladder; at x 20, off the ladder, the player falls back to y 1.
        Input.SetAxis("Vertical", 1);
        Engine.Run(0.5f);
        Input.SetAxis("Vertical", 0);
        Engine.Run(1);
        Assert.Equal(2.5, Player.position.y, 0.1);

        Put(new Vector3(20, 2.5f, 0));
        Engine.Run(1);
        Assert.Equal(1, Player.position.y, 0.01);
    }

    [Fact]
    public void JumpSwitchTogglesPlatformsOnJumpsFromTheGroundOnly()
    {
        Level1();
        MaterialController[] platforms = new MaterialController[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject platform = Box(new Vector3(10 + 3 * i, 1, 0));
            platform.tag = "SwitchPlatform";
            platforms[i] = platform.AddComponent<MaterialController>();
            platforms[i].defaultColour = Color.white;
        }
        platforms[1].collider.enabled = false;
        new GameObject().AddComponent<JumpSwitch>().charMot = Player.GetComponent<CharacterMotor>();

        // With no jump yet, after 0.5 s the first platform is off and transparent and the second
        // solid, so both start in opposite states.
        Engine.Run(0.5f);
        Assert.False(platforms[0].collider.enabled);
        Assert.True(platforms[1].collider.enabled);
        Assert.Equal(0, platforms[0].renderer.material.color.a, 0.01);
        Assert.Equal(1, platforms[1].renderer.material.color.a, 0.01);

        // The first Jump leaves the ground; the press two frames later comes while airborne and
        // must not toggle, so the platforms end up switched exactly once.
        Input.Press("Jump");
        Engine.Frame();
        Engine.Frame();
        Input.Press("Jump");
        Engine.Run(0.5f);
        Assert.True(platforms[0].collider.enabled);
        Assert.False(platforms[1].collider.enabled);
        Assert.Equal(1, platforms[0].renderer.material.color.a, 0.01);
    }
}
