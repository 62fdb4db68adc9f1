/*
 * Starts the inherited flight recorder playback 1.5 seconds after Start and logs a message once
 * playback reports completion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FlightRecorderPlugin;
public class Playback : FlightRecorderPlayback
{

    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();
        StartCoroutine(Demo());
    }

    IEnumerator Demo()
    {
        // WaitForSeconds counts scaled time, so the delay changes with Time.timeScale.
        yield return new WaitForSeconds(1.5f);
        StartPlayback(() => {
            Debug.Log("I am done!");
        });
    }

    public override void Update()
    {
        base.Update();
    }
}
