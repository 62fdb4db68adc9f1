using System;
using System.Globalization;
using UnityEngine;

/// <summary>The start: loads the scene, runs its first frame, then takes actions from standard input.</summary>
public static class Program
{
    public static void Main()
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scene.Build();
        Engine.Frame();
        Console.WriteLine(Player.Help);
        string line;
        while ((line = Console.ReadLine()) != null && Player.Do(line)) { }
    }
}
