/*
 * Places trigger volumes beside the Level1 player and checks what each does when the player, a
 * physics body or a cannon is inside: doors slide open, a button sends its event, a checkpoint
 * becomes the respawn point, and damage and harm fields change health. Trigger boxes default to
 * size 2, so a box at x = 10 covers 9 to 11. Put moves the player and runs 0.1 s so the physics
 * steps register entering and leaving.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TriggerTests : Scene
{
    [Fact]
    public void AutoDoorOpensWhileThePlayerIsInside()
    {
        Level1();
        AutoDoor door = Trigger<AutoDoor>(new Vector3(10, 1, 0));
        door.doorOne = Marker(new Vector3(9, 1, 2));
        door.doorTwo = Marker(new Vector3(11, 1, 2));
        door.openOne = Marker(new Vector3(8, 1, 2));
        door.openTwo = Marker(new Vector3(12, 1, 2));

        // After a second inside the box, both doors have reached their open markers.
        Put(new Vector3(10, 1, 0));
        Engine.Run(1);
        Assert.Equal(new Vector3(8, 1, 2), door.doorOne.position);
        Assert.Equal(new Vector3(12, 1, 2), door.doorTwo.position);
        // At x = 0 the player is outside the box, so after a second the doors are back at their
        // closed places.
        Put(Vector3.up);
        Engine.Run(1);
        Assert.Equal(new Vector3(9, 1, 2), door.doorOne.position);
    }

    [Fact]
    public void ButtonPressSendsItsEventOnUseOnlyInRange()
    {
        Level1();
        ButtonPress button = Trigger<ButtonPress>(new Vector3(10, 1, 0));
        button.buttonRend = button.renderer;
        MovingPlatform platform = EventPlatform();
        button.receivers = new List<GameObject> { platform.gameObject };

        // Use pressed out of range sends nothing.
        Input.Press("Use");
        Engine.Run(0.5f);
        Assert.Equal(Vector3.zero, platform.transform.position);
        Put(new Vector3(10, 1, 0));
        Input.Press("Use");
        Engine.Run(0.5f);
        // Moving more than 0.4 m in half a second means the platform moves freely, as after
        // ReceiveEvent(true), not a single 0.02 m step.
        Assert.True(platform.transform.position.x > 0.4f);
        Assert.Equal(Color.green, button.renderer.material.color);
    }

    [Fact]
    public void CheckpointBecomesTheRespawnPointAfterDeath()
    {
        Level1();
        Checkpoint checkpoint = Trigger<Checkpoint>(new Vector3(10, 1, 0));
        // Fire2 lets the force gun take hold of a body, kept here to check that death drops it.
        Input.Press("Fire2");
        Engine.Frame();
        Rigidbody cube = ForceGun.forceGun.target;
        Put(new Vector3(10, 1, 0));
        Assert.Same(checkpoint.transform, Level.level.currentSpawn);

        Put(new Vector3(-5, 1, 0));
        Level.level.mouseY.rotationY = 30;
        // The second -30 has no effect, so health is 70 rather than 40.
        Level.level.ChangeHealth(-30, 1, false);
        Level.level.ChangeHealth(-30, 1, false);
        Assert.Equal(70, Level.level.health);
        // The flagged -90 clamps health at 0 and starts dying; the gun lets go of its target and
        // the body is back on layer 10.
        Level.level.ChangeHealth(-90, 1, true);
        Assert.Equal(0, Level.level.health);
        Assert.True(Level.level.dying);
        Assert.False(ForceGun.forceGun.target);
        Assert.Equal(10, cube.gameObject.layer);

        // At 1.4 s the player is still where it died; by 1.6 s it has respawned at the checkpoint
        // with full health and a level view.
        Engine.Run(1.4f);
        Assert.Equal(-5, Player.position.x);
        Engine.Run(0.2f);
        Assert.Equal(10, Player.position.x);
        Assert.Equal(100, Level.level.health);
        Assert.Equal(0, Level.level.mouseY.rotationY);
        Assert.False(Level.level.dying);
    }

    [Fact]
    public void DamageTriggerHurtsThePlayerPhysicsObjectsAndCannons()
    {
        Level1();
        foreach (float x in new float[] { 10, 20, 30 })
        {
            DamageTrigger trigger = Trigger<DamageTrigger>(new Vector3(x, 1, 0));
            trigger.healthAmount = -20;
        }
        Rigidbody body = Body(new Vector3(20, 1, 0), false);
        LaserCannon cannon = Cannon(new Vector3(30, 1, 0));
        cannon.laserTip.forward = Vector3.up;

        // One Put covers all three triggers: the player, already standing in the first one, goes
        // from 100 to 80, and the body and cannon, placed inside the other two, each go from 200
        // to 180.
        Put(new Vector3(10, 1, 0));
        Assert.Equal(80, Level.level.health);
        Assert.Equal(180, body.GetComponent<PhysicsObject>().health);
        Assert.Equal(180, cannon.health);
    }

    [Fact]
    public void HarmFieldHarmsThePlayerEachStepAndKillsWhatItHolds()
    {
        Level1();
        HarmField playerField = Trigger<HarmField>(new Vector3(10, 1, 0));
        playerField.playerHarm = true;
        playerField.lasers = new List<LineRenderer> { new GameObject().AddComponent<LineRenderer>() };
        // Size 4 covers x 18 to 22, so the body at 19 and the cannon at 21 start inside.
        HarmField physicsField = Trigger<HarmField>(new Vector3(20, 1, 0), 4);
        physicsField.physicsHarm = true;
        physicsField.lasers = new List<LineRenderer>();
        Rigidbody body = Body(new Vector3(19, 1, 0), false);
        LaserCannon cannon = Cannon(new Vector3(21, 1, 0));
        cannon.laserTip.forward = Vector3.up;

        Put(new Vector3(10, 1, 0));
        Engine.Run(0.4f);
        // After about half a second in the field, health has dropped to between 60 and 85.
        Assert.InRange(Level.level.health, 60, 85);
        // Laser width pulses with time around 0.105.
        Assert.Equal(Mathf.Sin(Time.time) / 75 + 0.105f, playerField.lasers[0].startWidth);

        Engine.Run(1);
        // A second later the body is destroyed and the cannon's fire effect is playing; two
        // seconds after that, the cannon is gone too.
        Assert.False(body);
        Assert.True(cannon.fires[0].isPlaying);
        Engine.Run(2);
        Assert.False(cannon);
    }
}
