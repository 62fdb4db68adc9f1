/*
 * Serializable data shapes for JsonUtility, with a static loader and saver. DataForm groups
 * drones, groups and commands, and CommandData nests the children of a multi command. AllData
 * holds the stage list, options and game progress, and it is the type DataManager reads and
 * writes. DataLoad fills AD once, from the persistent file or else the bundled fg01_data resource,
 * and DataSave writes AD back to that same path.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

[System.Serializable]
public class DataForm
{
    public List<DroneData> DroneData;
    public List<GroupData> GroupData;
    public List<CommandData> CommandData;

    public DataForm()
    {
        this.DroneData = new List<DroneData>();
        this.GroupData = new List<GroupData>();
        this.CommandData = new List<CommandData>();
    }
}

[System.Serializable]
public class DroneData
{
    public int DroneNumber;
    public string DroneName;

    public int DroneWeight;

    public float X;
    public float Y;
    public float Z;

    /// <summary>
    /// Stores the Vector3 as three floats, X, Y and Z.
    /// </summary>
    public DroneData(int dN, string dName, int dW, Vector3 v)
    {
        this.DroneNumber = dN;
        this.DroneName = dName;
        this.DroneWeight = dW;

        this.X = v.x;
        this.Y = v.y;
        this.Z = v.z;
    }
}

[System.Serializable]
public class GroupData
{
    public int GroupNumber;
    public List<int> DroneNumbersInGroup;

    public GroupData(int gN, List<int> dN)
    {
        this.GroupNumber = gN;
        this.DroneNumbersInGroup = dN;
    }
}

[System.Serializable]
public class CommandData
{
    public string CommandName;
    public string TargetName;
    public int Value;
    /// <summary>
    /// Holds the child commands when this entry is a multi command.
    /// </summary>
    public List<CommandData> CommandsInMultiCommand;

    public CommandData(string cN)
    {
        this.CommandName = cN;
    }

}

[System.Serializable]
public class AllData
{
    public List<StageData> stage;
    public OptionData option;
    public GameData gameData;
}

[System.Serializable]
public class StageData
{
    public int level;
    public string title;
    public int needEventCnt;
    public List<StartItem> startItems;
}

[System.Serializable]
public class StartItem
{
    public string name;
    public int count;
}

[System.Serializable]
public class OptionData
{
    public bool isDoneTutorial;
    public bool isBGMOff;
    public bool isFXOff;
    public bool isAdRemove;
}

[System.Serializable]
public class GameData
{
    public string gender;
    public int clearStage;
    public int selectBed;
    public List<CollectBed> collectBed;
}
[System.Serializable]
public class CollectBed
{
    public string name;
    public int id;
    public bool has;
}

public static class DataManager
{
    public static AllData AD;
    /// <summary>
    /// Returns true at once when AD is already set, so a later call never rereads the file.
    /// </summary>
    public static bool DataLoad() {
        if(AD == null) {
            string filepath = Application.persistentDataPath + "/fg01_data.json";
            try
            {   // 외부 데이터 받아오기
                // Any failure here, an empty file included, falls through to the catch: a missing
                // file to the bundled default, a damaged one to a failed load that keeps the file.
                AD = JsonUtility.FromJson<AllData>(File.ReadAllText(filepath)) ?? throw new InvalidDataException(filepath);

            }
            catch
            {   // 외부 데이터가 없으면 기본 데이터 호출
                // A file that exists but fails to load is left in place, and AD stays null.
                if (File.Exists(filepath))
                {
                    Debug.LogError("Data Import Fail");
                    return false;
                }
                try
                {
                    // The default is saved at once, so the next load reads the persistent copy.
                    AD = JsonUtility.FromJson<AllData>((Resources.Load("fg01_data") as TextAsset).text);
                    DataSave();
                }
                catch
                {
                    Debug.LogError("Data Import Fail");
                    return false;
                } 
            }
        }
        Debug.Log("Data Success Load");  
        return true;
    }

    public static bool DataSave() {
        if(AD == null) {
            return false;
        }
        // Overwrites the whole file with AD; write errors are not caught here.
        File.WriteAllText(Application.persistentDataPath + "/fg01_data.json", JsonUtility.ToJson(AD));
        Debug.Log("Data Success Save");
        return true;
    }

    public enum ItemType
    {
        SmallNormal = 1,
        A = 2,
    }
}
