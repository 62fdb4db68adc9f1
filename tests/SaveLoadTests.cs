/*
 * Checks saving, loading, presets and reset of the whole program, plus the separate DataManager
 * store. Program builds one fixed program through the UI and AssertProgramStands checks each part
 * of it, so a test can save, change or reset the scene, load, and call it to show that the program
 * came back. Save clicks the save button and waits out the guide message. All files are in the
 * test's own folder, which SceneTest makes the working directory, and dialog loads get their path
 * through Answer.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SaveLoadTests : SceneTest
{
    static string[] Names(string path) => Enumerable.Range(0, Find(path).transform.childCount).Select(i => Find(path).transform.GetChild(i).name).ToArray();
    static string[] Choices(string path) => Get<Dropdown>(path).options.Select(o => o.text).ToArray();
    static (string, float) Block(string path) => (Get<CommandUI>(path).GetTargetObj(), Get<CommandUI>(path).GetTargetVal());

    /// <summary>Two drones (the second named Scout, mass 20, moved), G1 of both, and Forward D2 10, Multi{Up G1 5}, Wait D1 1.</summary>
    void Program()
    {
        Do("click Canvas/ObjectPanel/AddDroneBtn", "type " + Panels + "/1/InfoPanel/Name Scout", "type " + Panels + "/1/InfoPanel/MassField 20");
        // The position is set on the transform directly, so only a save that stores it can bring
        // it back.
        Dm.droneList[1].transform.position = new Vector3(5, 2, 1);
        Do("pick " + Groups + "/0/Panel/Dropdown D1", "pick " + Groups + "/0/Panel/Dropdown D2");
        // On the empty editor ForwardMove is appended, and the Multi dropped at y 800 then lands
        // below it.
        Do("drag " + Palette + "/ForwardMoveCmdUI 1350 900", "pick " + Editor + "/0/OBJInput D2");
        // y 910 hits the Multi, so UpMove goes into its Contents and is given G1.
        Do("drag " + Palette + "/MultiCmdUI 1350 800", "drag " + Palette + "/UpMoveCmdUI 1350 910", "pick " + Editor + "/1/Contents/0/OBJInput G1");
        // y 200 appends the Wait after the Multi; only its value is slid to 1, and its target
        // stays D1.
        Do("drag " + Palette + "/WaitCmdUI 1350 200", "slide " + Editor + "/2/VALInput 1");
    }

    void AssertProgramStands()
    {
        Assert.Equal(new[] { "DRONE 1", "Scout" }, Dm.droneList.Select(d => d.GetComponent<DroneInfo>().name));
        Assert.Equal(20, Dm.droneList[1].GetComponent<DroneInfo>().mass);
        // The loaded mass must reach the movement speeds too, giving 375 at mass 20.
        Assert.Equal(375, Dm.droneList[1].GetComponent<DroneMovement>().profiles[0].movementForwardSpeed);
        // The panel's mass field must show the loaded value as text.
        Assert.Equal("20", Get<InputField>(Panels + "/1/InfoPanel/MassField").text);
        Assert.Equal(new Vector3(5, 2, 1), Dm.droneList[1].transform.position);
        Assert.Equal(new[] { "D1", "D2" }, Get<GroupUI>(Groups + "/0/Panel/Dropdown").dList);
        Assert.Equal(new[] { "ForwardMoveCmdUI", "MultiCmdUI", "WaitCmdUI" }, Names(Editor));
        Assert.Equal(("D2", 10f), Block(Editor + "/0"));
        Assert.Equal(("G1", 5f), Block(Editor + "/1/Contents/0"));
        Assert.Equal(("D1", 1f), Block(Editor + "/2"));
        // Besides the block's own reading, its target dropdown must show G1 as the selected
        // option.
        Assert.Equal("G1", Get<Dropdown>(Editor + "/1/Contents/0/OBJInput").options[Get<Dropdown>(Editor + "/1/Contents/0/OBJInput").value].text);
    }

    void Save()
    {
        Do("click Canvas/SaveBtn");
        // The guide text turns on right after the click and is off again 1.1 seconds later.
        Assert.True(Get<Animator>("Canvas/GuideTxt").bools["isOn"]);
        Assert.Equal("저장중...", Get<TMPro.TextMeshProUGUI>("Canvas/GuideTxt/Content/Description").text);
        Do("wait 1.1");
        Assert.False(Get<Animator>("Canvas/GuideTxt").bools["isOn"]);
    }

    [Fact]
    public void SaveWritesTheProgramAndItsSwarmScript()
    {
        Program();
        Save();
        // The JSON is parsed back into DataForm so the stored fields are checked rather than the
        // raw text.
        DataForm d = JsonUtility.FromJson<DataForm>(File.ReadAllText(Path.Combine(folder, "droneCoding.json")));
        Assert.Equal(new[] { "DRONE 1", "Scout" }, d.DroneData.Select(x => x.DroneName));
        Assert.Equal((20, 5f, 2f, 1f), (d.DroneData[1].DroneWeight, d.DroneData[1].X, d.DroneData[1].Y, d.DroneData[1].Z));
        // Group members are stored as drone numbers starting at 1.
        Assert.Equal(new[] { 1, 2 }, d.GroupData.Single().DroneNumbersInGroup);
        Assert.Equal(new[] { "ForwardMove", "Multi", "Wait" }, d.CommandData.Select(c => c.CommandName));
        Assert.Equal(("UpMove", "G1", 5), (d.CommandData[1].CommandsInMultiCommand[0].CommandName, d.CommandData[1].CommandsInMultiCommand[0].TargetName, d.CommandData[1].CommandsInMultiCommand[0].Value));
        // The script lists the drone count and each numbered drone's name, opens with takeoff and
        // closes with land for all drones, and writes sync 3 after each block; G1 holds every
        // drone and is written as *, D2 as 2, and the Wait of 1 as sync 1.
        Assert.Equal("scan 2\nbattery_check 20\ncorrect_ip\n1=DRONE 1\n2=Scout\n*>takeoff\nsync 3\n2>forward 10\nsync 3\n*>up 5\nsync 3\nsync 1\n*>land",
            File.ReadAllText(Path.Combine(folder, "droneCoding.txt")));
    }

    [Fact]
    public void SwarmScriptWritesAGroupOfSomeDronesByNumberWithOneSyncForItsWaitAndSyncsAfterAWholeMulti()
    {
        // Three drones and three groups: G1 gets all three drones and G2 gets D1 and D3.
        Do("click Canvas/ObjectPanel/AddDroneBtn", "click Canvas/ObjectPanel/AddDroneBtn", "click " + Groups + "/AddGroupBtn", "click " + Groups + "/AddGroupBtn");
        Do("pick " + Groups + "/0/Panel/Dropdown D1", "pick " + Groups + "/0/Panel/Dropdown D2", "pick " + Groups + "/0/Panel/Dropdown D3");
        Do("pick " + Groups + "/1/Panel/Dropdown D1", "pick " + Groups + "/1/Panel/Dropdown D3");
        // ForwardMove and UpMove both drop into the Multi; UpMove is then set to G2 while
        // ForwardMove keeps D1.
        Do("drag " + Palette + "/MultiCmdUI 1350 900", "drag " + Palette + "/ForwardMoveCmdUI 1350 960", "drag " + Palette + "/UpMoveCmdUI 1350 960");
        Do("pick " + Editor + "/0/Contents/1/OBJInput G2", "drag " + Palette + "/DownMoveCmdUI 1350 200", "pick " + Editor + "/1/OBJInput G1");
        // G3 is given only D3 before being used, and the Wait on G2 gets the value 2.
        Do("pick " + Groups + "/2/Panel/Dropdown D3", "drag " + Palette + "/WaitCmdUI 1350 200", "pick " + Editor + "/2/OBJInput G2", "slide " + Editor + "/2/VALInput 2");
        Do("drag " + Palette + "/BackwardMoveCmdUI 1350 200", "pick " + Editor + "/3/OBJInput G3");
        Save();
        // A group of some drones becomes one line per member, as G2's Up gives 1>up 5 and 3>up 5;
        // the whole Multi ends with a single sync 3, and the Wait on G2 writes one sync 2.
        Assert.Equal("scan 3\nbattery_check 20\ncorrect_ip\n1=DRONE 1\n2=DRONE 2\n3=DRONE 3\n*>takeoff\nsync 3\n" +
            "1>forward 10\n1>up 5\n3>up 5\nsync 3\n*>down 5\nsync 3\nsync 2\n3>back 10\nsync 3\n*>land", File.ReadAllText(Path.Combine(folder, "droneCoding.txt")));
    }

    [Fact]
    public void LoadRebuildsTheSavedProgramFromTheChosenFile()
    {
        Program();
        Save();
        // Reset clears the scene first, so the program can only come back from the file.
        Do("click Canvas/ResetBtn");
        Answer("click Canvas/LoadBtn", Path.Combine(folder, "droneCoding.json"));
        Do("wait 0.1");
        AssertProgramStands();
        // The loaded block's choices are rebuilt from the loaded drones and group.
        Assert.Equal(new[] { "D1", "D2", "G1" }, Choices(Editor + "/0/OBJInput"));
    }

    [Fact]
    public void ACancelledOrUnusableLoadDialogChangesNothing()
    {
        Program();
        Save();
        // A copy of the valid JSON under a .txt name must still be turned down.
        File.WriteAllText(Path.Combine(folder, "notes.txt"), File.ReadAllText(Path.Combine(folder, "droneCoding.json")));
        // An empty answer, a missing file and the .txt copy must each leave the program as it was.
        foreach (string answer in new[] { "", Path.Combine(folder, "missing.json"), Path.Combine(folder, "notes.txt") })
        {
            Answer("click Canvas/LoadBtn", answer);
            Do("wait 0.1");
            AssertProgramStands();
        }
        // The Load File prompt must appear in the captured console output.
        Assert.Contains("Load File", output.ToString());
    }

    [Fact]
    public void TheWebPagesUploadRebuildsTheProgramFromAUrl()
    {
        Program();
        Save();
        // DroneManager receives SavedFileSelected with a file URI, which must rebuild the program
        // the same way as a dialog load.
        Do("click Canvas/ResetBtn", "message DroneManager SavedFileSelected " + new Uri(Path.Combine(folder, "droneCoding.json")).AbsoluteUri, "wait 0.1");
        AssertProgramStands();
    }

    [Fact]
    public void LoadedBlocksKeepChoicesOfTheirOwn()
    {
        Program();
        Save();
        Answer("click Canvas/LoadBtn", Path.Combine(folder, "droneCoding.json"));
        // Adding a drone after the load must update the loaded block's choices as well as the
        // palette's.
        Do("wait 0.1", "click Canvas/ObjectPanel/AddDroneBtn");
        Assert.Equal(new[] { "D1", "D2", "D3", "G1" }, Choices(Editor + "/0/OBJInput"));
        Assert.Equal(new[] { "D1", "D2", "D3", "G1" }, Choices(Palette + "/0/OBJInput"));
    }

    [Fact]
    public void PresetPopupLoadsThePresetOnYesAndNothingOnNo()
    {
        Do("click Canvas/PresetBtn");
        Assert.True(Get<Animator>("Canvas/PresetPopup").bools["isOn"]);
        // No closes the popup and leaves the default single drone and an empty editor.
        Do("click Canvas/PresetPopup/NoBtn", "wait 1");
        Assert.False(Get<Animator>("Canvas/PresetPopup").bools["isOn"]);
        Assert.Single(Dm.droneList);
        Assert.Empty(Names(Editor));

        // Yes loads two drones, G1 holding both, and four top-level blocks; running them lifts D2
        // above 4 within 3 seconds.
        Do("click Canvas/PresetBtn", "click Canvas/PresetPopup/YesBtn", "wait 1.1");
        Assert.Equal(2, Dm.droneList.Count);
        Assert.Equal(new[] { "D1", "D2" }, Get<GroupUI>(Groups + "/0/Panel/Dropdown").dList);
        Assert.Equal(new[] { "UpMoveCmdUI", "MultiCmdUI", "WaitCmdUI", "DownMoveCmdUI" }, Names(Editor));
        Do("click Canvas/StartBtn", "wait 3");
        Assert.True(Dm.droneList[1].transform.position.y > 4);
    }

    [Fact]
    public void ResetLeavesOneDroneOneEmptyGroupNoBlocksAndTheDefaults()
    {
        Program();
        // A mass, a palette slider and a palette target are changed before Reset so their defaults
        // can be checked afterwards.
        Do("type " + Panels + "/0/InfoPanel/MassField 20", "slide " + Palette + "/UpMoveCmdUI/VALInput 9", "pick " + Palette + "/ForwardMoveCmdUI/OBJInput D2", "click Canvas/ResetBtn");
        Assert.Single(Dm.droneList);
        Assert.Equal(Vector3.zero, Dm.droneList[0].transform.position);
        Assert.Equal(("DRONE 1", 10f), (Dm.droneList[0].GetComponent<DroneInfo>().name, Dm.droneList[0].GetComponent<DroneInfo>().mass));
        Assert.Equal(750, Dm.droneList[0].GetComponent<DroneMovement>().profiles[0].movementForwardSpeed);
        Assert.Equal(new[] { "DroneUI" }, Names(Panels));
        // Only the first group set and AddGroupBtn remain.
        Assert.Equal(new[] { "GroupSet", "AddGroupBtn" }, Names(Groups));
        Assert.Empty(Get<GroupUI>(Groups + "/0/Panel/Dropdown").dList);
        Assert.Equal(new[] { "Add drone", "D1" }, Choices(Groups + "/0/Panel/Dropdown"));
        Assert.Empty(Names(Editor));
        // The palette UpMove slider returns to 5, and the ForwardMove block to D1 and 10.
        Assert.Equal(5, Get<Slider>(Palette + "/UpMoveCmdUI/VALInput").value);
        Assert.Equal(new[] { "D1" }, Choices(Palette + "/UpMoveCmdUI/OBJInput"));
        Assert.Equal(("D1", 10f), Block(Palette + "/ForwardMoveCmdUI"));
    }

    [Fact]
    public void GameDataLoadsTheBundledDefaultOnceAndSavesIt()
    {
        DataManager.AD = null;
        string file = Path.Combine(folder, "fg01_data.json");
        // The first load must succeed with no file present and write fg01_data.json with
        // isAdRemove false.
        Assert.True(DataManager.DataLoad());
        Assert.True(File.Exists(file));
        Assert.False(DataManager.AD.option.isAdRemove);
        // A changed clearStage must survive a save and a fresh load.
        DataManager.AD.gameData.clearStage = 3;
        Assert.True(DataManager.DataSave());
        DataManager.AD = null;
        Assert.True(DataManager.DataLoad());
        Assert.Equal(3, DataManager.AD.gameData.clearStage);
        // A cut-off JSON text and an empty file must each make DataLoad return false and stay
        // unchanged on disk.
        foreach (string damaged in new[] { "{\"stage\":[],\"gameData\":{\"clearSt", "" })
        {
            File.WriteAllText(file, damaged);
            DataManager.AD = null;
            Assert.False(DataManager.DataLoad());
            Assert.Equal(damaged, File.ReadAllText(file));
        }
    }
}
