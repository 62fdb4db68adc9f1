/*
 * Runs a block-based drone programming scene as a Unity singleton: it wires the editor's buttons,
 * turns the blocks under cmdEditor into Commands and plays them one block at a time in a
 * coroutine, and writes drones, groups and blocks to a JSON file plus a text swarm script. A
 * block's kind is its GameObject name with the last five characters dropped. Targets are tags such
 * as D3 or G2, whose number after the first letter is one-based. droneList, the children of
 * dListObj and the children of objectPanelUI stay aligned by index, and ClearAll keeps index 0.
 * Loaders clear first, then rebuild drones, groups and blocks in that order, so the target choices
 * exist before blocks are filled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DroneManager : MonoBehaviour
{
    /// <summary>
    /// Playback phase: DoCommand sets cState to IsRunning each time it starts a block.
    /// </summary>
    public enum CmdState : int
    {
        Idle,
        IsRunning,
        Done,
    }

    /// <summary>
    /// Answer from the preset popup: PresetPopupLoad resets it to Wait and polls every frame until
    /// the Yes or No button listener sets it.
    /// </summary>
    public enum PopupCtrl : int
    {
        Wait,
        Yes, No,
    }

    //디버깅용 함수
    private static void TextDownloader(string str, string fn)
    {
    }

    //디버깅용 함수
    private static void TextUploaderCaptureClick()
    {
    }

    //Static Singleton Pattern
    private static DroneManager dm;
    /// <summary>
    /// Drone objects in order: index i is drone number i + 1, matching its D tag and ID label.
    /// ClearAll keeps only index 0.
    /// </summary>
    public List<GameObject> droneList = new List<GameObject>();
    /// <summary>
    /// Rebuilt from the editor by MakeCmdList on each run, with one entry per top-level block in
    /// editor order; group and Multi blocks each become a single MultiCommand.
    /// </summary>
    public List<Commands> commandList = new List<Commands>();

    /// <summary>
    /// Finds the scene's DroneManager with FindObjectOfType on first use and caches it in dm; when
    /// none is active it logs an error and returns null.
    /// </summary>
    public static DroneManager Instance
    {
        get
        {
            if (!dm)
            {
                dm = (DroneManager)FindObjectOfType(typeof(DroneManager));

                if (!dm)
                    Debug.LogError("There's no Active DroneManager Object");
            }
            return dm;
        }
    }

    //UI management Field
    public GameObject cmdEditor;
    public GameObject groupSet;
    public GameObject groupDroneInfoForm;
    /// <summary>
    /// Index 0 is the command palette, whose first block's OBJInput options are copied into loaded
    /// blocks; index 1 is the group panel, whose last child is not a group, so the group count is
    /// childCount - 1.
    /// </summary>
    public List<GameObject> cmdAndGroupPanels;
    public Button addGroupBtn;
    public Button addDroneBtn;
    public Button srtBtn;
    public Button saveBtn;
    public Button loadBtn;
    public Button resetBtn;
    public Button presetBtn;
    public Button camBtn;
    public Button cmdSetBtn;
    public Button groupSetBtn;
    public Button presetPUYESBtn;
    public Button presetPUNOBtn;
    public GameObject drone1Prefab;
    public GameObject drone1UIPrefab;
    public GameObject dListObj;
    public GameObject objectPanelUI;
    /// <summary>
    /// Block prefabs by slot as the loaders use them: 0 to 7 are the moves and rotations, 8 is the
    /// Multi block and 9 is Wait.
    /// </summary>
    public GameObject[] cmdUIList;
    /// <summary>
    /// Drones that have finished the running block. DoCommand resets it to 0, and OnScriptStart
    /// moves on once it reaches cmdDroneCnt.
    /// </summary>
    public int cmdDoneCnt;
    /// <summary>
    /// Distinct drones the running block drives, as counted by GetCommandDroneCnt.
    /// </summary>
    public int cmdDroneCnt;
    public Animator deletePanel;
    public Animator objPanel;
    public Animator blockPanel;
    public Animator camZoom;
    public Animator guideTxt;
    public Animator presetPUUI;

    /// <summary>
    /// Index of the next block to run. DoCommand post-increments it, so while a block runs it
    /// points one past that block.
    /// </summary>
    int cmdIdx;
    /// <summary>
    /// Number of blocks to play. OnScriptStart sets it to commandList.Count after MakeCmdList has
    /// set it to the editor's child count.
    /// </summary>
    int cmdCnt;
    /// <summary>
    /// Set by DoCommand once cmdIdx reaches cmdCnt, which ends the wait loop in OnScriptStart.
    /// </summary>
    bool isAllCmdDone = false;
    PopupCtrl isPresetLoad = PopupCtrl.Wait;
    string loadPath;

    //script runner
    public CmdState cState = CmdState.Idle;
    /// <summary>
    /// Holds the playback coroutine that the start button launches.
    /// </summary>
    IEnumerator runScript;

    private string downPath = "droneCoding.json";

    /// <summary>
    /// Caches the singleton through Instance and caps the frame rate at 80.
    /// </summary>
    void Awake()
    {
        if (!dm)
        {
            dm = DroneManager.Instance;
        }
        Application.targetFrameRate = 80;
    }

    /// <summary>
    /// Hooks up every Button field and the first drone's name and mass fields, then sets the file
    /// browser's filters. The first drone and its panel entry must already be in the scene, because
    /// droneList[0] and objectPanelUI's child 0 are read here.
    /// </summary>
    void Start()
    {
        objectPanelUI.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(delegate ()
        {
            // Clicking the first drone's panel entry makes the camera follow it.
            Camera.main.GetComponent<DroneCamera>().ourDrone = droneList[0];
        });
        srtBtn.onClick.AddListener(delegate ()
        {
            // A new enumerator is created on each press, because a finished iterator cannot be
            // replayed.
            runScript = OnScriptStart();
            StartCoroutine(runScript);
        });
        camBtn.onClick.AddListener(delegate ()
        {
            ToggleCam();
        });
        resetBtn.onClick.AddListener(delegate ()
        {
            ClearAll();
        });
        addGroupBtn.onClick.AddListener(delegate ()
        {
            AddGroup();
        });
        addDroneBtn.onClick.AddListener(delegate ()
        {
            AddNewDrone();
        });
        cmdSetBtn.onClick.AddListener(delegate ()
        {
            // The tab buttons pass 1 for the command palette and 2 for the group panel.
            ChangePanel(1);
        });
        groupSetBtn.onClick.AddListener(delegate ()
        {
            ChangePanel(2);
        });
        presetBtn.onClick.AddListener(delegate ()
        {
            // The preset button only opens the popup; the Yes and No listeners below answer it
            // through isPresetLoad.
            StartCoroutine(PresetPopupLoad());
        });
        presetPUYESBtn.onClick.AddListener(delegate ()
        {
            isPresetLoad = PopupCtrl.Yes;
        });
        presetPUNOBtn.onClick.AddListener(delegate ()
        {
            isPresetLoad = PopupCtrl.No;
        });
        saveBtn.onClick.AddListener(delegate ()
        {
            StartCoroutine(SaveAsFile(Application.dataPath));
        });

        objectPanelUI.transform.GetChild(0).Find("InfoPanel/Name").GetComponent<InputField>().onEndEdit.AddListener((string a) =>
        {
            droneList[0].GetComponent<DroneInfo>().name = objectPanelUI.transform.GetChild(0).Find("InfoPanel/Name").GetComponent<InputField>().text;
        });

        objectPanelUI.transform.GetChild(0).Find("InfoPanel/MassField").GetComponent<InputField>().onEndEdit.AddListener((string a) =>
        {
            // float.Parse throws on text that is not a number. Speed is inversely proportional to
            // mass: mass 10 gives a forward speed of 750 and a side speed of 450.
            droneList[0].GetComponent<DroneInfo>().mass = float.Parse(objectPanelUI.transform.GetChild(0).Find("InfoPanel/MassField").GetComponent<InputField>().text);

            // Only the active movement profile, chosen by _profileIndex, is changed.
            droneList[0].GetComponent<DroneMovement>().profiles[droneList[0].GetComponent<DroneMovement>()._profileIndex].movementForwardSpeed = 7500.0f / droneList[0].GetComponent<DroneInfo>().mass;
            droneList[0].GetComponent<DroneMovement>().profiles[droneList[0].GetComponent<DroneMovement>()._profileIndex].sideMovementSpeed = 4500.0f / droneList[0].GetComponent<DroneInfo>().mass;
        });

        // Gives the first drone a default name when none is set.
        if (droneList[0].GetComponent<DroneInfo>().name == "")
        {
            droneList[0].GetComponent<DroneInfo>().name = "DRONE 1";
        }

        // The browser shows JSON files by default, hides the listed extensions and offers a quick
        // link to the Users folder.
        SimpleFileBrowser.FileBrowser.SetFilters(true, new SimpleFileBrowser.FileBrowser.Filter("Json File", ".json"));
        SimpleFileBrowser.FileBrowser.SetDefaultFilter(".json");
        SimpleFileBrowser.FileBrowser.SetExcludedExtensions(".lnk", ".tmp", ".zip", ".rar", ".exe");
        SimpleFileBrowser.FileBrowser.AddQuickLink("Users", @"C:\Users", null);

        loadBtn.onClick.AddListener(delegate ()
        {
            LoadEvent();
        });
    }
    /// <summary>
    /// Plays the program. It locks the buttons and rebuilds commandList, then dims the panels and
    /// zooms the camera. After a 0.5 s pause it runs blocks through DoCommand: each time the done
    /// count reaches the block's drone count, it turns off that block's highlight, waits 0.5 s and
    /// starts the next. When DoCommand reports the end, it waits for effects, restores the panels
    /// and camera, unlocks the buttons and rebinds the block animators.
    /// </summary>
    public IEnumerator OnScriptStart()
    {
        BtnGroupOff();
        MakeCmdList();

         //command가 없으면 리턴
        if (commandList.Count == 0)
        {
            // The buttons were locked above, so an empty program has to unlock them before
            // leaving.
            BtnGroupOn();
            yield break;
        }

        //블럭을 시작하면 배경과 명령 콘솔을 잠시 비활성화
        objPanel.SetBool("isOn", true);
        blockPanel.SetBool("isOn", true);

        //처음 명령 블럭을 시작할 때 카메라 줌이 나옴
        camZoom.enabled = true;
        // The zoom animator is enabled only for the run and disabled again at the end.
        camZoom.SetBool("isOn", true);

        //여러 드론이 동시에 동작하는 경우가 싱크가 안맞는 문제가 발생하여
        //cmdDroneCnt와 cmdDoneCnt를 만들어 해결
        cmdDroneCnt = 0;
        // Cleared so that a previous run's finished flag cannot end this loop at once.
        isAllCmdDone = false;

        // Playback starts at the first block; DoCommand reads cmdIdx and then advances it.
        cmdIdx = 0;

        // Uses the number of commands actually built, so DoCommand stops at the end of
        // commandList.
        cmdCnt = commandList.Count;

        //대기 및 상태 준비
        yield return new WaitForSeconds(0.5f);

        //명령블럭 시작
        DoCommand();

        // Example: a Multi block that drives drones 1 and 2 sets cmdDroneCnt to 2, and the loop
        // keeps yielding until cmdDoneCnt reaches 2. A block with a drone count of 0 passes at the
        // first check.
        while (!isAllCmdDone)
        {
            // The completion check runs once per physics step.
            yield return new WaitForFixedUpdate();

            //한 블럭이 동시에 처리되는 드론의 수가 0보다 많고
            //동시에 처리되는 드론의 수와 완료된 드론의 수가 같다면
            //완료된 것이므로 카운터를 초기화하고 다음 블럭을 실행
            if (cmdDroneCnt <= cmdDoneCnt)
            {
                //cmdIdx가 0이 아니면 명령 블럭 비활성화
                if (cmdIdx != 0)
                {
                    // cmdIdx already points past the finished block, so cmdIdx - 1 is the block
                    // whose DoAnim highlight is switched off.
                    cmdEditor.transform.GetChild(cmdIdx - 1).Find("DoAnim").GetComponent<Animator>().SetBool("isOn", false);
                }

                //다음 명령 블럭 실행전 대기 후 실행
                yield return new WaitForSeconds(0.5f);
                // After the last block, this call only sets isAllCmdDone, which ends the loop.
                DoCommand();
            }
        }


        //이펙트 초기화를 위해 대기
        yield return new WaitForSeconds(2.0f);

        //배경고 명령 콘솔을 다시 활성화
        objPanel.SetBool("isOn", false);
        blockPanel.SetBool("isOn", false);
        camZoom.SetBool("isOn", false);

        //초기화 대기
        yield return new WaitForSeconds(1.0f);

        //버튼 그룹 다시 활성화 및 명령 블럭의 애니메이터 초기화
        BtnGroupOn();
        BlockAnimRest();
        // Disabled after the zoom-out so the animator stays idle until the next run.
        camZoom.enabled = false;
    }

    /// <summary>
    /// Starts the block at cmdIdx. It resets the done count, gets the number of drones that must
    /// report done, lights the DoAnim animator of the editor child at the same index, executes the
    /// command and advances cmdIdx. The highlight uses that shared index, so commandList must hold
    /// one command per editor block in the same order. Past the last block it only flags
    /// completion.
    /// </summary>
    void DoCommand()
    {
        //모든 명령이 끝났다면 루틴을 종료
        if (cmdIdx >= cmdCnt)
        {
            isAllCmdDone = true;
            return;
        }

        // Marked as running before the block's command is executed.
        cState = CmdState.IsRunning;

        //드론의 대수를 비교하기 위해 초기화
        cmdDoneCnt = 0;

        //commandList의 끝에 도달하면 목표치는 0이 되고, 이 조건문에 걸리지 않는다
        if (cmdIdx < cmdCnt)
        {
            //자동으로 명령이 종료되는 조건을 위해 동시에 실행되는 드론의 대수를 구한다
            cmdDroneCnt = GetCommandDroneCnt(commandList[cmdIdx]);
        }

        //애니메이터를 작동시킨다
        cmdEditor.transform.GetChild(cmdIdx).Find("DoAnim").GetComponent<Animator>().SetBool("isOn", true);

        //명령 처리
        commandList[cmdIdx++].Execute();
    }

    /// <summary>
    /// Rebinds every animator under the editor, including those inside Multi blocks, so each
    /// highlight returns to its default state after a run.
    /// </summary>
    public void BlockAnimRest()
    {
        //블럭의 애니메이터를 초기화
        Animator[] bAnims = cmdEditor.transform.GetComponentsInChildren<Animator>();

        foreach (Animator anim in bAnims)
        {
            anim.Rebind();
        }
    }

    /// <summary>
    /// Counts the drones a command waits on. For a Multi command it is the number of distinct tgIdx
    /// values among the inner commands, so inner targets 1, 2, 2 give 2. Any other command counts
    /// as 1. The local set hides the droneList field inside this method.
    /// </summary>
    int GetCommandDroneCnt(Commands c)
    {
        //같은 목표가 두번 중복되면 안되므로 셋을 이용
        SortedSet<int> droneList = new SortedSet<int>();

        //명령이 Multi일 때만, 내장된 명령에서 목표가 중복되는지 확인해야 한다
        if (c.cN == CmdName.Multi)
        {
            MultiCommand m = c as MultiCommand;

            for (int i = 0; i < m.cmds.Count; i++)
            {
                droneList.Add(m.cmds[i].tgIdx);
            }

            //중복되는게 없다면 목표의 대수가 곧 명령의 대수
            return droneList.Count;
        }
        else
        {
            //Multi가 아닐 때에는 명령 1개당 드론이 1대치
            return 1;
        }
    }

    /// <summary>
    /// Parses everything after the first character of a tag, so D3 gives 3; a non-numeric remainder
    /// throws FormatException.
    /// </summary>
    int DroneNum(string tag)
    {
        return Int32.Parse(tag.Substring(1));
    }

    /// <summary>
    /// Returns the drone numbers of the group whose GroupNumber equals the given number. If the
    /// group holds as many drones as exist, it returns a single element, 0.
    /// makeTelloCmdData reads that single element as "all drones". With no matching group the list
    /// is empty and nothing is emitted for it.
    /// </summary>
    List<int> DroneGroupNum(DataForm d, int groupNum)
    {
        // Stays empty when no group carries groupNum.
        List<int> droneGroupList = new List<int>();

        for (int i = 0; i < d.GroupData.Count; i++)
        {
            // groupNum is compared with GroupNumber, which SaveGroupData numbers from 1 in panel
            // order.
            if (groupNum == d.GroupData[i].GroupNumber)
            {
                if (droneList.Count == d.GroupData[i].DroneNumbersInGroup.Count)
                {
                    droneGroupList.Add(0);
                    break;
                }
                // Returns the group's own list as a reference, so callers must not change it.
                droneGroupList = d.GroupData[i].DroneNumbersInGroup;
                break;
            }
        }

        return droneGroupList;
    }

    /// <summary>
    /// Walks the top-level blocks in editor order and appends tuples to d through makeTelloCmdData.
    /// Each tuple holds the drone number, an action word, the value, a group marker and the
    /// inner-block count of the enclosing Multi. The marker is 0 for all drones, -1 for one drone,
    /// or otherwise the group size. The inner-block count is 1 for a plain block. Returns the same
    /// list d.
    /// </summary>
    List<(int, string, float, int, int)> SaveTelloCmdData(DataForm df, List<(int, string, float, int, int)> d, int cC)
    {
        string blockCmd;
        string blockData;

        for (int i = 0; i < cC; i++)
        {
            CommandUI cUI = cmdEditor.transform.GetChild(i).GetComponent<CommandUI>();
            blockCmd = cUI.name;
            // Dropping the last five characters of the name leaves the CmdName text that is
            // compared below.
            blockCmd = blockCmd.Substring(0, blockCmd.Length - 5);
            if (blockCmd == CmdName.Multi.ToString())
            {
                int multiCnt = cUI.transform.Find("Contents").childCount;

                for (int j = 0; j < multiCnt; j++)
                {
                    CommandUI iUI = cUI.transform.Find("Contents").GetChild(j).GetComponent<CommandUI>();
                    blockData = iUI.name;
                    blockData = blockData.Substring(0, blockData.Length - 5);
                    // Each inner block carries the Multi's inner count, so MakeTelloFile can count
                    // steps and add a sync line once the whole Multi is written.
                    makeTelloCmdData(df, d, blockData, iUI, multiCnt);
                }
            }
            else
            {
                makeTelloCmdData(df, d, blockCmd, cUI, 1);
            }
        }

        return d;
    }
    /// <summary>
    /// Turns one block into tuples. A G target expands through DroneGroupNum into one tuple per
    /// member, and a D target gives one tuple with marker -1. Moves map to forward, back, left,
    /// right, up and down, rotations to ccw and cw, and Wait to sync. A kind or target letter that
    /// is not matched adds nothing. Returns d.
    /// </summary>
    List<(int, string, float, int, int)> makeTelloCmdData(DataForm df, List<(int, string, float, int, int)> d, string subS, CommandUI cmd, int multi)
    {
        // The first character of the target tag chooses between the group and single-drone paths.
        if (cmd.GetTargetObj().Substring(0, 1) == "G")
        {
            // The number after G is the one-based group number that DroneGroupNum matches.
            List<int> groupDrones = DroneGroupNum(df, int.Parse(cmd.GetTargetObj().Substring(1)));

            for (int i = 0; i < groupDrones.Count; i++)
            {
                // A single element 0, which no drone number equals, is the "whole group is every
                // drone" marker from DroneGroupNum. It is emitted once with drone 0 and Item4 0, so
                // MakeTelloFile writes it with "*>".
                if (groupDrones[i] == 0 && groupDrones.Count == 1)
                {
                    if (subS == CmdName.ForwardMove.ToString())
                    {
                        d.Add((0, "forward", cmd.GetTargetVal(), 0, multi));
                    }
                    else if (subS == CmdName.BackwardMove.ToString())
                    {
                        d.Add((0, "back", cmd.GetTargetVal(), 0, multi));
                    }
                    else if (subS == CmdName.LeftMove.ToString())
                    {
                        d.Add((0, "left", cmd.GetTargetVal(), 0, multi));
                    }
                    else if (subS == CmdName.RightMove.ToString())
                    {
                        d.Add((0, "right", cmd.GetTargetVal(), 0, multi));
                    }
                    else if (subS == CmdName.UpMove.ToString())
                    {
                        d.Add((0, "up", cmd.GetTargetVal(), 0, multi));
                    }
                    else if (subS == CmdName.DownMove.ToString())
                    {
                        d.Add((0, "down", cmd.GetTargetVal(), 0, multi));
                    }
                    else if (subS == CmdName.LeftRotate.ToString())
                    {
                        d.Add((0, "ccw", cmd.GetTargetVal(), 0, multi));
                    }
                    else if (subS == CmdName.RightRotate.ToString())
                    {
                        d.Add((0, "cw", cmd.GetTargetVal(), 0, multi));
                    }
                    else if (subS == CmdName.Wait.ToString())
                    {
                        d.Add((0, "sync", cmd.GetTargetVal(), 0, multi));
                    }
                }
                else
                {
                    if (subS == CmdName.ForwardMove.ToString())
                    {
                        // Item4 carries the group size so MakeTelloFile writes these tuples as one
                        // batch. Example: members [2, 4] moving forward 30 give (2, forward, 30,
                        // 2, m) and (4, forward, 30, 2, m).
                        d.Add((groupDrones[i], "forward", cmd.GetTargetVal(), groupDrones.Count, multi));
                    }
                    else if (subS == CmdName.BackwardMove.ToString())
                    {
                        d.Add((groupDrones[i], "back", cmd.GetTargetVal(), groupDrones.Count, multi));
                    }
                    else if (subS == CmdName.LeftMove.ToString())
                    {
                        d.Add((groupDrones[i], "left", cmd.GetTargetVal(), groupDrones.Count, multi));
                    }
                    else if (subS == CmdName.RightMove.ToString())
                    {
                        d.Add((groupDrones[i], "right", cmd.GetTargetVal(), groupDrones.Count, multi));
                    }
                    else if (subS == CmdName.UpMove.ToString())
                    {
                        d.Add((groupDrones[i], "up", cmd.GetTargetVal(), groupDrones.Count, multi));
                    }
                    else if (subS == CmdName.DownMove.ToString())
                    {
                        d.Add((groupDrones[i], "down", cmd.GetTargetVal(), groupDrones.Count, multi));
                    }
                    else if (subS == CmdName.LeftRotate.ToString())
                    {
                        d.Add((groupDrones[i], "ccw", cmd.GetTargetVal(), groupDrones.Count, multi));
                    }
                    else if (subS == CmdName.RightRotate.ToString())
                    {
                        d.Add((groupDrones[i], "cw", cmd.GetTargetVal(), groupDrones.Count, multi));
                    }
                    else if (subS == CmdName.Wait.ToString())
                    {
                        d.Add((groupDrones[i], "sync", cmd.GetTargetVal(), groupDrones.Count, multi));
                    }
                }
            }
        }
        else if (cmd.GetTargetObj().Substring(0, 1) == "D")
        {
            if (subS == CmdName.ForwardMove.ToString())
            {
                // Marker -1 tells MakeTelloFile to prefix the line with this drone's number alone.
                d.Add((DroneNum(cmd.GetTargetObj()), "forward", cmd.GetTargetVal(), -1, multi));
            }
            else if (subS == CmdName.BackwardMove.ToString())
            {
                d.Add((DroneNum(cmd.GetTargetObj()), "back", cmd.GetTargetVal(), -1, multi));
            }
            else if (subS == CmdName.LeftMove.ToString())
            {
                d.Add((DroneNum(cmd.GetTargetObj()), "left", cmd.GetTargetVal(), -1, multi));
            }
            else if (subS == CmdName.RightMove.ToString())
            {
                d.Add((DroneNum(cmd.GetTargetObj()), "right", cmd.GetTargetVal(), -1, multi));
            }
            else if (subS == CmdName.UpMove.ToString())
            {
                d.Add((DroneNum(cmd.GetTargetObj()), "up", cmd.GetTargetVal(), -1, multi));
            }
            else if (subS == CmdName.DownMove.ToString())
            {
                d.Add((DroneNum(cmd.GetTargetObj()), "down", cmd.GetTargetVal(), -1, multi));
            }
            else if (subS == CmdName.LeftRotate.ToString())
            {
                d.Add((DroneNum(cmd.GetTargetObj()), "ccw", cmd.GetTargetVal(), -1, multi));
            }
            else if (subS == CmdName.RightRotate.ToString())
            {
                d.Add((DroneNum(cmd.GetTargetObj()), "cw", cmd.GetTargetVal(), -1, multi));
            }
            else if (subS == CmdName.Wait.ToString())
            {
                // A Wait block aimed at one drone still becomes a sync tuple, written without a
                // drone prefix.
                d.Add((DroneNum(cmd.GetTargetObj()), "sync", cmd.GetTargetVal(), -1, multi));
            }
        }

        return d;
    }

    /// <summary>
    /// Stores each top-level block as CommandData named by its stripped block name. A Multi block
    /// stores its inner blocks in CommandsInMultiCommand, and any other block stores its target tag
    /// and value. Values are cast to int, which truncates toward zero, so a slider value of 2.7 is
    /// saved as 2.
    /// </summary>
    void SaveCmdData(DataForm d, int cC)
    {
        string blockCmd;

        for (int i = 0; i < cC; i++)
        {
            CommandUI cUI = cmdEditor.transform.GetChild(i).GetComponent<CommandUI>();
            blockCmd = cUI.name;
            blockCmd = blockCmd.Substring(0, blockCmd.Length - 5);
            CommandData cData = new CommandData(blockCmd);

            if (blockCmd == CmdName.Multi.ToString())
            {
                int multiCnt = cUI.transform.Find("Contents").childCount;
                CommandData iData;
                List<CommandData> iDataList = new List<CommandData>();

                for (int j = 0; j < multiCnt; j++)
                {
                    CommandUI iUI = cUI.transform.Find("Contents").GetChild(j).GetComponent<CommandUI>();
                    string blockData = iUI.name;
                    blockData = blockData.Substring(0, blockData.Length - 5);

                    iData = new CommandData(blockData);
                    iData.TargetName = iUI.GetTargetObj();
                    iData.Value = (int)iUI.GetTargetVal();
                    iDataList.Add(iData);
                }
                // Inner blocks are saved with their target and value; the Multi entry itself keeps
                // only its name.
                cData.CommandsInMultiCommand = iDataList;
            }
            else
            {
                cData.TargetName = cUI.GetTargetObj();
                cData.Value = (int)cUI.GetTargetVal();
            }
            d.CommandData.Add(cData);
        }
    }

    /// <summary>
    /// Saves drones numbered from 1, with the name, the mass truncated to int and the current world
    /// position. dC must not exceed droneList.Count.
    /// </summary>
    void SaveDroneData(DataForm d, int dC)
    {
        for (int i = 0; i < dC; i++)
        {
            d.DroneData.Add(new DroneData(i + 1, droneList[i].GetComponent<DroneInfo>().name, (int)droneList[i].GetComponent<DroneInfo>().mass, droneList[i].transform.position));
        }
    }

    /// <summary>
    /// Saves each group's member numbers from its GroupUI and numbers the groups from 1 in panel
    /// order. gC must exclude the panel's trailing child.
    /// </summary>
    void SaveGroupData(DataForm d, int gC)
    {
        for (int i = 0; i < gC; i++)
        {
            List<int> droneNumbers = new List<int>();
            GroupUI g = cmdAndGroupPanels[1].transform.GetChild(i).Find("Panel/Dropdown").GetComponent<GroupUI>();
            for (int j = 0; j < g.dList.Count; j++)
            {
                // Member tags become plain numbers, so D3 is stored as 3.
                droneNumbers.Add(Int32.Parse(g.dList[j].Substring(1)));
            }
            d.GroupData.Add(new GroupData(i + 1, droneNumbers));
        }
    }

    /// <summary>
    /// Collects drones, groups and blocks into a DataForm and writes it as JSON, with the swarm
    /// script from MakeTelloFile beside it, under the data path, keeping the buttons locked meanwhile.
    /// </summary>
    IEnumerator SaveAsFile(string location)
    {
        BtnGroupOff();

        guideTxt.transform.Find("Content/Description").GetComponent<TextMeshProUGUI>().text = "저장중...";
        guideTxt.SetBool("isOn", true);

        int chdNum = cmdEditor.transform.childCount;
        int drnNum = droneList.Count;
        // The group panel's last child is not a group, hence the minus one.
        int gNum = cmdAndGroupPanels[1].transform.childCount - 1;

        List<(int, string, float, int, int)> t = new List<(int, string, float, int, int)>();
        DataForm d = new DataForm();
        SaveDroneData(d, drnNum);
        SaveGroupData(d, gNum);
        SaveCmdData(d, chdNum);
        // Runs after SaveGroupData because makeTelloCmdData resolves group targets from
        // d.GroupData, and MakeTelloFile then reads d.DroneData for the name lines.
        SaveTelloCmdData(d, t, chdNum);

        SaveSystem.FileSave fileSave = new SaveSystem.FileSave(SaveSystem.FileFormat.Json);
        // Both outputs go to Application.dataPath with the same base name, and each save
        // overwrites the previous pair.
        fileSave.WriteToFile(Application.dataPath + "/droneCoding.json", d);
        File.WriteAllText(Application.dataPath + "/droneCoding.txt", MakeTelloFile(t, d));

        // Keeps the status text visible for a second before hiding it and unlocking the buttons.
        yield return new WaitForSeconds(1.0f);
        guideTxt.SetBool("isOn", false);
        BtnGroupOn();
    }

    /// <summary>
    /// Builds the text script. The header holds the scan count, a battery check and an IP
    /// correction line, followed by one number=name line per drone, then a takeoff for all drones
    /// and sync 3. Each tuple, or each group batch, becomes lines prefixed by *&gt; or a drone
    /// number. A sync 3 follows each finished plain block or whole Multi. The script ends with a
    /// land for all drones.
    /// </summary>
    string MakeTelloFile(List<(int, string, float, int, int)> pD, DataForm d)
    {
        int drn = droneList.Count;
        // Position of the current tuple inside a group batch.
        int drnGroupCnt = 0;
        // Counts the steps written for the current Multi; it resets to 1 after each sync point.
        int drnCnt = 1;
        int drnMulti = 0;

        string tello = "scan " + drn;
        tello += "\nbattery_check 20\ncorrect_ip\n";

        for (int i = 0; i < drn; i++)
        {
            // Drone i + 1 is listed with its saved name, for example 1=DRONE 1, in droneList
            // order.
            tello += (i + 1) + "=" + d.DroneData[i].DroneName + "\n";
        }

        tello += "*>takeoff\nsync 3\n";

        for (int i = 0; i < pD.Count; i++)
        {
            // Marker 0 is the whole-fleet case from DroneGroupNum, written with *> so every drone
            // runs it.
            if (pD[i].Item4 == 0)
            {
                if (pD[i].Item2 != "sync")
                {
                    tello += "*>" + pD[i].Item2 + " " + pD[i].Item3 + "\n";
                }
                else
                {
                    // A sync step has no drone prefix and carries its value, for example sync 5
                    // for a Wait of 5.
                    tello += "sync " + pD[i].Item3 + "\n";
                }
            }
            else if (pD[i].Item4 == -1)
            {
                if (pD[i].Item2 != "sync")
                {
                    // A single-drone step, for example drone 2 moving forward 30 gives 2>forward
                    // 30.
                    tello += pD[i].Item1 + ">" + pD[i].Item2 + " " + pD[i].Item3 + "\n";
                }
                else
                {
                    tello += "sync " + pD[i].Item3 + "\n";
                }
            }

            else
            {
                // A group tuple starts a batch of Item4 consecutive tuples, one per member, and
                // the loop writes one line for each. Example: members [2, 4] moving forward 30
                // give 2>forward 30 and 4>forward 30.
                drnMulti = pD[i].Item4;
                for (drnGroupCnt = 0; drnGroupCnt < drnMulti; drnGroupCnt++)
                {
                    if (pD[i].Item2 != "sync")
                    {
                        tello += pD[i].Item1 + ">" + pD[i].Item2 + " " + pD[i].Item3 + "\n";
                    }
                    else if (drnGroupCnt == 0)
                    {
                        // A group Wait writes a single sync line for the whole batch.
                        tello += "sync " + pD[i].Item3 + "\n";
                    }
                    i++;
                }

                // Both branches leave i on the batch's last tuple: one back for a one-member
                // batch, or from start + k back to start + k - 1 otherwise. The check below then
                // reads that tuple, and the for loop's increment moves on to the next unread one.
                if (drnGroupCnt < 2)
                {
                    i -= drnGroupCnt;
                }
                else
                {
                    i -= 1;
                }
            }

            // Item5 of 1 marks a plain block, which is synced at once. Otherwise drnCnt counts
            // steps of the current Multi, with a group batch counting as one step. Example: for a
            // Multi of 2 inner blocks, the first step raises drnCnt to 2, and the second matches
            // Item5 and adds sync 3.
            if (pD[i].Item5 == 1 || pD[i].Item5 == drnCnt)
            {
                // A step that is itself a sync gets no extra sync 3 after it.
                if (pD[i].Item2 != "sync")
                {
                    tello += "sync 3\n";
                }
                drnCnt = 1;
            }
            else
            {
                drnCnt++;
            }
        }

        // Every script ends with a land for all drones, with no trailing newline.
        tello += "*>land";

        return tello;
    }

    /// <summary>
    /// Starts the file dialog coroutine, which rebuilds the scene through LoadTextStandalond when a
    /// file is chosen.
    /// </summary>
    void LoadEvent()
    {
        loadBtn.interactable = false;
        StartCoroutine(ShowLoadDialogCoroutine());
        loadBtn.interactable = true;
    }

    /// <summary>
    /// Loads a save from a URL through the LoadText coroutine.
    /// </summary>
    void SavedFileSelected(string url)
    {
        StartCoroutine(LoadText(url));
    }

    /// <summary>
    /// Rebuilds the scene from a fixed JSON file in the data folder. The steps are shared with
    /// LoadPreset, LoadText and LoadTextStandalond: clear, then restore drones, then groups, then
    /// blocks.
    /// </summary>
    void Test()
    {
        DataForm d = new DataForm();
        GameObject cmdB = null;

        // Clearing first leaves one default drone and one empty group, which the loops below fill
        // before adding more.
        ClearAll();

        StreamReader r = new StreamReader(new FileStream(Application.dataPath + "//droneCoding (12).json", FileMode.Open));
        d = JsonUtility.FromJson<DataForm>(r.ReadToEnd());

        //Drone
        for (int i = 0; i < d.DroneData.Count; i++)
        {
            // Drone 0 survives ClearAll, so it is only updated. Every later entry first gets a
            // drone from AddNewDrone, which appends at index i because the entries are rebuilt in
            // order.
            if (i == 0)
            {
                droneList[i].transform.position = new Vector3(d.DroneData[i].X, d.DroneData[i].Y, d.DroneData[i].Z);

                objectPanelUI.transform.GetChild(i).Find("InfoPanel/MassField").GetComponent<InputField>().text = d.DroneData[i].DroneWeight.ToString();
                objectPanelUI.transform.GetChild(i).Find("InfoPanel/Name").GetComponent<InputField>().text = d.DroneData[i].DroneName;
                // The mass is also set directly, then the field's edit listener is invoked so the
                // profile speeds follow it.
                droneList[i].GetComponent<DroneInfo>().mass = d.DroneData[i].DroneWeight;
                // The mass field's edit listener sets the speeds that the mass gives, as a typed mass does.
                objectPanelUI.transform.GetChild(i).Find("InfoPanel/MassField").GetComponent<InputField>().onEndEdit.Invoke(d.DroneData[i].DroneWeight.ToString());
                droneList[i].GetComponent<DroneInfo>().name = d.DroneData[i].DroneName;

                continue;
            }


            // Besides creating the drone, this adds its D tag to every group and block target
            // list, so later blocks can select it.
            AddNewDrone();

            droneList[i].transform.position = new Vector3(d.DroneData[i].X, d.DroneData[i].Y, d.DroneData[i].Z);

            objectPanelUI.transform.GetChild(i).Find("InfoPanel/MassField").GetComponent<InputField>().text = d.DroneData[i].DroneWeight.ToString();
            objectPanelUI.transform.GetChild(i).Find("InfoPanel/Name").GetComponent<InputField>().text = d.DroneData[i].DroneName;
            droneList[i].GetComponent<DroneInfo>().mass = d.DroneData[i].DroneWeight;
            objectPanelUI.transform.GetChild(i).Find("InfoPanel/MassField").GetComponent<InputField>().onEndEdit.Invoke(d.DroneData[i].DroneWeight.ToString());
            droneList[i].GetComponent<DroneInfo>().name = d.DroneData[i].DroneName;
        }

        //Group
        for (int i = 0; i < d.GroupData.Count; i++)
        {
            // Group 1 survives ClearAll, so its members go into the existing GroupUI. Each later
            // group is created by AddGroup first, which places it at index i.
            if (i == 0)
            {
                GroupUI g = cmdAndGroupPanels[1].transform.GetChild(i).Find("Panel/Dropdown").GetComponent<GroupUI>();
                for (int j = 0; j < d.GroupData[i].DroneNumbersInGroup.Count; j++)
                {
                    // AddDrone receives the stored one-based drone number.
                    g.AddDrone(d.GroupData[i].DroneNumbersInGroup[j]);
                }

                continue;
            }


            AddGroup();

            GroupUI g2 = cmdAndGroupPanels[1].transform.GetChild(i).Find("Panel/Dropdown").GetComponent<GroupUI>();
            for (int j = 0; j < d.GroupData[i].DroneNumbersInGroup.Count; j++)
            {
                g2.AddDrone(d.GroupData[i].DroneNumbersInGroup[j]);
            }
        }

        //Block
        for (int i = 0; i < d.CommandData.Count; i++)
        {
            int index;

            // A Multi block uses prefab slot 8 and is filled with inner blocks under its Contents
            // child; any other block goes straight under the editor.
            if (d.CommandData[i].CommandName == "Multi")
            {
                cmdB = Instantiate(cmdUIList[8], cmdEditor.transform);
                cmdB.name = cmdUIList[8].name;
                cmdB.GetComponent<CommandUI>().SetIsCreated();

                // A new instance is the last child, so its sibling index locates it for the inner
                // loop.
                int blockIdx = cmdB.transform.GetSiblingIndex();
                GameObject d1 = cmdEditor.transform.GetChild(blockIdx).gameObject;

                for (int j = 0; j < d.CommandData[i].CommandsInMultiCommand.Count; j++)
                {
                    // Each inner block makes the Multi block 60 units taller, so three inner
                    // blocks add 180.
                    d1.GetComponent<RectTransform>().sizeDelta += new Vector2(0, 60.0f);

                    // Maps the saved name to a prefab slot: 0 to 7 for moves and rotations, and 9
                    // for Wait. An unmatched name yields -1.
                    if (d.CommandData[i].CommandsInMultiCommand[j].CommandName == CmdName.ForwardMove.ToString())
                    {
                        index = 0;
                    }
                    else if (d.CommandData[i].CommandsInMultiCommand[j].CommandName == CmdName.BackwardMove.ToString())
                    {
                        index = 1;
                    }
                    else if (d.CommandData[i].CommandsInMultiCommand[j].CommandName == CmdName.LeftMove.ToString())
                    {
                        index = 2;
                    }
                    else if (d.CommandData[i].CommandsInMultiCommand[j].CommandName == CmdName.RightMove.ToString())
                    {
                        index = 3;
                    }
                    else if (d.CommandData[i].CommandsInMultiCommand[j].CommandName == CmdName.UpMove.ToString())
                    {
                        index = 4;
                    }
                    else if (d.CommandData[i].CommandsInMultiCommand[j].CommandName == CmdName.DownMove.ToString())
                    {
                        index = 5;
                    }
                    else if (d.CommandData[i].CommandsInMultiCommand[j].CommandName == CmdName.LeftRotate.ToString())
                    {
                        index = 6;
                    }
                    else if (d.CommandData[i].CommandsInMultiCommand[j].CommandName == CmdName.RightRotate.ToString())
                    {
                        index = 7;
                    }
                    else if (d.CommandData[i].CommandsInMultiCommand[j].CommandName == CmdName.Wait.ToString())
                    {
                        index = 9;
                    }
                    else
                    {
                        index = -1;
                    }

                    cmdB = Instantiate(cmdUIList[index], cmdEditor.transform.GetChild(blockIdx).Find("Contents"));
                    cmdB.name = cmdUIList[index].name;

                    CommandUI cUI = cmdB.GetComponent<CommandUI>();
                    cUI.SetIsCreated();

                    // Copies the current target list from the first palette block before setting
                    // the target and value; drones and groups were restored first, so their tags
                    // are already among the options.
                    cUI.CopyOptionList(cmdAndGroupPanels[0].transform.GetChild(0).Find("OBJInput").GetComponent<Dropdown>().options);
                    cUI.SetTargetObj(d.CommandData[i].CommandsInMultiCommand[j].TargetName);
                    cUI.SetTargetVal(d.CommandData[i].CommandsInMultiCommand[j].Value);

                    // The dropdown shows the option whose text equals the saved target tag;
                    // FindIndex gives -1 when none matches.
                    cmdB.transform.Find("OBJInput").GetComponent<Dropdown>().value = cmdB.transform.Find("OBJInput").GetComponent<Dropdown>().options.FindIndex(option =>
                    {
                        return option.text.Equals(d.CommandData[i].CommandsInMultiCommand[j].TargetName);
                    });

                    // The slider is set as well, so the visible value agrees with the one given
                    // through SetTargetVal.
                    cmdB.transform.Find("VALInput").GetComponent<Slider>().value = d.CommandData[i].CommandsInMultiCommand[j].Value;
                }
            }
            else
            {
                if (d.CommandData[i].CommandName == CmdName.ForwardMove.ToString())
                {
                    index = 0;
                }
                else if (d.CommandData[i].CommandName == CmdName.BackwardMove.ToString())
                {
                    index = 1;
                }
                else if (d.CommandData[i].CommandName == CmdName.LeftMove.ToString())
                {
                    index = 2;
                }
                else if (d.CommandData[i].CommandName == CmdName.RightMove.ToString())
                {
                    index = 3;
                }
                else if (d.CommandData[i].CommandName == CmdName.UpMove.ToString())
                {
                    index = 4;
                }
                else if (d.CommandData[i].CommandName == CmdName.DownMove.ToString())
                {
                    index = 5;
                }
                else if (d.CommandData[i].CommandName == CmdName.LeftRotate.ToString())
                {
                    index = 6;
                }
                else if (d.CommandData[i].CommandName == CmdName.RightRotate.ToString())
                {
                    index = 7;
                }
                else if (d.CommandData[i].CommandName == CmdName.Wait.ToString())
                {
                    index = 9;
                }
                else
                {
                    index = -1;
                }
                // A top-level block is placed last under the editor, so saved order becomes
                // playback order.
                cmdB = Instantiate(cmdUIList[index], cmdEditor.transform);
                cmdB.name = cmdUIList[index].name;

                CommandUI cUI = cmdB.GetComponent<CommandUI>();
                cUI.SetIsCreated();

                cUI.CopyOptionList(cmdAndGroupPanels[0].transform.GetChild(0).Find("OBJInput").GetComponent<Dropdown>().options);
                cUI.SetTargetObj(d.CommandData[i].TargetName);
                cUI.SetTargetVal(d.CommandData[i].Value);

                cmdB.transform.Find("OBJInput").GetComponent<Dropdown>().value = cmdB.transform.Find("OBJInput").GetComponent<Dropdown>().options.FindIndex(option =>
                {
                    return option.text.Equals(d.CommandData[i].TargetName);
                });

                cmdB.transform.Find("VALInput").GetComponent<Slider>().value = d.CommandData[i].Value;
            }
        }
    }

    /// <summary>
    /// Rebuilds the scene from the preset1 JSON text asset in Resources, with the same steps as
    /// Test.
    /// </summary>
    void LoadPreset()
    {
        TextAsset textAsset = (TextAsset)Resources.Load("preset1");
        DataForm d = new DataForm();
        GameObject cmdB = null;
        int index = 0;

        ClearAll();

        // The JSON field names must match DataForm for JsonUtility to fill the lists that the
        // loops below read.
        d = JsonUtility.FromJson<DataForm>(textAsset.text);

        //Drone
        for (int i = 0; i < d.DroneData.Count; i++)
        {
            // As in Test, drone 0 is updated in place and later drones are created first.
            if (i == 0)
            {
                droneList[i].transform.position = new Vector3(d.DroneData[i].X, d.DroneData[i].Y, d.DroneData[i].Z);

                objectPanelUI.transform.GetChild(i).Find("InfoPanel/MassField").GetComponent<InputField>().text = d.DroneData[i].DroneWeight.ToString();
                objectPanelUI.transform.GetChild(i).Find("InfoPanel/Name").GetComponent<InputField>().text = d.DroneData[i].DroneName;
                droneList[i].GetComponent<DroneInfo>().mass = d.DroneData[i].DroneWeight;
                // The mass field's edit listener sets the speeds that the mass gives, as a typed mass does.
                objectPanelUI.transform.GetChild(i).Find("InfoPanel/MassField").GetComponent<InputField>().onEndEdit.Invoke(d.DroneData[i].DroneWeight.ToString());
                droneList[i].GetComponent<DroneInfo>().name = d.DroneData[i].DroneName;

                continue;
            }


            AddNewDrone();

            droneList[i].transform.position = new Vector3(d.DroneData[i].X, d.DroneData[i].Y, d.DroneData[i].Z);

            objectPanelUI.transform.GetChild(i).Find("InfoPanel/MassField").GetComponent<InputField>().text = d.DroneData[i].DroneWeight.ToString();
            objectPanelUI.transform.GetChild(i).Find("InfoPanel/Name").GetComponent<InputField>().text = d.DroneData[i].DroneName;
            droneList[i].GetComponent<DroneInfo>().mass = d.DroneData[i].DroneWeight;
            objectPanelUI.transform.GetChild(i).Find("InfoPanel/MassField").GetComponent<InputField>().onEndEdit.Invoke(d.DroneData[i].DroneWeight.ToString());
            droneList[i].GetComponent<DroneInfo>().name = d.DroneData[i].DroneName;
        }

        //Group
        for (int i = 0; i < d.GroupData.Count; i++)
        {
            // Group 1 is reused and each later group is added by AddGroup before its members are
            // restored.
            if (i == 0)
            {
                GroupUI g = cmdAndGroupPanels[1].transform.GetChild(i).Find("Panel/Dropdown").GetComponent<GroupUI>();
                for (int j = 0; j < d.GroupData[i].DroneNumbersInGroup.Count; j++)
                {
                    g.AddDrone(d.GroupData[i].DroneNumbersInGroup[j]);
                }

                continue;
            }


            AddGroup();

            GroupUI g2 = cmdAndGroupPanels[1].transform.GetChild(i).Find("Panel/Dropdown").GetComponent<GroupUI>();
            for (int j = 0; j < d.GroupData[i].DroneNumbersInGroup.Count; j++)
            {
                g2.AddDrone(d.GroupData[i].DroneNumbersInGroup[j]);
            }
        }

        //Block
        for (int i = 0; i < d.CommandData.Count; i++)
        {


            if (d.CommandData[i].CommandName == "Multi")
            {
                // Multi blocks use prefab slot 8 and collect their inner blocks under Contents.
                cmdB = Instantiate(cmdUIList[8], cmdEditor.transform);
                cmdB.name = cmdUIList[8].name;
                cmdB.GetComponent<CommandUI>().SetIsCreated();

                int blockIdx = cmdB.transform.GetSiblingIndex();
                GameObject d1 = cmdEditor.transform.GetChild(blockIdx).gameObject;

                for (int j = 0; j < d.CommandData[i].CommandsInMultiCommand.Count; j++)
                {
                    // Each inner block adds 60 units to the Multi block's height.
                    d1.GetComponent<RectTransform>().sizeDelta += new Vector2(0, 60.0f);

                    if (d.CommandData[i].CommandsInMultiCommand[j].CommandName == CmdName.ForwardMove.ToString())
                    {
                        index = 0;
                    }
                    else if (d.CommandData[i].CommandsInMultiCommand[j].CommandName == CmdName.BackwardMove.ToString())
                    {
                        index = 1;
                    }
                    else if (d.CommandData[i].CommandsInMultiCommand[j].CommandName == CmdName.LeftMove.ToString())
                    {
                        index = 2;
                    }
                    else if (d.CommandData[i].CommandsInMultiCommand[j].CommandName == CmdName.RightMove.ToString())
                    {
                        index = 3;
                    }
                    else if (d.CommandData[i].CommandsInMultiCommand[j].CommandName == CmdName.UpMove.ToString())
                    {
                        index = 4;
                    }
                    else if (d.CommandData[i].CommandsInMultiCommand[j].CommandName == CmdName.DownMove.ToString())
                    {
                        index = 5;
                    }
                    else if (d.CommandData[i].CommandsInMultiCommand[j].CommandName == CmdName.LeftRotate.ToString())
                    {
                        index = 6;
                    }
                    else if (d.CommandData[i].CommandsInMultiCommand[j].CommandName == CmdName.RightRotate.ToString())
                    {
                        index = 7;
                    }
                    else if (d.CommandData[i].CommandsInMultiCommand[j].CommandName == CmdName.Wait.ToString())
                    {
                        index = 9;
                    }
                    else
                    {
                        index = -1;
                    }

                    // Inner blocks are created under the Multi block found by its sibling index.
                    cmdB = Instantiate(cmdUIList[index], cmdEditor.transform.GetChild(blockIdx).Find("Contents"));
                    cmdB.name = cmdUIList[index].name;

                    CommandUI cUI = cmdB.GetComponent<CommandUI>();
                    cUI.SetIsCreated();

                    // Options are copied before the target is set, so the saved tag is among them.
                    cUI.CopyOptionList(cmdAndGroupPanels[0].transform.GetChild(0).Find("OBJInput").GetComponent<Dropdown>().options);
                    cUI.SetTargetObj(d.CommandData[i].CommandsInMultiCommand[j].TargetName);
                    cUI.SetTargetVal(d.CommandData[i].CommandsInMultiCommand[j].Value);

                    // Selects the dropdown entry whose text equals the saved tag.
                    cmdB.transform.Find("OBJInput").GetComponent<Dropdown>().value = cmdB.transform.Find("OBJInput").GetComponent<Dropdown>().options.FindIndex(option =>
                    {
                        return option.text.Equals(d.CommandData[i].CommandsInMultiCommand[j].TargetName);
                    });

                    cmdB.transform.Find("VALInput").GetComponent<Slider>().value = d.CommandData[i].CommandsInMultiCommand[j].Value;
                }
            }
            else
            {
                if (d.CommandData[i].CommandName == CmdName.ForwardMove.ToString())
                {
                    index = 0;
                }
                else if (d.CommandData[i].CommandName == CmdName.BackwardMove.ToString())
                {
                    index = 1;
                }
                else if (d.CommandData[i].CommandName == CmdName.LeftMove.ToString())
                {
                    index = 2;
                }
                else if (d.CommandData[i].CommandName == CmdName.RightMove.ToString())
                {
                    index = 3;
                }
                else if (d.CommandData[i].CommandName == CmdName.UpMove.ToString())
                {
                    index = 4;
                }
                else if (d.CommandData[i].CommandName == CmdName.DownMove.ToString())
                {
                    index = 5;
                }
                else if (d.CommandData[i].CommandName == CmdName.LeftRotate.ToString())
                {
                    index = 6;
                }
                else if (d.CommandData[i].CommandName == CmdName.RightRotate.ToString())
                {
                    index = 7;
                }
                else if (d.CommandData[i].CommandName == CmdName.Wait.ToString())
                {
                    index = 9;
                }
                else
                {
                    index = -1;
                }
                // Top-level blocks are appended in saved order.
                cmdB = Instantiate(cmdUIList[index], cmdEditor.transform);
                cmdB.name = cmdUIList[index].name;

                CommandUI cUI = cmdB.GetComponent<CommandUI>();
                cUI.SetIsCreated();

                cUI.CopyOptionList(cmdAndGroupPanels[0].transform.GetChild(0).Find("OBJInput").GetComponent<Dropdown>().options);
                cUI.SetTargetObj(d.CommandData[i].TargetName);
                cUI.SetTargetVal(d.CommandData[i].Value);

                cmdB.transform.Find("OBJInput").GetComponent<Dropdown>().value = cmdB.transform.Find("OBJInput").GetComponent<Dropdown>().options.FindIndex(option =>
                {
                    return option.text.Equals(d.CommandData[i].TargetName);
                });

                cmdB.transform.Find("VALInput").GetComponent<Slider>().value = d.CommandData[i].Value;
            }
        }
    }

    /// <summary>
    /// Fetches the text at url with WWW, waits for it, then rebuilds the scene from the JSON with
    /// the same steps as Test.
    /// </summary>
    IEnumerator LoadText(string url)
    {
        WWW sav = new WWW(url);

        // Yielding the WWW object resumes the coroutine once the download has finished.
        yield return sav;

        string savText = sav.text;
        DataForm d = new DataForm();
        GameObject cmdB = null;
        int index = 0;

        // Clears only after the download completes, so the old scene stays in place while waiting.
        ClearAll();

        d = JsonUtility.FromJson<DataForm>(savText);

        //Drone
        for (int i = 0; i < d.DroneData.Count; i++)
        {
            // Drone 0 is reused; each later drone is created by AddNewDrone before its data is
            // applied.
            if (i == 0)
            {
                droneList[i].transform.position = new Vector3(d.DroneData[i].X, d.DroneData[i].Y, d.DroneData[i].Z);

                objectPanelUI.transform.GetChild(i).Find("InfoPanel/MassField").GetComponent<InputField>().text = d.DroneData[i].DroneWeight.ToString();
                objectPanelUI.transform.GetChild(i).Find("InfoPanel/Name").GetComponent<InputField>().text = d.DroneData[i].DroneName;
                droneList[i].GetComponent<DroneInfo>().mass = d.DroneData[i].DroneWeight;
                // The mass field's edit listener sets the speeds that the mass gives, as a typed mass does.
                objectPanelUI.transform.GetChild(i).Find("InfoPanel/MassField").GetComponent<InputField>().onEndEdit.Invoke(d.DroneData[i].DroneWeight.ToString());
                droneList[i].GetComponent<DroneInfo>().name = d.DroneData[i].DroneName;

                continue;
            }


            AddNewDrone();

            droneList[i].transform.position = new Vector3(d.DroneData[i].X, d.DroneData[i].Y, d.DroneData[i].Z);

            objectPanelUI.transform.GetChild(i).Find("InfoPanel/MassField").GetComponent<InputField>().text = d.DroneData[i].DroneWeight.ToString();
            objectPanelUI.transform.GetChild(i).Find("InfoPanel/Name").GetComponent<InputField>().text = d.DroneData[i].DroneName;
            droneList[i].GetComponent<DroneInfo>().mass = d.DroneData[i].DroneWeight;
            objectPanelUI.transform.GetChild(i).Find("InfoPanel/MassField").GetComponent<InputField>().onEndEdit.Invoke(d.DroneData[i].DroneWeight.ToString());
            droneList[i].GetComponent<DroneInfo>().name = d.DroneData[i].DroneName;
        }

        //Group
        for (int i = 0; i < d.GroupData.Count; i++)
        {
            // Group 1 is reused; each later group is appended by AddGroup and then filled.
            if (i == 0)
            {
                GroupUI g = cmdAndGroupPanels[1].transform.GetChild(i).Find("Panel/Dropdown").GetComponent<GroupUI>();
                for (int j = 0; j < d.GroupData[i].DroneNumbersInGroup.Count; j++)
                {
                    g.AddDrone(d.GroupData[i].DroneNumbersInGroup[j]);
                }

                continue;
            }


            AddGroup();

            GroupUI g2 = cmdAndGroupPanels[1].transform.GetChild(i).Find("Panel/Dropdown").GetComponent<GroupUI>();
            for (int j = 0; j < d.GroupData[i].DroneNumbersInGroup.Count; j++)
            {
                g2.AddDrone(d.GroupData[i].DroneNumbersInGroup[j]);
            }
        }

        //Block
        for (int i = 0; i < d.CommandData.Count; i++)
        {


            if (d.CommandData[i].CommandName == "Multi")
            {
                // Multi blocks use prefab slot 8 and receive inner blocks under Contents.
                cmdB = Instantiate(cmdUIList[8], cmdEditor.transform);
                cmdB.name = cmdUIList[8].name;
                cmdB.GetComponent<CommandUI>().SetIsCreated();

                int blockIdx = cmdB.transform.GetSiblingIndex();
                GameObject d1 = cmdEditor.transform.GetChild(blockIdx).gameObject;

                for (int j = 0; j < d.CommandData[i].CommandsInMultiCommand.Count; j++)
                {
                    // The Multi block grows 60 units per inner block.
                    d1.GetComponent<RectTransform>().sizeDelta += new Vector2(0, 60.0f);

                    if (d.CommandData[i].CommandsInMultiCommand[j].CommandName == CmdName.ForwardMove.ToString())
                    {
                        index = 0;
                    }
                    else if (d.CommandData[i].CommandsInMultiCommand[j].CommandName == CmdName.BackwardMove.ToString())
                    {
                        index = 1;
                    }
                    else if (d.CommandData[i].CommandsInMultiCommand[j].CommandName == CmdName.LeftMove.ToString())
                    {
                        index = 2;
                    }
                    else if (d.CommandData[i].CommandsInMultiCommand[j].CommandName == CmdName.RightMove.ToString())
                    {
                        index = 3;
                    }
                    else if (d.CommandData[i].CommandsInMultiCommand[j].CommandName == CmdName.UpMove.ToString())
                    {
                        index = 4;
                    }
                    else if (d.CommandData[i].CommandsInMultiCommand[j].CommandName == CmdName.DownMove.ToString())
                    {
                        index = 5;
                    }
                    else if (d.CommandData[i].CommandsInMultiCommand[j].CommandName == CmdName.LeftRotate.ToString())
                    {
                        index = 6;
                    }
                    else if (d.CommandData[i].CommandsInMultiCommand[j].CommandName == CmdName.RightRotate.ToString())
                    {
                        index = 7;
                    }
                    else if (d.CommandData[i].CommandsInMultiCommand[j].CommandName == CmdName.Wait.ToString())
                    {
                        index = 9;
                    }
                    else
                    {
                        index = -1;
                    }

                    // Each inner block is instantiated under the Multi block's Contents.
                    cmdB = Instantiate(cmdUIList[index], cmdEditor.transform.GetChild(blockIdx).Find("Contents"));
                    cmdB.name = cmdUIList[index].name;

                    CommandUI cUI = cmdB.GetComponent<CommandUI>();
                    cUI.SetIsCreated();

                    // Target options come from the first palette block, which already lists the
                    // restored drones and groups.
                    cUI.CopyOptionList(cmdAndGroupPanels[0].transform.GetChild(0).Find("OBJInput").GetComponent<Dropdown>().options);
                    cUI.SetTargetObj(d.CommandData[i].CommandsInMultiCommand[j].TargetName);
                    cUI.SetTargetVal(d.CommandData[i].CommandsInMultiCommand[j].Value);

                    // Shows the option that matches the saved target tag.
                    cmdB.transform.Find("OBJInput").GetComponent<Dropdown>().value = cmdB.transform.Find("OBJInput").GetComponent<Dropdown>().options.FindIndex(option =>
                    {
                        return option.text.Equals(d.CommandData[i].CommandsInMultiCommand[j].TargetName);
                    });

                    cmdB.transform.Find("VALInput").GetComponent<Slider>().value = d.CommandData[i].CommandsInMultiCommand[j].Value;
                }
            }
            else
            {
                if (d.CommandData[i].CommandName == CmdName.ForwardMove.ToString())
                {
                    index = 0;
                }
                else if (d.CommandData[i].CommandName == CmdName.BackwardMove.ToString())
                {
                    index = 1;
                }
                else if (d.CommandData[i].CommandName == CmdName.LeftMove.ToString())
                {
                    index = 2;
                }
                else if (d.CommandData[i].CommandName == CmdName.RightMove.ToString())
                {
                    index = 3;
                }
                else if (d.CommandData[i].CommandName == CmdName.UpMove.ToString())
                {
                    index = 4;
                }
                else if (d.CommandData[i].CommandName == CmdName.DownMove.ToString())
                {
                    index = 5;
                }
                else if (d.CommandData[i].CommandName == CmdName.LeftRotate.ToString())
                {
                    index = 6;
                }
                else if (d.CommandData[i].CommandName == CmdName.RightRotate.ToString())
                {
                    index = 7;
                }
                else if (d.CommandData[i].CommandName == CmdName.Wait.ToString())
                {
                    index = 9;
                }
                else
                {
                    index = -1;
                }
                // Plain blocks are appended under the editor in saved order.
                cmdB = Instantiate(cmdUIList[index], cmdEditor.transform);
                cmdB.name = cmdUIList[index].name;

                CommandUI cUI = cmdB.GetComponent<CommandUI>();
                cUI.SetIsCreated();

                cUI.CopyOptionList(cmdAndGroupPanels[0].transform.GetChild(0).Find("OBJInput").GetComponent<Dropdown>().options);
                cUI.SetTargetObj(d.CommandData[i].TargetName);
                cUI.SetTargetVal(d.CommandData[i].Value);

                cmdB.transform.Find("OBJInput").GetComponent<Dropdown>().value = cmdB.transform.Find("OBJInput").GetComponent<Dropdown>().options.FindIndex(option =>
                {
                    return option.text.Equals(d.CommandData[i].TargetName);
                });

                cmdB.transform.Find("VALInput").GetComponent<Slider>().value = d.CommandData[i].Value;
            }
        }
    }

    /// <summary>
    /// Rebuilds the scene from JSON text already in memory, with the same steps as Test;
    /// ShowLoadDialogCoroutine passes it the chosen file's text.
    /// </summary>
    void LoadTextStandalond(string savText)
    {
        DataForm d = new DataForm();
        GameObject cmdB = null;
        int index = 0;

        ClearAll();

        // JsonUtility fills a new DataForm from the text; the loops below read its DroneData,
        // GroupData and CommandData.
        d = JsonUtility.FromJson<DataForm>(savText);

        //Drone
        for (int i = 0; i < d.DroneData.Count; i++)
        {
            // Drone 0 is kept and updated; later entries come from AddNewDrone.
            if (i == 0)
            {
                droneList[i].transform.position = new Vector3(d.DroneData[i].X, d.DroneData[i].Y, d.DroneData[i].Z);

                objectPanelUI.transform.GetChild(i).Find("InfoPanel/MassField").GetComponent<InputField>().text = d.DroneData[i].DroneWeight.ToString();
                objectPanelUI.transform.GetChild(i).Find("InfoPanel/Name").GetComponent<InputField>().text = d.DroneData[i].DroneName;
                droneList[i].GetComponent<DroneInfo>().mass = d.DroneData[i].DroneWeight;
                // The mass field's edit listener sets the speeds that the mass gives, as a typed mass does.
                objectPanelUI.transform.GetChild(i).Find("InfoPanel/MassField").GetComponent<InputField>().onEndEdit.Invoke(d.DroneData[i].DroneWeight.ToString());
                droneList[i].GetComponent<DroneInfo>().name = d.DroneData[i].DroneName;

                continue;
            }


            // AddNewDrone appends at index i and adds the new tag to the target lists.
            AddNewDrone();

            droneList[i].transform.position = new Vector3(d.DroneData[i].X, d.DroneData[i].Y, d.DroneData[i].Z);

            objectPanelUI.transform.GetChild(i).Find("InfoPanel/MassField").GetComponent<InputField>().text = d.DroneData[i].DroneWeight.ToString();
            objectPanelUI.transform.GetChild(i).Find("InfoPanel/Name").GetComponent<InputField>().text = d.DroneData[i].DroneName;
            droneList[i].GetComponent<DroneInfo>().mass = d.DroneData[i].DroneWeight;
            objectPanelUI.transform.GetChild(i).Find("InfoPanel/MassField").GetComponent<InputField>().onEndEdit.Invoke(d.DroneData[i].DroneWeight.ToString());
            droneList[i].GetComponent<DroneInfo>().name = d.DroneData[i].DroneName;
        }

        //Group
        for (int i = 0; i < d.GroupData.Count; i++)
        {
            // Group 1 is reused; later groups are added in order by AddGroup.
            if (i == 0)
            {
                GroupUI g = cmdAndGroupPanels[1].transform.GetChild(i).Find("Panel/Dropdown").GetComponent<GroupUI>();
                for (int j = 0; j < d.GroupData[i].DroneNumbersInGroup.Count; j++)
                {
                    g.AddDrone(d.GroupData[i].DroneNumbersInGroup[j]);
                }

                continue;
            }


            AddGroup();

            GroupUI g2 = cmdAndGroupPanels[1].transform.GetChild(i).Find("Panel/Dropdown").GetComponent<GroupUI>();
            for (int j = 0; j < d.GroupData[i].DroneNumbersInGroup.Count; j++)
            {
                g2.AddDrone(d.GroupData[i].DroneNumbersInGroup[j]);
            }
        }

        //Block
        for (int i = 0; i < d.CommandData.Count; i++)
        {


            if (d.CommandData[i].CommandName == "Multi")
            {
                // Multi blocks use prefab slot 8.
                cmdB = Instantiate(cmdUIList[8], cmdEditor.transform);
                cmdB.name = cmdUIList[8].name;
                cmdB.GetComponent<CommandUI>().SetIsCreated();

                // The new block is the editor's last child, and its index is used to find its
                // Contents.
                int blockIdx = cmdB.transform.GetSiblingIndex();
                GameObject d1 = cmdEditor.transform.GetChild(blockIdx).gameObject;

                for (int j = 0; j < d.CommandData[i].CommandsInMultiCommand.Count; j++)
                {
                    // Height grows by 60 units for each inner block.
                    d1.GetComponent<RectTransform>().sizeDelta += new Vector2(0, 60.0f);

                    if (d.CommandData[i].CommandsInMultiCommand[j].CommandName == CmdName.ForwardMove.ToString())
                    {
                        index = 0;
                    }
                    else if (d.CommandData[i].CommandsInMultiCommand[j].CommandName == CmdName.BackwardMove.ToString())
                    {
                        index = 1;
                    }
                    else if (d.CommandData[i].CommandsInMultiCommand[j].CommandName == CmdName.LeftMove.ToString())
                    {
                        index = 2;
                    }
                    else if (d.CommandData[i].CommandsInMultiCommand[j].CommandName == CmdName.RightMove.ToString())
                    {
                        index = 3;
                    }
                    else if (d.CommandData[i].CommandsInMultiCommand[j].CommandName == CmdName.UpMove.ToString())
                    {
                        index = 4;
                    }
                    else if (d.CommandData[i].CommandsInMultiCommand[j].CommandName == CmdName.DownMove.ToString())
                    {
                        index = 5;
                    }
                    else if (d.CommandData[i].CommandsInMultiCommand[j].CommandName == CmdName.LeftRotate.ToString())
                    {
                        index = 6;
                    }
                    else if (d.CommandData[i].CommandsInMultiCommand[j].CommandName == CmdName.RightRotate.ToString())
                    {
                        index = 7;
                    }
                    else if (d.CommandData[i].CommandsInMultiCommand[j].CommandName == CmdName.Wait.ToString())
                    {
                        index = 9;
                    }
                    else
                    {
                        index = -1;
                    }

                    // Inner blocks go under the Multi block's Contents in saved order.
                    cmdB = Instantiate(cmdUIList[index], cmdEditor.transform.GetChild(blockIdx).Find("Contents"));
                    cmdB.name = cmdUIList[index].name;

                    CommandUI cUI = cmdB.GetComponent<CommandUI>();
                    cUI.SetIsCreated();

                    // Copies the palette's options, so drone and group tags restored above are
                    // selectable.
                    cUI.CopyOptionList(cmdAndGroupPanels[0].transform.GetChild(0).Find("OBJInput").GetComponent<Dropdown>().options);
                    cUI.SetTargetObj(d.CommandData[i].CommandsInMultiCommand[j].TargetName);
                    cUI.SetTargetVal(d.CommandData[i].CommandsInMultiCommand[j].Value);

                    // Selects the option whose text equals the saved target; FindIndex yields -1
                    // when none matches.
                    cmdB.transform.Find("OBJInput").GetComponent<Dropdown>().value = cmdB.transform.Find("OBJInput").GetComponent<Dropdown>().options.FindIndex(option =>
                    {
                        return option.text.Equals(d.CommandData[i].CommandsInMultiCommand[j].TargetName);
                    });

                    cmdB.transform.Find("VALInput").GetComponent<Slider>().value = d.CommandData[i].CommandsInMultiCommand[j].Value;
                }
            }
            else
            {
                if (d.CommandData[i].CommandName == CmdName.ForwardMove.ToString())
                {
                    index = 0;
                }
                else if (d.CommandData[i].CommandName == CmdName.BackwardMove.ToString())
                {
                    index = 1;
                }
                else if (d.CommandData[i].CommandName == CmdName.LeftMove.ToString())
                {
                    index = 2;
                }
                else if (d.CommandData[i].CommandName == CmdName.RightMove.ToString())
                {
                    index = 3;
                }
                else if (d.CommandData[i].CommandName == CmdName.UpMove.ToString())
                {
                    index = 4;
                }
                else if (d.CommandData[i].CommandName == CmdName.DownMove.ToString())
                {
                    index = 5;
                }
                else if (d.CommandData[i].CommandName == CmdName.LeftRotate.ToString())
                {
                    index = 6;
                }
                else if (d.CommandData[i].CommandName == CmdName.RightRotate.ToString())
                {
                    index = 7;
                }
                else if (d.CommandData[i].CommandName == CmdName.Wait.ToString())
                {
                    index = 9;
                }
                else
                {
                    index = -1;
                }
                // Plain blocks are appended under the editor in saved order.
                cmdB = Instantiate(cmdUIList[index], cmdEditor.transform);
                cmdB.name = cmdUIList[index].name;

                CommandUI cUI = cmdB.GetComponent<CommandUI>();
                cUI.SetIsCreated();

                // Options are copied before the target is set.
                cUI.CopyOptionList(cmdAndGroupPanels[0].transform.GetChild(0).Find("OBJInput").GetComponent<Dropdown>().options);
                cUI.SetTargetObj(d.CommandData[i].TargetName);
                cUI.SetTargetVal(d.CommandData[i].Value);

                cmdB.transform.Find("OBJInput").GetComponent<Dropdown>().value = cmdB.transform.Find("OBJInput").GetComponent<Dropdown>().options.FindIndex(option =>
                {
                    return option.text.Equals(d.CommandData[i].TargetName);
                });

                cmdB.transform.Find("VALInput").GetComponent<Slider>().value = d.CommandData[i].Value;
            }
        }
    }

    /// <summary>
    /// Shows the preset popup with the buttons locked and polls once per frame until Yes or No is
    /// pressed. Yes loads the preset and unlocks after 1 s; No closes the popup and unlocks after
    /// 0.5 s.
    /// </summary>
    IEnumerator PresetPopupLoad()
    {
        BtnGroupOff();
        // Reset before showing the popup; otherwise an answer left from an earlier popup would end
        // the wait at once.
        isPresetLoad = PopupCtrl.Wait;
        presetPUUI.SetBool("isOn", true);

        while (isPresetLoad.Equals(PopupCtrl.Wait))
        {
            yield return null;
        }

        if (isPresetLoad.Equals(PopupCtrl.Yes))
        {
            // The preset is loaded before the popup closes, so the rebuilt scene is in place when
            // the buttons unlock.
            LoadPreset();
            presetPUUI.SetBool("isOn", false);
            yield return new WaitForSeconds(1.0f);
            BtnGroupOn();
        }
        else
        {
            presetPUUI.SetBool("isOn", false);
            yield return new WaitForSeconds(0.5f);
            BtnGroupOn();
        }
    }

    /// <summary>
    /// Switches between a free camera and following the first drone, tracked by pickedMyDrone. The
    /// text next to the button names the mode that is now active.
    /// </summary>
    public void ToggleCam()
    {
        DroneCamera dc = Camera.main.GetComponent<DroneCamera>();

        //자동시점 실행예정 -> 자동시점이 아닐 때 실행된다
        if (dc.pickedMyDrone)
        {
            dc.ourDrone = null;
            dc.pickedMyDrone = false;
            camBtn.transform.parent.Find("Text").GetComponent<Text>().text = "FreeCam";
        }
        else //자동시점
        {
            dc.ourDrone = droneList[0];
            dc.pickedMyDrone = true;
            camBtn.transform.parent.Find("Text").GetComponent<Text>().text = "AutoCam";
        }
    }

    /// <summary>
    /// Returns the scene to one default drone and one empty group. It clears commands and editor
    /// blocks, removes every drone but the first along with its panel entry, and resets drone 1 to
    /// the name DRONE 1 and mass 10. It also resets the non-Multi palette blocks, and removes every
    /// group but the first, which loses its members and extra options.
    /// </summary>
    public void ClearAll()
    {
        // data.command 초기화
        commandList.Clear();

        // ui.command 초기화
        int chdCnt = cmdEditor.transform.childCount;
        for (int i = 0; i < chdCnt; i++)
        {
            // Destroy takes effect at the end of the frame, so childCount and GetChild(i) stay
            // valid throughout this loop.
            Destroy(cmdEditor.transform.GetChild(i).gameObject);
        }

        // Keeps only the first drone; droneList must hold at least one entry, or RemoveRange gets
        // a negative count.
        droneList.RemoveRange(1, droneList.Count - 1);
        droneList[0].transform.position = Vector3.zero;
        // Clicking the first panel entry makes the camera follow drone 1 again.
        objectPanelUI.transform.GetChild(0).GetComponent<Button>().onClick.Invoke();

        chdCnt = dListObj.transform.childCount;
        // DestroyImmediate removes a child at once, so the loop runs from the end down to 1, which
        // keeps child 0.
        for (int i = chdCnt - 1; i >= 1; i--)
        {
            DestroyImmediate(dListObj.transform.GetChild(i).gameObject);
        }

        chdCnt = objectPanelUI.transform.childCount;
        for (int i = chdCnt - 1; i >= 0; i--)
        {
            if (i == 0)
            {
                objectPanelUI.transform.GetChild(i).Find("InfoPanel/Name").GetComponent<InputField>().text = "DRONE 1";
                objectPanelUI.transform.GetChild(i).Find("InfoPanel/MassField").GetComponent<InputField>().text = "10";
                droneList[i].GetComponent<DroneInfo>().name = "DRONE 1";
                droneList[i].GetComponent<DroneInfo>().mass = 10.0f;
                // The mass field's edit listener sets the speeds back to those of mass 10.
                objectPanelUI.transform.GetChild(i).Find("InfoPanel/MassField").GetComponent<InputField>().onEndEdit.Invoke("10");
                continue;
            }
            // Every panel entry after the first is removed immediately.
            DestroyImmediate(objectPanelUI.transform.GetChild(i).gameObject);
        }

        //group panel into drone tags are cleaned
        CommandUI[] cUIS = cmdAndGroupPanels[0].GetComponentsInChildren<CommandUI>();
        // Multi blocks are skipped here, as in each target-list update in this class.
        foreach (CommandUI c in cUIS)
        {
            if (c.cT != CmdType.Multi)
            {
                c.Reset();
            }
        }

        // Excludes the group panel's trailing child from the count.
        chdCnt = cmdAndGroupPanels[1].transform.childCount - 1;
        for (int i = (chdCnt - 1); i >= 0; i--)
        {
            if (i == 0)
            {
                GroupUI dropDown = cmdAndGroupPanels[1].transform.GetChild(i).Find("Panel/Dropdown").GetComponent<GroupUI>();
                dropDown.dList.Clear();

                int lastGroupTagIndex = dropDown.groupListUI.transform.childCount;
                for (int j = lastGroupTagIndex - 1; j >= 0; j--)
                {
                    // Removes the member tag objects shown for group 1.
                    DestroyImmediate(dropDown.groupListUI.transform.GetChild(j).gameObject);
                }

                int lastOptionDataIndex = dropDown.d.options.Count;
                // Keeps option 0, removes the rest, then adds D1, the only drone left; the options
                // list must hold at least one entry.
                dropDown.d.options.RemoveRange(1, lastOptionDataIndex - 1);
                dropDown.d.options.Add(new Dropdown.OptionData { text = "D1" });

                continue;
            }
            DestroyImmediate(cmdAndGroupPanels[1].transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Creates drone number droneList.Count + 1 with its panel entry, names it DRONE n and hooks up
    /// its name, mass, delete and select controls. It then makes the camera follow it and adds Dn
    /// to the group and block target lists. Example: with 2 drones, the new one sits at x = 10, is
    /// named DRONE 3 and is labelled D3.
    /// </summary>
    public void AddNewDrone()
    {
        int droneIdx = droneList.Count;
        int droneCnt = droneList.Count + 1;
        GameObject drn = Instantiate(drone1Prefab, dListObj.transform);
        GameObject drnUI = Instantiate(drone1UIPrefab, objectPanelUI.transform);
        Button drnDelBtn = drnUI.transform.Find("InfoPanel/DelBtn").GetComponent<Button>();

        // Drones are spaced 5 units apart along x by index.
        drn.transform.position = new Vector3(droneIdx * 5, 0, 0);
        drnUI.name = drone1UIPrefab.name;

        drnUI.transform.Find("InfoPanel/Name").GetComponent<InputField>().text = "DRONE " + droneCnt;
        drn.GetComponent<DroneInfo>().name = drnUI.transform.Find("InfoPanel/Name").GetComponent<InputField>().text;

        drnUI.transform.Find("InfoPanel/Name").GetComponent<InputField>().onEndEdit.AddListener((string a) =>
        {
            drn.GetComponent<DroneInfo>().name = drnUI.transform.Find("InfoPanel/Name").GetComponent<InputField>().text;
        });

        // Mass edits reset the active profile's speeds to 7500 and 4500 divided by the mass, so a
        // mass of 5 gives 1500 and 900.
        drnUI.transform.Find("InfoPanel/MassField").GetComponent<InputField>().onEndEdit.AddListener((string a) =>
        {
            drn.GetComponent<DroneInfo>().mass = float.Parse(drnUI.transform.Find("InfoPanel/MassField").GetComponent<InputField>().text);
            drn.GetComponent<DroneMovement>().profiles[drn.GetComponent<DroneMovement>()._profileIndex].movementForwardSpeed = 7500.0f / drn.GetComponent<DroneInfo>().mass;
            drn.GetComponent<DroneMovement>().profiles[drn.GetComponent<DroneMovement>()._profileIndex].sideMovementSpeed = 4500.0f / drn.GetComponent<DroneInfo>().mass;
        });

        drnDelBtn.interactable = true;
        drnDelBtn.onClick.AddListener(delegate ()
        {
            // The index is read at click time from the panel entry's position, so it stays correct
            // after earlier drones are deleted.
            DeleteDrone(drnDelBtn.transform.parent.parent.GetSiblingIndex());
        });

        drnUI.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            Camera.main.GetComponent<DroneCamera>().ourDrone = drn;
        });

        droneList.Add(drn);

        Camera.main.GetComponent<DroneCamera>().ourDrone = drn;
        // After the add, the list count equals the new drone's one-based number.
        drn.transform.Find("Canvas/IDLabel/Text").GetComponent<Text>().text = "D" + (droneList.Count);

        // Called last, so the lists receive a tag for the drone that now exists.
        AddGroupListAboutNewDrone(droneList.Count);
    }

    /// <summary>
    /// Adds a group panel just before the group panel's trailing child and labels it G plus the new
    /// group count. Example: with G1 and the trailing child, the new group lands at index 1 and is
    /// labelled G2.
    /// </summary>
    public void AddGroup()
    {
        GameObject a = Instantiate(groupSet, cmdAndGroupPanels[1].transform);
        int idx = cmdAndGroupPanels[1].transform.childCount - 2;
        a.transform.SetSiblingIndex(idx);
        a.transform.Find("Panel/Text").GetComponent<Text>().text = "G" + (cmdAndGroupPanels[1].transform.childCount - 1);
        // Forces a canvas update; turning the VerticalLayoutGroup off and on again makes it lay
        // out the new child.
        Canvas.ForceUpdateCanvases();
        a.transform.parent.GetComponent<VerticalLayoutGroup>().enabled = false;
        a.transform.parent.GetComponent<VerticalLayoutGroup>().enabled = true;
    }

    /// <summary>
    /// Removes group o. It first drops the group's option from the blocks, then destroys it,
    /// relabels the remaining groups and shifts later group options in the blocks down by one.
    /// </summary>
    public void DeleteGroup(GameObject o)
    {
        int idx = o.transform.GetSiblingIndex();
        // Runs before the destroy, while o still has its sibling index.
        DeleteGroupToCmd(o.transform.GetSiblingIndex());
        DestroyImmediate(o);
        GroupNameRenow();

        // The later groups move up one, and so do their choices and targets in the blocks.
        CommandUI[] cUIS = cmdAndGroupPanels[0].transform.parent.parent.GetComponentsInChildren<CommandUI>();
        for (int i = 0; i < cUIS.Length; i++)
        {
            if (cUIS[i].cT != CmdType.Multi)
            {
                // Example: deleting G2 at index 1 leaves G1, G3 and the trailing child, so k runs
                // from 3 to 3 and renames G3 to G2.
                for (int k = idx + 2; k <= cmdAndGroupPanels[1].transform.childCount; k++)
                {
                    cUIS[i].RenameOption("G" + k, "G" + (k - 1));
                }
            }
        }
        Canvas.ForceUpdateCanvases();
    }

    /// <summary>
    /// Relabels the groups from index 1 up to, but not including, the trailing child as G2, G3 and
    /// so on; index 0 keeps its label.
    /// </summary>
    public void GroupNameRenow()
    {
        int childCnt = cmdAndGroupPanels[1].transform.childCount;
        for (int i = 1; i < (childCnt - 1); i++)
        {
            cmdAndGroupPanels[1].transform.GetChild(i).Find("Panel/Text").GetComponent<Text>().text = "G" + (i + 1);
        }
    }

    /// <summary>
    /// Tab 1 shows the command palette and tab 2 the group panel, each by moving the panel to the
    /// last sibling so it draws on top. The chosen tab gets the light background and the other the
    /// dark one. Any other value changes nothing.
    /// </summary>
    public void ChangePanel(int idx)
    {
        if (idx == 1)
        {
            cmdSetBtn.GetComponent<Image>().color = new Color32(249, 247, 247, 255);
            groupSetBtn.GetComponent<Image>().color = new Color32(17, 45, 78, 255);
            cmdSetBtn.transform.Find("Text").GetComponent<Text>().color = new Color32(17, 45, 78, 255);
            groupSetBtn.transform.Find("Text").GetComponent<Text>().color = new Color32(249, 247, 247, 255);
            cmdAndGroupPanels[0].transform.SetAsLastSibling();
        }

        else if (idx == 2)
        {
            cmdSetBtn.GetComponent<Image>().color = new Color32(17, 45, 78, 255);
            groupSetBtn.GetComponent<Image>().color = new Color32(249, 247, 247, 255);
            cmdSetBtn.transform.Find("Text").GetComponent<Text>().color = new Color32(249, 247, 247, 255);
            groupSetBtn.transform.Find("Text").GetComponent<Text>().color = new Color32(17, 45, 78, 255);
            cmdAndGroupPanels[1].transform.SetAsLastSibling();
            // The group panel is laid out again when shown, as in AddGroup.
            Canvas.ForceUpdateCanvases();
            cmdAndGroupPanels[1].GetComponent<VerticalLayoutGroup>().enabled = false;
            cmdAndGroupPanels[1].GetComponent<VerticalLayoutGroup>().enabled = true;
        }
    }

    /// <summary>
    /// Passes the new drone count idx to each group through optionList and adds the tag D idx to
    /// every non-Multi block's target list.
    /// </summary>
    public void AddGroupListAboutNewDrone(int idx)
    {
        GroupUI[] gUIS = cmdAndGroupPanels[1].GetComponentsInChildren<GroupUI>();
        CommandUI[] cUIS = cmdAndGroupPanels[0].transform.parent.parent.GetComponentsInChildren<CommandUI>();
        int groupCnt = cmdAndGroupPanels[1].transform.childCount - 1;

        for (int i = 0; i < groupCnt; i++)
        {
            // Only the first groupCnt GroupUIs found are updated.
            gUIS[i].optionList = idx;
        }

        for (int i = 0; i < cUIS.Length; i++)
        {
            if (cUIS[i].cT != CmdType.Multi)
            {
                cUIS[i].AddOptionList("D" + idx);
            }
        }
    }

    /// <summary>
    /// Adds the option G idx to every non-Multi CommandUI found under the command panel's
    /// grandparent.
    /// </summary>
    public void AddGroupToCmd(int idx)
    {
        CommandUI[] cUIS = cmdAndGroupPanels[0].transform.parent.parent.GetComponentsInChildren<CommandUI>();

        for (int i = 0; i < cUIS.Length; i++)
        {
            if (cUIS[i].cT != CmdType.Multi)
            {
                cUIS[i].AddOptionList("G" + idx);
            }
        }
    }

    /// <summary>
    /// Passes the group's sibling index to DeleteOptionGroupList on every non-Multi CommandUI under
    /// the command panel's grandparent.
    /// </summary>
    public void DeleteGroupToCmd(int idx)
    {
        CommandUI[] cUIS = cmdAndGroupPanels[0].transform.parent.parent.GetComponentsInChildren<CommandUI>();

        for (int i = 0; i < cUIS.Length; i++)
        {
            if (cUIS[i].cT != CmdType.Multi)
            {
                cUIS[i].DeleteOptionGroupList(idx);
            }
        }
    }

    /// <summary>
    /// Turns the editor blocks, in order, into commandList. A plain block aimed at Dn becomes one
    /// command for droneList[n - 1]. A plain block aimed at Gn becomes a MultiCommand with one
    /// command per group member. A Multi block becomes a MultiCommand of its inner blocks, each
    /// expanded the same way. Each command gets the drone's DroneMovement, the block value and the
    /// one-based drone number. The method ends by refreshing cmdCnt.
    /// </summary>
    void MakeCmdList()
    {
        commandList.Clear();
        int chdCnt = cmdEditor.transform.childCount;
        string blockCmd;
        int droneNum = -1;

        for (int i = 0; i < chdCnt; i++)
        {
            CommandUI cUI = cmdEditor.transform.GetChild(i).GetComponent<CommandUI>();
            blockCmd = cUI.name;
            // Dropping the last five characters of the name leaves the CmdName text.
            blockCmd = blockCmd.Substring(0, blockCmd.Length - 5);

            if (cUI.cT != CmdType.Multi)
            {
                if (cUI.GetTargetObj().StartsWith("D"))
                {
                    // Tags are one-based, so D3 selects droneList[2] and the command is given 3.
                    droneNum = Int32.Parse(cUI.GetTargetObj().Substring(1)) - 1;
                    if (blockCmd == CmdName.ForwardMove.ToString())
                    {
                        commandList.Add(new ForwardMoveCommand(droneList[droneNum].GetComponent<DroneMovement>(), cUI.GetTargetVal(), droneNum + 1));
                    }
                    else if (blockCmd == CmdName.BackwardMove.ToString())
                    {
                        commandList.Add(new BackwardMoveCommand(droneList[droneNum].GetComponent<DroneMovement>(), cUI.GetTargetVal(), droneNum + 1));
                    }
                    else if (blockCmd == CmdName.LeftMove.ToString())
                    {
                        commandList.Add(new LeftMoveCommand(droneList[droneNum].GetComponent<DroneMovement>(), cUI.GetTargetVal(), droneNum + 1));
                    }
                    else if (blockCmd == CmdName.RightMove.ToString())
                    {
                        commandList.Add(new RightMoveCommand(droneList[droneNum].GetComponent<DroneMovement>(), cUI.GetTargetVal(), droneNum + 1));
                    }
                    else if (blockCmd == CmdName.UpMove.ToString())
                    {
                        commandList.Add(new UpMoveCommand(droneList[droneNum].GetComponent<DroneMovement>(), cUI.GetTargetVal(), droneNum + 1));
                    }
                    else if (blockCmd == CmdName.DownMove.ToString())
                    {
                        commandList.Add(new DownMoveCommand(droneList[droneNum].GetComponent<DroneMovement>(), cUI.GetTargetVal(), droneNum + 1));
                    }
                    else if (blockCmd == CmdName.LeftRotate.ToString())
                    {
                        commandList.Add(new LeftRotateCommand(droneList[droneNum].GetComponent<DroneMovement>(), cUI.GetTargetVal(), droneNum + 1));
                    }
                    else if (blockCmd == CmdName.RightRotate.ToString())
                    {
                        commandList.Add(new RightRotateCommand(droneList[droneNum].GetComponent<DroneMovement>(), cUI.GetTargetVal(), droneNum + 1));
                    }
                    else if (blockCmd == CmdName.Wait.ToString())
                    {
                        commandList.Add(new WaitCommand(droneList[droneNum].GetComponent<DroneMovement>(), cUI.GetTargetVal(), droneNum + 1));
                    }
                }
                else if (cUI.GetTargetObj().StartsWith("G"))
                {
                    int gtmp = Int32.Parse(cUI.GetTargetObj().Substring(1)) - 1; //gtmp: 그룹 번호
                    List<Commands> mlc = new List<Commands>(); //mlc: multilc
                    // Group n is the n-th GroupUI found under the group panel, in hierarchy order.
                    GroupUI gUI = cmdAndGroupPanels[1].GetComponentsInChildren<GroupUI>()[gtmp];
                    for (int j = 0; j < gUI.dList.Count; j++)
                    {
                        // Member tags follow the same one-based D numbering.
                        droneNum = Int32.Parse(gUI.dList[j].Substring(1)) - 1;
                        if (blockCmd == CmdName.ForwardMove.ToString())
                        {
                            mlc.Add(new ForwardMoveCommand(droneList[droneNum].GetComponent<DroneMovement>(), cUI.GetTargetVal(), droneNum + 1));
                        }
                        else if (blockCmd == CmdName.BackwardMove.ToString())
                        {
                            mlc.Add(new BackwardMoveCommand(droneList[droneNum].GetComponent<DroneMovement>(), cUI.GetTargetVal(), droneNum + 1));
                        }
                        else if (blockCmd == CmdName.LeftMove.ToString())
                        {
                            mlc.Add(new LeftMoveCommand(droneList[droneNum].GetComponent<DroneMovement>(), cUI.GetTargetVal(), droneNum + 1));
                        }
                        else if (blockCmd == CmdName.RightMove.ToString())
                        {
                            mlc.Add(new RightMoveCommand(droneList[droneNum].GetComponent<DroneMovement>(), cUI.GetTargetVal(), droneNum + 1));
                        }
                        else if (blockCmd == CmdName.UpMove.ToString())
                        {
                            mlc.Add(new UpMoveCommand(droneList[droneNum].GetComponent<DroneMovement>(), cUI.GetTargetVal(), droneNum + 1));
                        }
                        else if (blockCmd == CmdName.DownMove.ToString())
                        {
                            mlc.Add(new DownMoveCommand(droneList[droneNum].GetComponent<DroneMovement>(), cUI.GetTargetVal(), droneNum + 1));
                        }
                        else if (blockCmd == CmdName.LeftRotate.ToString())
                        {
                            mlc.Add(new LeftRotateCommand(droneList[droneNum].GetComponent<DroneMovement>(), cUI.GetTargetVal(), droneNum + 1));
                        }
                        else if (blockCmd == CmdName.RightRotate.ToString())
                        {
                            mlc.Add(new RightRotateCommand(droneList[droneNum].GetComponent<DroneMovement>(), cUI.GetTargetVal(), droneNum + 1));
                        }
                        else if (blockCmd == CmdName.Wait.ToString())
                        {
                            mlc.Add(new WaitCommand(droneList[droneNum].GetComponent<DroneMovement>(), cUI.GetTargetVal(), droneNum + 1));
                        }
                    }

                    // A group block adds a single entry, which keeps commandList aligned with the
                    // editor's blocks.
                    commandList.Add(new MultiCommand(mlc));
                }
            }
            else //CmdType.Multi
            {
                List<Commands> mlc2 = new List<Commands>();
                // Inner blocks sit under the Multi block's Contents child.
                int mlcCnt = cUI.transform.Find("Contents").childCount;
                for (int j = 0; j < mlcCnt; j++)
                {
                    CommandUI cUI2 = cUI.transform.Find("Contents").GetChild(j).GetComponent<CommandUI>();
                    string blockCmd2 = cUI2.name;
                    blockCmd2 = blockCmd2.Substring(0, blockCmd2.Length - 5);

                    // targetCnt is the number of drones this inner block drives: 1 for a drone
                    // target, or the member count for a group. For a group the first member is
                    // read before the loop and the rest inside it; an empty group drives none.
                    int targetCnt = 1;
                    GroupUI gUI2 = null;

                    if (cUI2.GetTargetObj().StartsWith("D"))
                    {
                        droneNum = Int32.Parse(cUI2.GetTargetObj().Substring(1)) - 1;
                    }
                    else if (cUI2.GetTargetObj().StartsWith("G"))
                    {
                        int gtmp2 = Int32.Parse(cUI2.GetTargetObj().Substring(1)) - 1; //gtmp: 그룹 번호
                        gUI2 = cmdAndGroupPanels[1].GetComponentsInChildren<GroupUI>()[gtmp2];
                        if (gUI2.dList.Count > 0) droneNum = Int32.Parse(gUI2.dList[0].Substring(1)) - 1;
                        targetCnt = gUI2.dList.Count;
                    }

                    for (int targetIdx = 0; targetIdx < targetCnt; targetIdx++)
                    {
                        if (targetIdx != 0)
                        {
                            // Members after the first are read here; gUI2 is set whenever
                            // targetCnt exceeds 1, since only a group target raises it.
                            droneNum = Int32.Parse(gUI2.dList[targetIdx].Substring(1)) - 1;
                        }

                        if (blockCmd2 == CmdName.ForwardMove.ToString())
                        {
                            mlc2.Add(new ForwardMoveCommand(droneList[droneNum].GetComponent<DroneMovement>(), cUI2.GetTargetVal(), droneNum + 1));
                        }
                        else if (blockCmd2 == CmdName.BackwardMove.ToString())
                        {
                            mlc2.Add(new BackwardMoveCommand(droneList[droneNum].GetComponent<DroneMovement>(), cUI2.GetTargetVal(), droneNum + 1));
                        }
                        else if (blockCmd2 == CmdName.LeftMove.ToString())
                        {
                            mlc2.Add(new LeftMoveCommand(droneList[droneNum].GetComponent<DroneMovement>(), cUI2.GetTargetVal(), droneNum + 1));
                        }
                        else if (blockCmd2 == CmdName.RightMove.ToString())
                        {
                            mlc2.Add(new RightMoveCommand(droneList[droneNum].GetComponent<DroneMovement>(), cUI2.GetTargetVal(), droneNum + 1));
                        }
                        else if (blockCmd2 == CmdName.UpMove.ToString())
                        {
                            mlc2.Add(new UpMoveCommand(droneList[droneNum].GetComponent<DroneMovement>(), cUI2.GetTargetVal(), droneNum + 1));
                        }
                        else if (blockCmd2 == CmdName.DownMove.ToString())
                        {
                            mlc2.Add(new DownMoveCommand(droneList[droneNum].GetComponent<DroneMovement>(), cUI2.GetTargetVal(), droneNum + 1));
                        }
                        else if (blockCmd2 == CmdName.LeftRotate.ToString())
                        {
                            mlc2.Add(new LeftRotateCommand(droneList[droneNum].GetComponent<DroneMovement>(), cUI2.GetTargetVal(), droneNum + 1));
                        }
                        else if (blockCmd2 == CmdName.RightRotate.ToString())
                        {
                            mlc2.Add(new RightRotateCommand(droneList[droneNum].GetComponent<DroneMovement>(), cUI2.GetTargetVal(), droneNum + 1));
                        }
                        else if (blockCmd2 == CmdName.Wait.ToString())
                        {
                            mlc2.Add(new WaitCommand(droneList[droneNum].GetComponent<DroneMovement>(), cUI2.GetTargetVal(), droneNum + 1));
                        }
                    }
                }

                // All inner blocks of one Multi run as one command, so their drones move together.
                commandList.Add(new MultiCommand(mlc2));
            }
        }

        CommandCountReload();
    }

    public void CommandCountReload()
    {
        // Counts editor children, which OnScriptStart replaces with commandList.Count before
        // playing.
        cmdCnt = cmdEditor.transform.childCount;
    }

    public int GetCmdCnt()
    {
        return cmdEditor.transform.childCount;
    }

    /// <summary>
    /// Locks the six buttons that change, save, load or start the program; the camera, tab and
    /// add-group buttons stay usable.
    /// </summary>
    public void BtnGroupOff()
    {
        addDroneBtn.interactable = false;
        presetBtn.interactable = false;
        saveBtn.interactable = false;
        loadBtn.interactable = false;
        srtBtn.interactable = false;
        resetBtn.interactable = false;
    }

    public void BtnGroupOn()
    {
        addDroneBtn.interactable = true;
        presetBtn.interactable = true;
        saveBtn.interactable = true;
        loadBtn.interactable = true;
        srtBtn.interactable = true;
        resetBtn.interactable = true;
    }

    /// <summary>
    /// Removes drone idx (zero-based) and its panel entry, points the camera at the previous drone,
    /// then renumbers tags. idx must be at least 1, because the camera moves to droneList[idx - 1].
    /// </summary>
    public void DeleteDrone(int idx)
    {
        Camera.main.GetComponent<DroneCamera>().ourDrone = droneList[idx - 1];
        droneList.RemoveAt(idx);
        // Destroy is deferred, so the child counts still include these objects until the frame
        // ends, while droneList has already shrunk.
        Destroy(dListObj.transform.GetChild(idx).gameObject);
        Destroy(objectPanelUI.transform.GetChild(idx).gameObject);

        DroneTagRenameAndRemoveBlcokAndGroup(idx);
    }

    //add/delete Drone change DroneList Idx -> Drone2->Drone1..., and remove Blocks, DroneTags
    public void DroneTagRenameAndRemoveBlcokAndGroup(int idx)
    {
        GroupUI[] gUIS = cmdAndGroupPanels[1].GetComponentsInChildren<GroupUI>();
        CommandUI[] cUIS = cmdAndGroupPanels[0].transform.parent.parent.GetComponentsInChildren<CommandUI>();
        int groupCnt = cmdAndGroupPanels[1].transform.childCount - 1;
        int c;

        for (int i = 0; i < droneList.Count; i++)
        {
            droneList[i].transform.Find("Canvas/IDLabel/Text").GetComponent<Text>().text = "D" + (i + 1);
        }

        for (int i = 0; i < groupCnt; i++)
        {
            // A group's member tags in dList line up by index with the tag objects in groupListUI.
            // A tag not found among the members is looked up among the dropdown options.
            c = gUIS[i].dList.FindIndex(text => text.Equals("D" + (idx + 1)));

            //dList에 해당 명령의 목표인지 확인 
            if (c == -1)
            {
                //따로 담아두는 리스트 조작
                c = gUIS[i].d.options.FindIndex(option => option.text.Equals("D" + (idx + 1)));
                gUIS[i].d.options.RemoveAt(c);
            }
            else
            {
                DestroyImmediate(gUIS[i].groupListUI.transform.GetChild(c).gameObject);
                //그룹의 멤버 리스트 조작
                gUIS[i].dList.RemoveAt(c);
            }

            // After the removal, j runs over the drones that moved down, turning tag D(j + 2) into
            // D(j + 1).
            for (int j = idx; j < droneList.Count; j++)
            {
                c = gUIS[i].dList.FindIndex(text => text.Equals("D" + (j + 2)));
                if (c == -1)
                {
                    c = gUIS[i].d.options.FindIndex(option => option.text.Equals("D" + (j + 2)));
                    gUIS[i].d.options[c] = new Dropdown.OptionData { text = "D" + (j + 1) };
                }
                else
                {
                    gUIS[i].groupListUI.transform.GetChild(c).Find("Text").GetComponent<Text>().text = "D" + (j + 1);
                    gUIS[i].dList[c] = "D" + (j + 1);
                }
            }
        }

        for (int i = 0; i < cUIS.Length; i++)
        {
            if (cUIS[i].cT != CmdType.Multi)
            {
                // Each non-Multi block is given the remaining drone count.
                cUIS[i].DeleteOptionDroneList(droneList.Count);
            }
        }
    }

    /// <summary>
    /// Converts a distance into how long a control must be held, by movement type 1 to 5. Types 1
    /// and 2 depend on the active profile's speeds, and any other type gives 0. Distances below a
    /// type's offset give negative times.
    /// </summary>
    public float CalcDistForPressedTime(DroneMovement d, int type, float dist)
    {
        float pressedTime = 0.0f;
        switch (type)
        {
            // Example: a forward speed of 750 (mass 10) makes 2 - 750/375 = 0, so 10 gives (10 +
            // 4.42) / 29 ≈ 0.50. A speed of 375 (mass 20) adds 10, giving about 0.84.
            case 1:
                //거리(미터)를 프로파일값으로 계산
                pressedTime = (dist + 4.42f + 10.0f * (2.0f - d.profiles[d._profileIndex].movementForwardSpeed / 375.0f)) / 29.0f;
                break;
            // Example: a side speed of 450 (mass 10) makes the bracket 0, so 10 gives (10 + 2.83)
            // / 18 ≈ 0.71.
            case 2:
                //거리(미터)를 프로파일값으로 계산
                pressedTime = (dist + 2.83f + 8.0f * (2.0f - d.profiles[d._profileIndex].sideMovementSpeed / 225.0f)) / 18.0f;
                break;
            // Example: 4.25 gives (4.25 - 0.05) / 2.1 = 2.0.
            case 3:
                //거리(미터)를 프로파일값으로 계산
                pressedTime = (dist - 0.05f) / 2.1f;
                break;
            // Example: 4.21 gives (4.21 - 0.05) / 2.08 = 2.0.
            case 4:
                //거리(미터)를 프로파일값으로 계산
                pressedTime = (dist - 0.05f) / 2.08f;
                break;
            // Example: 93 gives (93 - 3) / 150 = 0.6.
            case 5:
                //거리(미터)를 프로파일값으로 계산
                pressedTime = (dist - 3.0f) / 150.0f;
                break;
        }
        return pressedTime;
    }

    /// <summary>
    /// Opens the file browser for a single file and waits for it to close. On success it reads the
    /// chosen file's text and rebuilds the scene through LoadTextStandalond; a cancel leaves the
    /// scene unchanged.
    /// </summary>
    IEnumerator ShowLoadDialogCoroutine()
    {
        Debug.Log("start");

        // Show a load file dialog and wait for a response from user
        yield return SimpleFileBrowser.FileBrowser.WaitForLoadDialog(SimpleFileBrowser.FileBrowser.PickMode.Files, false, null, "Load File", "Load", "Select");

        // Result is read only when Success is true, so a cancelled dialog logs an empty path.
        Debug.Log(SimpleFileBrowser.FileBrowser.Success + " " + (SimpleFileBrowser.FileBrowser.Success ? SimpleFileBrowser.FileBrowser.Result[0] : ""));

        // Dialog is closed
        // Print whether user has selected some files/folders or cancelled the operation (FileBrowser.Success)
        // and the path to the selected files/folders (FileBrowser.Result)

        if (SimpleFileBrowser.FileBrowser.Success)
        {
            // Only the first selected path is loaded.
            LoadTextStandalond(SimpleFileBrowser.FileBrowserHelpers.ReadTextFromFile(SimpleFileBrowser.FileBrowser.Result[0]));
        }
    }
}
