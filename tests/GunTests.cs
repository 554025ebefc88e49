/*
 * Drives the force gun, laser cannons and attack turret through simulated input and engine frames,
 * then checks layers, gravity, velocities, health and the objects left in the scene. The Press
 * helper advances exactly one frame after each button, so every assertion on the gun's target sees
 * the state right after that frame. Tests chain steps in order, and later steps depend on the
 * state that earlier ones leave, such as an unpaused game or a cube that was dropped rather than
 * thrown.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GunTests : Scene
{
    /// <summary>
    /// Presses the button, runs exactly one frame so the gun can react, and returns what the gun
    /// holds afterwards; when nothing is held the result is null, which Assert.False accepts
    /// through Object's bool conversion.
    /// </summary>
    static Rigidbody Press(string button)
    {
        Input.Press(button);
        Engine.Frame();
        return ForceGun.forceGun.target;
    }

    /// <summary>
    /// Takes the first collider within 0.1 of (0, 0.75, 3), where the Level1 cube is expected;
    /// indexing [0] throws when nothing overlaps that spot.
    /// </summary>
    static Rigidbody Cube()
    {
        return Physics.OverlapSphere(new Vector3(0, 0.75f, 3), 0.1f)[0].rigidbody;
    }

    [Fact]
    public void ForceGunHoldsDropsThrowsAndPushes()
    {
        Level1();
        Rigidbody cube = Cube();
        // While paused, Fire2 grabs nothing; the second Pause press unpauses so the grab below can
        // work.
        Press("Pause");
        Assert.False(Press("Fire2"));
        Press("Pause");

        Assert.Same(cube, Press("Fire2"));
        // A held cube moves to layer 11 and loses gravity; dropping it returns layer 10 and
        // gravity, as the next block checks.
        Assert.Equal(11, cube.gameObject.layer);
        Assert.False(cube.useGravity);
        Engine.Run(1);
        Near(ForceGun.forceGun.firePos.position, cube.position);

        Assert.False(Press("Fire2"));
        Assert.Equal(10, cube.gameObject.layer);
        Assert.True(cube.useGravity);

        Engine.Run(1);
        Assert.Same(cube, Press("Fire2"));
        // Fire1 while holding throws: the gun lets go and the cube leaves with more than 20 along
        // z.
        Assert.False(Press("Fire1"));
        Assert.True(cube.velocity.z > 20);

        // The cube is put back and stopped, and one frame passes before Fire1, so this push acts
        // on a cube that is not held; a pushed cube stays on layer 10.
        Engine.Run(3);
        cube.position = new Vector3(0, 0.75f, 3);
        cube.velocity = Vector3.zero;
        Engine.Frame();
        Press("Fire1");
        Assert.True(cube.velocity.z > 20);
        Assert.Equal(10, cube.gameObject.layer);
    }

    [Fact]
    public void ForceGunTreatsCannonsAndDebrisByTheirLayer()
    {
        Level1();
        Object.Destroy(Cube().gameObject);
        LaserCannon cannon = Cannon(new Vector3(0, 1.4f, 3));
        cannon.laserTip.forward = Vector3.up;
        Engine.Frame();

        // A held cannon takes layer 14 on its object and on its colliders, and takes 13 once
        // released, so both the object and entries of colliders are checked.
        Assert.Same(cannon.rigidbody, Press("Fire2"));
        Assert.Equal(14, cannon.gameObject.layer);
        Assert.Equal(14, cannon.colliders[0].layer);
        // Mouse X at 3 for half a second turns the camera; the extra second gives the held cannon
        // time to face along the camera's forward.
        Input.SetAxis("Mouse X", 3);
        Engine.Run(0.5f);
        Input.SetAxis("Mouse X", 0);
        Engine.Run(1);
        Near(Camera.main.transform.forward, cannon.transform.forward);
        Press("Fire2");
        Assert.Equal(13, cannon.gameObject.layer);
        Assert.Equal(13, cannon.colliders[1].layer);

        Object.Destroy(cannon.gameObject);
        Player.rotation = Quaternion.identity;
        // Debris on layer 8 keeps that layer both when grabbed and when released, unlike cubes and
        // cannons.
        Rigidbody debris = Body(new Vector3(0, 1.4f, 3), false);
        debris.gameObject.layer = 8;
        Engine.Frame();
        Assert.Same(debris, Press("Fire2"));
        Assert.Equal(8, debris.gameObject.layer);
        Press("Fire2");
        Assert.Equal(8, debris.gameObject.layer);
    }

    [Fact]
    public void ForceGunDropsWhatStaysTooFarAfterItsFirstSecond()
    {
        Level1();
        // Moving the player 30 away at once does not drop the cube, since the distance rule waits
        // out the first second; after that second, a cube at 30 is dropped within 0.1 s and is
        // back on layer 10.
        Rigidbody cube = Press("Fire2");
        Put(new Vector3(0, 1, -30));
        Assert.Same(cube, ForceGun.forceGun.target);

        Engine.Run(1);
        cube.position = new Vector3(0, 1, 30);
        Engine.Run(0.1f);
        Assert.False(ForceGun.forceGun.target);
        Assert.Equal(10, cube.gameObject.layer);
    }

    [Fact]
    public void LaserReflectsOffMirrorsTripsDetectorsAndPushesBodies()
    {
        MovingPlatform platform = EventPlatform();
        Engine.Frame();
        LaserCannon cannon = Cannon(new Vector3(0, 1, 0));
        GameObject mirror = Box(new Vector3(0, 1, 5));
        mirror.tag = "Reflection";
        mirror.transform.localScale = new Vector3(2, 1, 0.1f);
        mirror.transform.rotation = Quaternion.Euler(0, 45, 0);
        // A +z beam hits the mirror, whose face normal turned 45 degrees about y is about (-0.71,
        // 0, -0.71); reflected, it leaves along -x toward this detector at x -5.
        LaserDetector detector = Box(new Vector3(-5, 1, 5)).AddComponent<LaserDetector>();
        detector.tag = "LaserDetector";
        detector.receivers = new List<GameObject> { platform.gameObject };

        Engine.Run(1);
        Assert.Equal(1, platform.transform.position.x, 0.1);
        Assert.Equal(3, GameObject.FindGameObjectsWithTag("Beam").Length);

        // A body put into the beam before the mirror leaves the platform near x 1 and is pushed
        // along +z by the beam.
        Rigidbody body = Body(new Vector3(0, 1, 2.5f), false);
        Engine.Run(0.1f);
        Assert.Equal(1, platform.transform.position.x, 0.1);
        Assert.True(body.velocity.z > 1);
    }

    [Fact]
    public void AttackTurretDamagesThePlayerPhysicsObjectsAndCannons()
    {
        Level1();
        LaserCannon turret = Cannon(new Vector3(0, 1, -6));
        turret.attackTurret = true;
        turret.damageAmount = 10;
        turret.attackTip = Marker(new Vector3(0, 1, -5));
        turret.attackTip.forward = Vector3.up;
        // With the attack tip pointing up nothing is hit and health stays 100; pointing forward,
        // half a second of damage 10 leaves health between 10 and 70, a wide range that allows for
        // frame timing.
        Engine.Run(0.5f);
        Assert.Equal(100, Level.level.health);

        turret.attackTip.forward = Vector3.forward;
        Engine.Run(0.5f);
        Assert.InRange(Level.level.health, 10, 70);

        // Moving the player aside lets the beam reach the cube and then a cannon, each damaged
        // within 80 to 140 after half a second.
        Put(new Vector3(10, 1, 0));
        Rigidbody cube = Cube();
        cube.position = new Vector3(0, 1, -3);
        Engine.Run(0.5f);
        Assert.InRange(cube.GetComponent<PhysicsObject>().health, 80, 140);

        Object.Destroy(cube.gameObject);
        LaserCannon target = Cannon(new Vector3(0, 1, -3));
        target.laserTip.forward = Vector3.up;
        Engine.Run(0.5f);
        Assert.InRange(target.health, 80, 140);
    }

    [Fact]
    public void CannonAtZeroHealthBurnsThenExplodes()
    {
        LaserCannon cannon = Cannon(new Vector3(0, 1, 0));
        Rigidbody body = Body(new Vector3(3, 1, 0), false);
        Engine.Frame();
        // Health starts at 200, as 200 - 50 = 150 shows; the next -150 brings it to 0 and lights
        // the fires.
        cannon.ChangeHealth(-50, 0, true);
        Assert.Equal(150, cannon.health);
        cannon.ChangeHealth(-150, 0, true);
        Assert.True(cannon.fires[0].isPlaying);

        // The cannon burns for over 2.4 s without pushing the body at x 3, and is gone by 2.6 s,
        // leaving one Beam, two Wreck objects and the body pushed along +x, away from it.
        Engine.Run(2.4f);
        Assert.True(cannon);
        Assert.Equal(Vector3.zero, body.velocity);
        Engine.Run(0.2f);
        Assert.False(cannon);
        Assert.Single(GameObject.FindGameObjectsWithTag("Beam"));
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Wreck").Length);
        Assert.True(body.velocity.x > 0);
    }
}
