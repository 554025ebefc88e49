/*
 * Exercises level components by building bare GameObjects, setting their public fields directly,
 * running the engine for fixed times and checking positions, materials, health and quality
 * settings. Moving platforms are checked for phase order, lifecycles and event-driven steps; the
 * material controller for colour, scroll and texture cycling; physics objects for damage stages
 * and shrink-away; and game options for a save and load round trip through options.dat in the
 * test's data path. Assert.False on a component or GameObject relies on Unity's destroyed-object
 * check.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class ObjectTests : Scene
{
    [Fact]
    public void MovingPlatformRunsItsPhasesInOrderUntilItsLifeCyclesEnd()
    {
        GameObject go = new GameObject("Platform");
        MovingPlatform platform = go.AddComponent<MovingPlatform>();
        // Adding MovingPlatform has also given the object a rigidbody, which is made kinematic
        // here.
        go.rigidbody.isKinematic = true;
        platform.lifeCycles = 1;
        platform.movementPhases = new List<Movement>
        {
            new Movement { speed = Vector3.right, duration = 1, endDelay = 0.5f },
            new Movement { speed = Vector3.up, duration = 1 },
        };

        // By 1.3 s the first phase has moved 1 m along x in its 1 s and is still in its 0.5 s end
        // delay, so the platform rests at (1,0,0).
        Engine.Run(1.3f);
        Assert.Equal(new Vector3(1, 0, 0), go.transform.position);
        // The delay ends at 1.5 s and the upward phase ends at 2.5 s, so by 2.6 s the platform is
        // at (1,1,0); its single lifecycle is over, and both the component and the rigidbody are
        // gone.
        Engine.Run(1.3f);
        Assert.Equal(new Vector3(1, 1, 0), go.transform.position);
        Assert.False(go.GetComponent<MovingPlatform>());
        Assert.False(go.rigidbody);

        MovingPlatform brief = new GameObject("Brief").AddComponent<MovingPlatform>();
        brief.rigidbody.isKinematic = true;
        brief.lifeCycles = 3;
        brief.movementPhases = new List<Movement> { new Movement { speed = Vector3.right, duration = 0.01f, endDelay = 0.01f } };
        // Phase and delay are both 0.01 s here; the expected x values are the ones this step size
        // gives, and after three lifecycles the component destroys itself.
        Engine.Run(0.05f);
        Assert.Equal(0.04, brief.transform.position.x, 0.001);
        Engine.Run(0.5f);
        Assert.Equal(0.06, brief.transform.position.x, 0.001);
        Assert.False(brief);
    }

    [Fact]
    public void EventPlatformMovesOneStepPerEventUntilAPermanentOne()
    {
        MovingPlatform platform = EventPlatform();
        // Without an event the platform does not move.
        Engine.Run(0.5f);
        Assert.Equal(Vector3.zero, platform.transform.position);

        // ReceiveEvent(false) moves one step only, 0.02 m at 1 m/s, however long the engine then
        // runs.
        platform.SendMessage("ReceiveEvent", false);
        Engine.Run(0.5f);
        Assert.Equal(0.02, platform.transform.position.x, 0.001);

        // ReceiveEvent(true) frees it: half a second at 1 m/s from 0.02 gives about 0.52, and the
        // 0.03 tolerance absorbs frame timing.
        platform.SendMessage("ReceiveEvent", true);
        Engine.Run(0.5f);
        Assert.Equal(0.52, platform.transform.position.x, 0.03);
    }

    [Fact]
    public void MaterialControllerEasesColourScrollsAndCyclesTextures()
    {
        GameObject go = Box(Vector3.zero);
        MaterialController controller = go.AddComponent<MaterialController>();
        Texture2D first = new Texture2D(1, 1), second = new Texture2D(1, 1);
        controller.defaultColour = Color.red;
        controller.moveX = 1;
        controller.useAnimation = true;
        controller.animTextures = new List<AnimatedTexture>
        {
            new AnimatedTexture { texture = first, duration = 0.5f },
            new AnimatedTexture { texture = second, duration = 1 },
        };
        Material material = go.renderer.material;

        // The cycle shows the first texture on the first frame.
        Engine.Frame();
        Assert.Same(first, material.mainTexture);
        controller.ChangeAlpha(0.5f);
        // After 1 s the 0.5 s first texture has given way to the 1 s second, red is unchanged,
        // alpha has eased to 0.5, and the offset has scrolled about 1 at moveX 1.
        Engine.Run(1);
        Assert.Same(second, material.mainTexture);
        Assert.Equal(1, material.color.r, 0.01);
        Assert.Equal(0, material.color.g, 0.01);
        Assert.Equal(0.5, material.color.a, 0.01);
        Assert.Equal(1, material.mainTextureOffset.x, 0.05);
        // At 1.6 s the 1.5 s cycle has wrapped back to the first texture.
        Engine.Run(0.6f);
        Assert.Same(first, material.mainTexture);

        // SetTexture applies at once and switches the texture to point filtering.
        controller.SetTexture(second);
        Assert.Same(second, material.mainTexture);
        Assert.Equal(FilterMode.Point, second.filterMode);
    }

    [Fact]
    public void PhysicsObjectWearsThenShrinksAwayAtZeroHealth()
    {
        Rigidbody body = Body(Vector3.zero, false);
        PhysicsObject physics = body.GetComponent<PhysicsObject>();
        physics.damagedVersion = new Material();
        physics.ruinedVersion = new Material();
        Engine.Frame();

        // Health starts at 200 (the damage trigger test reads 180 after 20), so -110 leaves 90 and
        // swaps in the damaged material.
        physics.ChangeHealth(-110, 1, false);
        Assert.Same(physics.damagedVersion, body.renderer.material);
        // A further -50 with the last flag false leaves health at 90; the same hit with it true
        // brings health to 40 and the ruined material.
        physics.ChangeHealth(-50, 1, false);
        Assert.Equal(90, physics.health);
        physics.ChangeHealth(-50, 1, true);
        Assert.Same(physics.ruinedVersion, body.renderer.material);

        // Health stops at 0 rather than going to -60.
        physics.ChangeHealth(-100, 1, true);
        Assert.Equal(0, physics.health);
        // The unit box shrinks by 1/45 of its scale each frame, so after 44 frames the scale is
        // 1/45; the 45th frame destroys the object.
        for (int i = 0; i < 44; i++) Engine.Frame();
        Assert.True(body);
        Assert.Equal(1 / 45.0, body.transform.localScale.x, 0.001);
        Engine.Frame();
        Assert.False(body.gameObject);
    }

    GameOptions NewOptions()
    {
        // A light is attached because the shadow options are applied to mainLight.
        GameOptions options = new GameObject("Options").AddComponent<GameOptions>();
        options.mainLight = new GameObject("Light").AddComponent<Light>();
        return options;
    }

    [Fact]
    public void GameOptionsLoadWhatWasSavedAndApplyIt()
    {
        GameOptions saved = NewOptions();
        // Disabled so this object only writes the file and applies nothing itself.
        saved.enabled = false;
        saved.useVsync = saved.showShadows = saved.useAniso = saved.showSubtitles = false;
        saved.shadowStrength = 0.25f;
        saved.shadowDistance = 40;
        saved.audioLevel = 0.75f;
        // 12 is saved, but 8 is the anti-aliasing value that ends up applied.
        saved.antiAlias = 12;
        saved.Save();

        GameOptions options = NewOptions();
        // The new options object loads options.dat on its first frame and applies every saved
        // value.
        Engine.Frame();
        Assert.False(options.showSubtitles);
        Assert.Equal(0, QualitySettings.vSyncCount);
        Assert.Equal(LightShadows.None, options.mainLight.shadows);
        Assert.Equal(AnisotropicFiltering.Disable, QualitySettings.anisotropicFiltering);
        Assert.Equal(8, QualitySettings.antiAliasing);
        Assert.Equal(0.25f, options.mainLight.shadowStrength);
        Assert.Equal(40, QualitySettings.shadowDistance);
        Assert.Equal(0.75f, AudioListener.volume);
    }

    [Fact]
    public void GameOptionsKeepTheirValuesOnAFileOfAnotherFormatOrCutShort()
    {
        GameOptions options = NewOptions();
        options.shadowDistance = 40;
        options.Save();
        string file = Path.Combine(dataPath, "options.dat");
        byte[] bytes = File.ReadAllBytes(file);
        options.shadowDistance = 60;

        // A file cut to its first 10 bytes is rejected, so the current 60 is kept.
        File.WriteAllBytes(file, bytes[..10]);
        options.Load();
        Assert.Equal(60, options.shadowDistance);

        // A file whose first byte differs is also rejected as a whole.
        bytes[0] ^= 1;
        File.WriteAllBytes(file, bytes);
        options.Load();
        Assert.Equal(60, options.shadowDistance);
    }
}
