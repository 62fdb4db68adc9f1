/*
 * Builds the scene in code inside Engine.Load. Make first creates an inactive Prefabs root holding
 * templates: a drone, its list entry, a group set, a group member entry and ten command blocks. It
 * then creates the camera, the manager, the first drone, the replay, the line, and a 1920x1080
 * canvas of panels and buttons. Last, it hands these objects to DroneManager's fields. Ui places
 * each UI object by its centre in canvas coordinates, and the small helpers build on Ui and Go so
 * that most objects take one call. Copy renames each instance back to its prefab's name, which
 * keeps the paths used by Player.Find stable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code the scene that the engine would load: the camera, DroneManager, drone 1, the replay,
/// the line, the canvas and an inactive root of prefabs, with DroneManager's fields wired.
/// </summary>
public static class Scene
{
    /// <summary>
    /// This order fixes both the order of DroneManager.cmdUIList and the order of the block copies
    /// under CmdPanel. Player paths that pick a block by index depend on it.
    /// </summary>
    static readonly string[] blocks =
    {
        "ForwardMoveCmdUI", "BackwardMoveCmdUI", "LeftMoveCmdUI", "RightMoveCmdUI", "UpMoveCmdUI",
        "DownMoveCmdUI", "LeftRotateCmdUI", "RightRotateCmdUI", "MultiCmdUI", "WaitCmdUI",
    };

    public static void Build() => Engine.Load(Make);

    /// <summary>
    /// A null parent leaves the object as a scene root. SetParent with false keeps the local
    /// transform as set, rather than adjusting it to hold the world position.
    /// </summary>
    static GameObject Go(string name, GameObject parent, params Type[] types)
    {
        GameObject g = new GameObject(name, types);
        if (parent) g.transform.SetParent(parent.transform, false);
        return g;
    }

    /// <summary>A UI object centred at (x, y) on the screen.</summary>
    static GameObject Ui(string name, GameObject parent, float x, float y, float w, float h, params Type[] types)
    {
        // RectTransform is put first in the type list so the object's transform is a
        // RectTransform, which the cast below needs.
        GameObject g = Go(name, parent, types.Prepend(typeof(RectTransform)).ToArray());
        RectTransform r = (RectTransform)g.transform;
        // Position is the object's centre in world, that is canvas, coordinates, not an offset
        // from its parent.
        r.position = new Vector3(x, y);
        r.sizeDelta = new Vector2(w, h);
        return g;
    }

    static GameObject Stretched(string name, GameObject parent, params Type[] types)
    {
        // Starts at the parent's centre with zero size, and anchors spanning 0 to 1 so it covers
        // the whole parent.
        GameObject g = Ui(name, parent, parent.transform.position.x, parent.transform.position.y, 0, 0, types);
        ((RectTransform)g.transform).anchorMin = Vector2.zero;
        ((RectTransform)g.transform).anchorMax = Vector2.one;
        return g;
    }

    static GameObject Label(string name, GameObject parent, float x, float y, string text)
    {
        // Every label is 150 by 30 wherever it is placed.
        GameObject g = Ui(name, parent, x, y, 150, 30, typeof(Text));
        g.GetComponent<Text>().text = text;
        return g;
    }

    static Button Btn(string name, GameObject parent, float x, float y, string text)
    {
        // The caption is a child named "Text" at the same centre, so the path to a button's
        // caption is always its path plus "/Text".
        GameObject g = Ui(name, parent, x, y, 110, 50, typeof(Image), typeof(Button));
        Label("Text", g, x, y, text);
        return g.GetComponent<Button>();
    }

    /// <summary>
    /// Both entryState and the current state start at entry. With the default empty entry, Look
    /// prints no state. Each pair in the table maps a trigger name to the state it leads to.
    /// </summary>
    static Animator Anim(GameObject g, string entry = "", params (string trigger, string state)[] table)
    {
        Animator a = g.AddComponent<Animator>();
        a.entryState = a.state = entry;
        foreach (var (trigger, state) in table) a.transitions[trigger] = state;
        return a;
    }

    static GameObject Copy(GameObject prefab, GameObject parent)
    {
        // Instantiate is followed by a rename so the copy carries exactly the prefab's name and
        // can be found by that name.
        GameObject g = UnityEngine.Object.Instantiate(prefab, parent.transform);
        g.name = prefab.name;
        return g;
    }

    static void Make()
    {
        GameObject prefabs = Go("Prefabs", null);
        // The templates live under this inactive root. Copies of them are placed under other,
        // active parents.
        prefabs.SetActive(false);

        GameObject drone = Go("Drone", prefabs, typeof(DroneMovement), typeof(DroneInfo), typeof(DronePropelers));
        GameObject tag = Go("Canvas", drone, typeof(DroneTagCtrl));
        tag.transform.localPosition = new Vector3(0, 1, 0);
        // The drone's tag label text "D1" matches the single option of each block's OBJInput
        // below.
        Go("Text", Go("IDLabel", tag), typeof(Text)).GetComponent<Text>().text = "D1";

        GameObject droneUI = Ui("DroneUI", prefabs, 0, 0, 300, 120, typeof(Image), typeof(Button));
        GameObject info = Ui("InfoPanel", droneUI, 0, 0, 300, 120);
        Ui("Name", info, -60, 35, 160, 30, typeof(InputField)).GetComponent<InputField>().text = "DRONE 1";
        Ui("MassField", info, 90, 35, 80, 30, typeof(InputField)).GetComponent<InputField>().text = "10";
        Label("X", info, -100, -5, "X: 0");
        Label("Y", info, 0, -5, "Y: 0");
        Label("Z", info, 100, -5, "Z: 0");
        // Delete starts locked on the drone entry template, and so on every copy of it.
        Btn("DelBtn", info, 100, -40, "Delete").interactable = false;

        GameObject groupSet = Ui("GroupSet", prefabs, 0, 0, 300, 130);
        GameObject panel = Ui("Panel", groupSet, 0, 45, 300, 40);
        Label("Text", panel, -110, 45, "G1");
        GameObject dropdown = Ui("Dropdown", panel, 10, 45, 160, 30, typeof(Dropdown), typeof(GroupUI));
        // The group dropdown starts with one option, "Add drone".
        dropdown.GetComponent<Dropdown>().options.Add(new Dropdown.OptionData { text = "Add drone" });
        Btn("Button", panel, 120, 45, "X");
        // The grid cells are 100 by 30, the same size as the GroupDroneInfo entry built next, so
        // each member entry fills one cell.
        Ui("GroupList", groupSet, 0, -20, 300, 90, typeof(GridLayoutGroup)).GetComponent<GridLayoutGroup>().cellSize = new Vector2(100, 30);

        GameObject groupDroneInfo = Ui("GroupDroneInfo", prefabs, 0, 0, 100, 30);
        Label("Text", groupDroneInfo, -15, 0, "D1");
        Btn("Button", groupDroneInfo, 35, 0, "X");

        // Block is a local function, so it can be used here before its declaration. The resulting
        // array holds the templates under Prefabs, not the copies shown in CmdPanel.
        GameObject[] cmdUIList = blocks.Select(Block).ToArray();
        GameObject Block(string name)
        {
            GameObject b = Ui(name, prefabs, 0, 0, 300, 60, typeof(Image), typeof(CommandUI));
            CommandUI c = b.GetComponent<CommandUI>();
            // The type comes from the name. "MultiCmdUI" gives Multi, "WaitCmdUI" gives Wait, any
            // name containing "Rotate" gives Rotate, and the remaining six give Movement.
            c.cT = name == "MultiCmdUI" ? CmdType.Multi : name == "WaitCmdUI" ? CmdType.Wait
                : name.Contains("Rotate") ? CmdType.Rotate : CmdType.Movement;
            // Each block gets a DoAnim child covering the block, with an Animator that has no
            // entry state or transitions.
            Anim(Stretched("DoAnim", b));
            // The caption drops the "CmdUI" suffix, so "LeftRotateCmdUI" shows "LeftRotate".
            Label("Text", b, -110, 0, name.Replace("CmdUI", ""));
            if (c.cT == CmdType.Multi)
            {
                // The top padding of 60 equals the block's height, so blocks placed in Contents
                // stack below the Multi block's own header row.
                Stretched("Contents", b, typeof(VerticalLayoutGroup)).GetComponent<VerticalLayoutGroup>().padding.top = 60;
                // Multi blocks return early, so only the other nine blocks get an object dropdown
                // and a value slider.
                return b;
            }
            Ui("OBJInput", b, 0, 0, 80, 40, typeof(Dropdown)).GetComponent<Dropdown>().options.Add(new Dropdown.OptionData { text = "D1" });
            Ui("VALInput", b, 95, 0, 100, 40, typeof(Slider)).GetComponent<Slider>().value =
                name == "UpMoveCmdUI" || name == "DownMoveCmdUI" ? 5 : name == "WaitCmdUI" ? 0.5f : 10;
            return b;
        }

        GameObject cam = Go("Main Camera", null, typeof(Camera), typeof(DroneCamera));
        // The MainCamera tag marks this object as the main camera for code that looks the camera
        // up by tag.
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 3, -10);

        // Look prints Engine.labels for this object because of the frame_count component it
        // carries.
        GameObject manager = Go("DroneManager", null, typeof(DroneManager), typeof(frame_count));
        GameObject drones = Go("Drones", null);
        // The scene starts with one drone, a copy under Drones. This copy, not the prefab, is what
        // droneList holds.
        GameObject drone1 = Copy(drone, drones);

        Go("Replay", null, typeof(Playback)).GetComponent<Playback>().recording =
            new List<Vector3> { new Vector3(0, 0, 5), new Vector3(0, 1, 5), new Vector3(1, 2, 5), new Vector3(2, 2, 5) };
        GameObject line = Go("Line", null, typeof(Renderer), typeof(LineRendererShader));
        line.GetComponent<Renderer>().sharedMaterial = new Material { name = "LineMaterial" };

        // The canvas is 1920 by 1080 with its centre at (960, 540), so the canvas spans x from 0
        // to 1920 and y from 0 to 1080.
        GameObject canvas = Ui("Canvas", null, 960, 540, 1920, 1080);
        GameObject objectPanel = Ui("ObjectPanel", canvas, 1800, 540, 320, 1080);
        GameObject toggle = Ui("ToggleBtn", objectPanel, 1620, 540, 30, 80, typeof(Image), typeof(Button), typeof(UIToggleBtnCtrl));
        // This is the only listener Make wires directly. The other buttons are handed to
        // DroneManager below.
        toggle.GetComponent<Button>().onClick.AddListener(toggle.GetComponent<UIToggleBtnCtrl>().OnClick);
        GameObject objectList = Ui("ObjectList", objectPanel, 1800, 580, 300, 900, typeof(VerticalLayoutGroup));
        objectList.GetComponent<VerticalLayoutGroup>().spacing = 10;
        // One entry in the object list, matching the single drone copy in Drones.
        Copy(droneUI, objectList);
        Button addDrone = Btn("AddDroneBtn", objectPanel, 1800, 70, "Add drone");

        GameObject ui = Ui("UI", canvas, 960, 540, 1920, 1080);
        GameObject panels = Ui("Panels", ui, 400, 700, 300, 600);
        GameObject cmdPanel = Ui("CmdPanel", panels, 400, 700, 300, 600, typeof(Image), typeof(VerticalLayoutGroup));
        foreach (GameObject b in cmdUIList) Copy(b, cmdPanel);
        GameObject groupPanel = Ui("GroupPanel", panels, 400, 700, 300, 600, typeof(Image), typeof(VerticalLayoutGroup));
        groupPanel.GetComponent<VerticalLayoutGroup>().spacing = 10;
        // Locks the "X" button of the one group copy in GroupPanel. dm.groupSet still refers to
        // the unlocked template.
        Copy(groupSet, groupPanel).transform.Find("Panel/Button").GetComponent<Button>().interactable = false;
        Button addGroup = Btn("AddGroupBtn", groupPanel, 400, 400, "Add group");
        GameObject editor = Ui("BlockEditor", ui, 1350, 550, 700, 900);
        // The editor content gets its own Canvas and GraphicRaycaster. It becomes
        // DroneManager.cmdEditor.
        GameObject content = Ui("Content", Ui("Viewport", editor, 1350, 550, 700, 900), 1350, 550, 700, 900,
            typeof(Canvas), typeof(GraphicRaycaster), typeof(VerticalLayoutGroup));
        // CmdPanel was made before GroupPanel. Moving it last makes it child index 1 under Panels,
        // after GroupPanel.
        cmdPanel.transform.SetAsLastSibling();

        // The top bar buttons share y = 1040. The five on the right are spaced 120 apart in x.
        Button cmdSet = Btn("CmdSetBtn", canvas, 320, 1040, "Commands");
        Button groupSetBtn = Btn("GroupSetBtn", canvas, 480, 1040, "Groups");
        Button start = Btn("StartBtn", canvas, 1050, 1040, "Start");
        Button save = Btn("SaveBtn", canvas, 1170, 1040, "Save");
        Button load = Btn("LoadBtn", canvas, 1290, 1040, "Load");
        Button reset = Btn("ResetBtn", canvas, 1410, 1040, "Reset");
        Button preset = Btn("PresetBtn", canvas, 1530, 1040, "Preset");
        GameObject camToggle = Ui("CamToggle", canvas, 100, 60, 200, 50);
        Button camBtn = Btn("CamBtn", camToggle, 60, 60, "Camera");
        Label("Text", camToggle, 150, 60, "FreeCam");
        Animator deletePanel = Anim(Ui("DeletePanel", canvas, 400, 540, 800, 1080));
        Animator camZoom = Anim(Ui("CamZoom", canvas, 960, 540, 1920, 1080));
        // The zoom animator starts disabled, which Look shows as "(disabled)".
        camZoom.enabled = false;
        GameObject guide = Ui("GuideTxt", canvas, 960, 540, 600, 120);
        // The guide text sits at GuideTxt/Content/Description and is a TextMeshProUGUI, not a
        // Text.
        Ui("Description", Ui("Content", guide, 960, 540, 600, 120), 960, 540, 600, 120, typeof(TextMeshProUGUI));
        GameObject popup = Ui("PresetPopup", canvas, 960, 540, 600, 300);
        Button yes = Btn("YesBtn", popup, 860, 480, "Yes");
        Button no = Btn("NoBtn", popup, 1060, 480, "No");

        DroneManager dm = manager.GetComponent<DroneManager>();
        // DroneManager gets the editor content, the group template, the panels and every button,
        // so its own code can reach them without searching.
        dm.cmdEditor = content;
        dm.groupSet = groupSet;
        dm.groupDroneInfoForm = groupDroneInfo;
        dm.cmdAndGroupPanels = new List<GameObject> { cmdPanel, groupPanel };
        dm.addGroupBtn = addGroup;
        dm.addDroneBtn = addDrone;
        dm.srtBtn = start;
        dm.saveBtn = save;
        dm.loadBtn = load;
        dm.resetBtn = reset;
        dm.presetBtn = preset;
        dm.camBtn = camBtn;
        dm.cmdSetBtn = cmdSet;
        dm.groupSetBtn = groupSetBtn;
        dm.presetPUYESBtn = yes;
        dm.presetPUNOBtn = no;
        dm.drone1Prefab = drone;
        dm.drone1UIPrefab = droneUI;
        dm.dListObj = drones;
        dm.objectPanelUI = objectList;
        dm.cmdUIList = cmdUIList;
        dm.droneList = new List<GameObject> { drone1 };
        dm.deletePanel = deletePanel;
        // The object panel animator starts in PanelOn, with triggers On and Off. The other
        // animators below start with no state and no transitions.
        dm.objPanel = Anim(objectPanel, "PanelOn", ("On", "PanelOn"), ("Off", "PanelOff"));
        dm.blockPanel = Anim(editor);
        dm.camZoom = camZoom;
        dm.guideTxt = Anim(guide);
        dm.presetPUUI = Anim(popup);
        // Runs after every UI object exists, so the canvases update once with the complete layout.
        Canvas.ForceUpdateCanvases();
    }
}
