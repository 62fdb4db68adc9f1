/*
 * Each frame runs the inherited propeller rotation inputs, then rotation differentials.
 */
using UnityEngine;
using DroneController.Propelers;

public class DronePropelers : ElisaScript
{
    public override void Awake()
    {
        base.Awake();
    }

    private void Update()
    {
        RotationInputs();
        RotationDifferentials();
    }
}
