// Hazards end the run in the wasted panel, the main light blends to the zone, the camera shakes.
// The level is random, so hazards are put in the player's way on purpose.
using System;
using System.IO;
using System.Linq;
using EZCameraShake;
using UnityEngine;
using Xunit;
using static TestScenes;

/// <summary>
/// Drives the gameplay scene frame by frame and checks how cars, meteors, sharks, the zone light
/// and the camera shaker react. Each test loads scene 1 with PlayerPrefs pairs for the level,
/// FirstPlay and a story panel, and asserts that the load returned an empty string. It then places
/// the player or a hazard, steps frames, and reads state from Lvl, Pc and CameraShaker.Instance.
/// Run collects console output so analytics lines can be asserted, and Shake reports the lens's
/// peak distance from its rest offset.
/// </summary>
public class HazardTests
{
    /// <summary>
    /// The shaker's own transform; a shake is under way while its localPosition differs from
    /// RestPositionOffset.
    /// </summary>
    static Transform Lens => CameraShaker.Instance.transform;

    // Steps frames while capturing standard output (analytics and print), returned.
    static string Run(int frames, Func<bool> until = null)
    {
        TextWriter stdout = Console.Out;
        StringWriter o = new StringWriter();
        // Output is redirected into a StringWriter for the frames, and the finally block restores
        // the old writer even when a step throws, so later tests print normally.
        Console.SetOut(o);
        try
        {
            // until is checked before every step, so Run stops as soon as it holds and may step no
            // frames at all; with 180 frames and a condition met after 40 steps, only 40 frames
            // run.
            for (int i = 0; i < frames && (until == null || !until()); i++)
            {
                TestScenes.Step();
            }
        }
        finally
        {
            Console.SetOut(stdout);
        }
        return o.ToString();
    }

    // The largest distance of the lens from its rest over the frames.
    static float Shake(int frames)
    {
        float max = 0f;
        for (int i = 0; i < frames; i++)
        {
            TestScenes.Step();
            // The distance is taken from RestPositionOffset, not from the origin, so a lens at
            // rest gives 0 wherever its rest point is.
            max = Mathf.Max(max, (Lens.localPosition - CameraShaker.Instance.RestPositionOffset).magnitude);
        }
        return max;
    }

    static void Near(Color e, Color a)
    {
        // Channels are compared by the sum of their differences, and alpha is ignored; being 0.004
        // off in each of r, g and b sums to 0.012 and fails.
        Assert.True(Mathf.Abs(e.r - a.r) + Mathf.Abs(e.g - a.g) + Mathf.Abs(e.b - a.b) < 0.01f, "light colour " + a.r + " " + a.g + " " + a.b);
    }

    [Fact]
    public void ACarDrivenIntoThePlayerEndsTheRunInTheWastedPanel()
    {
        Assert.Equal("", TestScenes.Load(1, ("currentLvl", 1), ("FirstPlay", 0), ("storyTellingPanel1", 1)));
        // The first road row from 114 to 203; the car below is spawned 3 units to the side on that
        // same row with direction 2.
        int row = Enumerable.Range(114, 90).First(r => Lvl.lines[r].CompareTag("road"));
        Place(0f, row);
        UnityEngine.Object.Instantiate(Lvl.so_enemies[3], new Vector3(3f, 0f, row), Quaternion.identity).GetComponent<objectMover>().direction = 2f;
        // The first Run stops once the wasted panel shows, then Run(1) steps one more frame and
        // appends its output, so a line printed on the frame after the panel opens is also in
        // said.
        string said = Run(180, () => Lvl.wastedPanel.activeSelf) + Run(1);
        Assert.True(Lvl.wastedPanel.activeSelf);
        Assert.False(Pc.noncollision);
        Assert.All(Pc.meshObjectsToSetOff, m => Assert.False(m.activeSelf));
        Assert.True(Pc.explodeSound.isPlaying);
        Assert.Contains("Analytics: wasted", said);
    }

    [Fact]
    public void AMeteorSetsThePlayerOnFireAndEndsTheRunThreeSecondsLater()
    {
        Assert.Equal("", TestScenes.Load(1, ("FirstPlay", 0), ("storyTellingPanel0", 1)));
        PlayerController pc = Pc;
        // A column at least 2 from the centre whose cell on row 12 is free; the map index is x + 4
        // + 12 * 9, so x = -2 reads index 110.
        int x = Enumerable.Range(-4, 9).First(c => Math.Abs(c) > 1 && Lvl.map[c + 4 + 12 * 9]);
        GameObject onPlayer = UnityEngine.Object.Instantiate(Lvl.meteor, new Vector3(0f, 0.01f, 15f), Quaternion.identity);
        GameObject onGround = UnityEngine.Object.Instantiate(Lvl.meteor, new Vector3(x, 0.01f, 12f), Quaternion.identity);
        Assert.Contains("Meteor", Run(300, () => pc.meteorCollide));
        Assert.True(pc.firePs.isPlaying);
        // After 170 frames the run must still be on, and within the next 50 the wasted panel must
        // appear, which brackets the delay between the hit and the end of the run.
        Run(170);
        Assert.False(Lvl.wastedPanel.activeSelf);
        Assert.True(pc.inputEnabled);
        Assert.Contains("Analytics: wasted", Run(50));
        Assert.True(Lvl.wastedPanel.activeSelf);
        Assert.True(pc.ruinedPs.isPlaying);
        Assert.False(pc.inputEnabled);
        Assert.True(onPlayer == null && onGround == null, "both meteors exploded");
    }

