// Stand-in for the save library (SaveSystem): writes an object as JSON.
using System.IO;
using UnityEngine;

namespace SaveSystem
{
    public enum FileFormat { Json }

    public class FileSave
    {
        readonly FileFormat format;
        public FileSave(FileFormat format) { this.format = format; }
        public void WriteToFile(string path, object obj) => File.WriteAllText(path, JsonUtility.ToJson(obj));
    }
}
