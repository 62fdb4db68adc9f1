/*
 * Base class for the scene tests: each instance gets its own temporary folder as the working
 * directory, captures console output, builds the scene and runs one engine frame, and Dispose
 * restores the console and directory and deletes the folder. Tests run one at a time because the
 * console, current directory, culture and DroneManager.Instance belong to the whole process.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test loads the example's scene in a folder of its own and plays actions on it.</summary>
public abstract class SceneTest : IDisposable
{
    protected const string Palette = "Canvas/UI/Panels/CmdPanel", Editor = "Canvas/UI/BlockEditor/Viewport/Content";
    protected const string Groups = "Canvas/UI/Panels/GroupPanel", Panels = "Canvas/ObjectPanel/ObjectList";
    protected readonly StringWriter output = new StringWriter();
    protected readonly string folder = Directory.CreateTempSubdirectory().FullName;
    readonly TextWriter stdout = Console.Out, stderr = Console.Error;
    readonly TextReader stdin = Console.In;
    readonly string workingDirectory = Directory.GetCurrentDirectory();

    protected SceneTest()
    {
        // The invariant culture keeps number text stable in actions and labels, so 0.5 is never
        // written as 0,5.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Console.SetOut(output);
        // Output and errors share one writer, which tests search for logged exceptions and
        // messages.
        Console.SetError(output);
        Directory.SetCurrentDirectory(folder);
        Scene.Build();
        // One frame runs before any test action.
        Engine.Frame();
    }

    protected static void Do(params string[] actions)
    {
        foreach (string a in actions) Player.Do(a);
    }

    /// <summary>An action whose load dialog is answered with the given line.</summary>
    protected static void Answer(string action, string answer)
    {
        // The answer is queued as a single console line before the action, so a dialog opened by
        // it can read it; an empty answer becomes an empty line.
        Console.SetIn(new StringReader(answer + "\n"));
        Do(action);
    }

    protected static GameObject Find(string path) => Player.Find(path);
    protected static T Get<T>(string path) => Find(path).GetComponent<T>();
    protected static DroneManager Dm => DroneManager.Instance;

    public void Dispose()
    {
        Console.SetOut(stdout);
        Console.SetError(stderr);
        Console.SetIn(stdin);
        Directory.SetCurrentDirectory(workingDirectory);
        // The recursive delete also removes any files saved during the test.
        Directory.Delete(folder, true);
    }
}