    [Fact]
    public void ASharkCarriesThePlayerOffAndEndsTheRun()
    {
        Assert.Equal("", TestScenes.Load(1, ("currentLvl", 2), ("FirstPlay", 0), ("storyTellingPanel2", 1)));
        PlayerController pc = Pc;
        // The shark prefab is taken from the LavaRiverController on so_roads[3] and spawned
        // exactly at the player's position.
        GameObject fin = Lvl.so_roads[3].GetComponent<LavaRiverController>().sharkPrefab;
        UnityEngine.Object.Instantiate(fin, pc.transform.position, Quaternion.identity);
        TestScenes.Step(3);
        Assert.Equal("shark", pc.transform.parent.name);
        Assert.False(pc.noncollision);
        Assert.Null(pc.GetComponent<Rigidbody>());
        Assert.Contains("Analytics: wasted", Run(70));
        Assert.True(Lvl.wastedPanel.activeSelf);
        // By the time the panel shows, the object named Player must no longer be found.
        Assert.Null(GameObject.Find("Player"));
    }

    [Fact]
    public void TheMainLightBlendsToTheZoneThePlayerIsIn()
    {
        Assert.Equal("", TestScenes.Load(1, ("currentLvl", 1), ("FirstPlay", 0), ("storyTellingPanel1", 1)));
        // At load, with level 1 chosen, the light is expected to show zone 1's colour.
        MainLightController c = Lvl.lights_Array[2].GetComponent<MainLightController>();
        Light light = Lvl.lights_Array[2];
        Near(c.colors[1], light.color);
        Place(0f, 250f);
        // At z 250, after 90 frames, colour, intensity (to 2 decimals) and rotation must all sit
        // halfway between zones 1 and 2; after 100 more frames they must equal zone 2's values.
        TestScenes.Step(90);
        Near(Color.Lerp(c.colors[1], c.colors[2], 0.5f), light.color);
        Assert.Equal((c.intensities[1] + c.intensities[2]) / 2f, light.intensity, 2);
        Assert.True(Quaternion.Euler((c.rotations[1] + c.rotations[2]) / 2f) == light.transform.rotation);
        TestScenes.Step(100);
        Near(c.colors[2], light.color);
        Assert.Equal(c.intensities[2], light.intensity, 4);
        Assert.True(Quaternion.Euler(c.rotations[2]) == light.transform.rotation);
    }

    [Fact]
    public void HitsShakeTheLensOnceAndTheVolcanoAndCableHoldShakes()
    {
        Assert.Equal("", TestScenes.Load(1, ("currentLvl", 1), ("FirstPlay", 0), ("storyTellingPanel1", 1)));
        Assert.True(CameraShaker.Instance.RestPositionOffset == Lens.localPosition, "no jolt at load");
        CameraShaker.Instance.ShakeOnce(2f, 10f, 0f, 1f);
        // The one-off shake must move the lens within 10 frames and must leave it exactly at rest
        // after 51 more.
        Assert.True(Shake(10) > 0f);
        Shake(51);
        Assert.True(CameraShaker.Instance.RestPositionOffset == Lens.localPosition);
        Place(-4f, 92f);
        // At z 92 there is no shake over 30 frames but at z 95 there is, so the volcano's reach
        // ends between those two rows.
        Assert.Equal(0f, Shake(30));
        Place(-4f, 95f);
        Assert.True(Shake(30) > 0f, "the volcano shakes within its distance");

        Assert.Equal("", TestScenes.Load(1, ("currentLvl", 3), ("cityCheck", 1), ("FirstPlay", 0), ("storyTellingPanel3", 1)));
        // The start position on the level 3 load is kept, so the player can be brought back to the
        // cable later.
        Vector3 cable = Pc.transform.position;
        float fadingIn = Shake(10);
        // The peak over the next 60 frames must be more than twice the peak over the first 10.
        Assert.True(Shake(60) > 2f * fadingIn, "the cable's shake fades in");
        Place(0f, 315f);
        Assert.True(Shake(120) > 0f);
        Shake(70);
        // After the player is moved to z 315, the shake must die out and the lens must be exactly
        // at rest again.
        Assert.True(CameraShaker.Instance.RestPositionOffset == Lens.localPosition);
        Place(cable.x, cable.z);
        Assert.True(Shake(120) > 0f, "the cable shakes again when the player comes back");
    }
}
