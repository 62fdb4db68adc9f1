// Stand-in for the flight recorder plug-in (FlightRecorderPlugin): replays a recording of positions.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FlightRecorderPlugin
{
    public class FlightRecorderPlayback : MonoBehaviour
    {
        public List<Vector3> recording = new List<Vector3>();
        int next = -1;
        Action done;

        public virtual void Awake() { }
        public virtual void Start() { }

        /// <summary>Puts the transform at the next recorded position, one a frame, then calls onDone.</summary>
        public virtual void Update()
        {
            if (next < 0) return;
            if (next < recording.Count) transform.position = recording[next++];
            if (next < recording.Count) return;
            next = -1;
            done?.Invoke();
        }

        public void StartPlayback(Action onDone)
        {
            done = onDone;
            next = 0;
        }
    }
}
