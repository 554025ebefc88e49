using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The engine is static state: one test at a time, each from an empty scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Builds test scenes as a level designer places parts; the player comes from the example's Level1.</summary>
public abstract class Scene
{
    protected readonly string dataPath = Directory.CreateTempSubdirectory("game-test").FullName;

    protected Scene()
    {
        Engine.Reset();
        Application.persistentDataPath = dataPath;
        Program.AddLevels();
    }

    protected static void Level1()
    {
        Application.LoadLevel("Level1");
        Engine.Frame();
        Engine.Frame();
    }

    protected static Transform Player { get { return Level.level.player; } }

    /// <summary>Moves the player and lets the physics steps see it there.</summary>
    protected static void Put(Vector3 at)
    {
        Player.position = at;
        Engine.Run(0.1f);
    }

    protected static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " expected, was " + actual);
    }

    protected static Transform Marker(Vector3 at)
    {
        Transform marker = new GameObject("Marker").transform;
        marker.position = at;
        return marker;
    }

    protected static GameObject Box(Vector3 at, float size = 1, bool trigger = false)
    {
        GameObject box = new GameObject("Box");
        box.transform.position = at;
        box.transform.localScale = Vector3.one * size;
        box.AddComponent<Collider>().isTrigger = trigger;
        box.AddComponent<Renderer>();
        return box;
    }

    protected static T Trigger<T>(Vector3 at, float size = 2) where T : Component
    {
        return Box(at, size, true).AddComponent<T>();
    }

    /// <summary>A physics object on layer 10.</summary>
    protected static Rigidbody Body(Vector3 at, bool gravity = true)
    {
        GameObject box = Box(at);
        box.layer = 10;
        Rigidbody body = box.AddComponent<Rigidbody>();
        body.useGravity = gravity;
        box.AddComponent<PhysicsObject>();
        return body;
    }

    /// <summary>Moves along x at 1 m/s, one step per ReceiveEvent(false), freely after ReceiveEvent(true).</summary>
    protected static MovingPlatform EventPlatform()
    {
        MovingPlatform platform = new GameObject("Platform").AddComponent<MovingPlatform>();
        platform.rigidbody.isKinematic = true;
        platform.eventPlatform = true;
        platform.movementPhases = new List<Movement> { new Movement { speed = Vector3.right, duration = 100 } };
        return platform;
    }

    /// <summary>A floating cannon facing +z, its collider two levels below it on layer 13.</summary>
    protected static LaserCannon Cannon(Vector3 at)
    {
        GameObject root = new GameObject("Cannon") { layer = 13 };
        root.transform.position = at;
        root.AddComponent<Rigidbody>().useGravity = false;
        LaserCannon cannon = root.AddComponent<LaserCannon>();
        Transform hull = new GameObject("Hull") { layer = 13 }.transform;
        hull.parent = new GameObject("Base").transform;
        hull.parent.parent = root.transform;
        hull.localPosition = Vector3.zero;
        hull.parent.localPosition = Vector3.zero;
        hull.gameObject.AddComponent<Collider>();
        cannon.colliders = new List<GameObject> { hull.gameObject, hull.parent.gameObject };
        cannon.laserTip = Marker(at + new Vector3(0, 0, 0.6f));
        cannon.laserTip.parent = root.transform;
        cannon.mask = -1;
        cannon.rayLine = new GameObject("Beam") { tag = "Beam" }.AddComponent<LineRenderer>();
        cannon.jointParticle = new GameObject("Spark").transform;
        cannon.deadVersion = new GameObject("Wreck") { tag = "Wreck" };
        cannon.fires = new List<ParticleSystem> { root.AddComponent<ParticleSystem>() };
        return cannon;
    }
}
