/*
 * Tests QualityAdaptation, DamagedFlash and Recoil on bare GameObjects, setting the engine's
 * screen size, resolution list and quality names directly instead of loading a scene. Each test
 * moves simulated time with Wait or Engine.Step, then checks printed output, settings, drawings or
 * transforms.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class NewClassesTests : EngineTest
{
    /// <summary>
    /// Quality levels index this list, so level 0 is Fastest and level 5 is Fantastic.
    /// </summary>
    static readonly string[] QualityNames = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };

    static readonly Resolution[] Resolutions =
    {
        new Resolution { width = 800, height = 600 },
        new Resolution { width = 1024, height = 768 },
        new Resolution { width = 1280, height = 720 },
    };

    [Fact]
    public void QualityStepsDownThenResolutionWhileFramesStaySlow()
    {
        // With LowFpsSimulator attached, the first 2.2 s drop quality from 1 to 0 and leave the
        // resolution alone; with quality at its lowest, the next 2.2 s step the resolution down
        // one entry, from 1280x720 to 1024x768.
        Engine.SetScreen(1280, 720, Resolutions);
        Engine.SetQuality(1, QualityNames);
        var go = new GameObject("QualityAdaptation");
        go.AddComponent<LowFpsSimulator>();
        go.AddComponent<QualityAdaptation>();

        Wait(2.2f);
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.Equal(1280, Screen.width);

        Wait(2.2f);
        Assert.Equal(new[] { "quality: Fastest", "resolution: 1024x768" }, Engine.Output);
    }

    [Fact]
    public void QualityStaysAtFullFrameRate()
    {
        Engine.SetScreen(1280, 720, Resolutions);
        Engine.SetQuality(5, QualityNames);
        // Without LowFpsSimulator the frames stay fast, so nothing changes and nothing is printed.
        new GameObject("QualityAdaptation").AddComponent<QualityAdaptation>();

        Wait(4.5f);

        Assert.Equal(5, QualitySettings.GetQualityLevel());
        Assert.Empty(Engine.Output);
    }

    [Fact]
    public void ResolutionIndexIsMinusOneForAnUnlistedSize()
    {
        Engine.SetScreen(1280, 720, Resolutions);

        Assert.Equal(2, QualityAdaptation.GetResolutionIndex(Screen.currentResolution));
        // 1280x1024 is not in the list, so the lookup gives -1.
        Assert.Equal(-1, QualityAdaptation.GetResolutionIndex(new Resolution { width = 1280, height = 1024 }));
    }

    [Fact]
    public void DamagedFlashFadesOutWithinHalfASecond()
    {
        Engine.SetScreen(1280, 720);
        var flash = new GameObject("Player").AddComponent<DamagedFlash>();
        Engine.Step();
        Assert.Empty(Engine.Drawn);

        // TookDamage makes the next frame draw a red texture at about half alpha over the whole
        // 1280 x 720 screen; ten steps later its alpha is lower, and within half a second nothing
        // is drawn.
        flash.TookDamage();
        Engine.Step();
        var first = (Texture2D)Engine.Drawn.Single().texture;
        var red = first.GetPixel(0, 0);
        Assert.Equal(1, red.r);
        Assert.InRange(red.a, 0.4f, 0.6f);
        Assert.Equal(new Rect(0, 0, 1280, 720).ToString(), Engine.Drawn.Single().rect.ToString());

        Engine.Step(10);
        Assert.True(first.GetPixel(0, 0).a < red.a);

        Wait(0.5f);
        Assert.Empty(Engine.Drawn);
    }

    [Fact]
    public void RecoilKicksBackTipsUpAndReturnsToRest()
    {
        var weapon = new GameObject("Wand");
        weapon.transform.localPosition = new Vector3(0.4f, -0.6f, 1.0f);
        var recoil = weapon.AddComponent<Recoil>();
        Engine.Step();

        // Nothing moves until the next step, which pushes z back to between 0.97 and 0.975 and
        // pitches x to 330 to 335 degrees; by 0.21 s the position and rotation are back at rest
        // exactly.
        recoil.StartRecoil(0.2f, 3, 30);
        Assert.True(weapon.transform.localRotation == Quaternion.identity);
        Engine.Step();
        Assert.InRange(weapon.transform.localPosition.z, 0.97f, 0.975f);
        Assert.InRange(weapon.transform.localRotation.eulerAngles.x, 330f, 335f);

        Wait(0.1f);
        Assert.InRange(weapon.transform.localPosition.z, 0.975f, 0.999f);

        Wait(0.11f);
        Assert.True(weapon.transform.localPosition == new Vector3(0.4f, -0.6f, 1.0f));
        Assert.True(weapon.transform.localRotation == Quaternion.identity);
    }
}
