/*
 * Checks the scene as built, before or with very few actions: the starting drone, its panel, the
 * first group and the palette defaults, and behaviours that run each frame, such as the object
 * panel toggle, the drone tag, the frame-time label, the line shader and recording playback.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests : SceneTest
{
    [Fact]
    public void SceneStartsWithDroneOneItsPanelGroupOneAndThePalette()
    {
        Assert.Single(Dm.droneList);
        Assert.Equal("DRONE 1", Get<InputField>(Panels + "/0/InfoPanel/Name").text);
        Assert.Equal("10", Get<InputField>(Panels + "/0/InfoPanel/MassField").text);
        Assert.Equal(new[] { "Add drone", "D1" }, Get<Dropdown>(Groups + "/0/Panel/Dropdown").options.Select(o => o.text));
        CommandUI[] palette = Find(Palette).GetComponentsInChildren<CommandUI>();
        Assert.Equal(Dm.cmdUIList.Select(b => b.name), palette.Select(b => b.name));
        // Every palette block except the Multi targets D1 by default.
        Assert.All(palette.Where(b => b.cT != CmdType.Multi), b => Assert.Equal("D1", b.GetTargetObj()));
        // The expected slider values follow palette order, with the Multi left out.
        Assert.Equal(new[] { 10f, 10, 10, 10, 5, 5, 10, 10, 0.5f },
            palette.Where(b => b.cT != CmdType.Multi).Select(b => b.transform.Find("VALInput").GetComponent<Slider>().value));

        Do("click " + Panels + "/0");
        // Clicking the drone's panel makes it the camera's drone.
        Assert.Equal(Dm.droneList[0], Camera.main.GetComponent<DroneCamera>().ourDrone);
    }

    [Fact]
    public void ToggleButtonMovesTheObjectPanelOffAndBackOn()
    {
        Animator panel = Get<Animator>("Canvas/ObjectPanel");
        Do("click Canvas/ObjectPanel/ToggleBtn");
        Assert.True(panel.GetCurrentAnimatorStateInfo(0).IsName("PanelOff"));
        Do("click Canvas/ObjectPanel/ToggleBtn");
        Assert.True(panel.GetCurrentAnimatorStateInfo(0).IsName("PanelOn"));
    }

    [Fact]
    public void DroneTagFacesTheCameraAndGrowsWithDistance()
    {
        Transform tag = Find("Drones/0/Canvas").transform, cam = Camera.main.transform;
        float near = tag.localScale.x;
        // Holding S for two seconds moves the camera away, and the tag must still face along the
        // camera's forward and grow over five times larger.
        Do("key S 2");
        Assert.Equal(cam.forward, tag.forward);
        Assert.True(tag.localScale.x > near * 5);
    }

    [Fact]
    public void FpsLabelShowsTheFrameTimeAtTheTargetRate()
    {
        Do("wait 2");
        // At 80 fps one frame takes 1000 / 80 = 12.5 ms, shown with the rate on the only label.
        Assert.Equal("12.5 ms (80 fps)", Assert.Single(Engine.labels));
    }

    [Fact]
    public void LineShaderIsGivenTheCameraPosition()
    {
        Do("key W 1");
        Vector4 p = Get<Renderer>("Line").sharedMaterial.vectors["_PlayerPosition"];
        Assert.Equal(Camera.main.transform.position, new Vector3(p.x, p.y, p.z));
    }

    [Fact]
    public void PlaybackReplaysTheRecordingAfterASecondAndAHalf()
    {
        Playback replay = Get<Playback>("Replay");
        // At 1.4 seconds the replay has not finished; by 1.9 it has printed its message and stands
        // at the last recorded position.
        Do("wait 1.4");
        Assert.DoesNotContain("I am done!", output.ToString());
        Do("wait 0.5");
        Assert.Contains("I am done!", output.ToString());
        Assert.Equal(replay.recording.Last(), replay.transform.position);
    }
}
