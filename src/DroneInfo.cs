/*
 * Per-drone component holding a display name and mass, with defaults.
 */
using UnityEngine;

public class DroneInfo : MonoBehaviour
{
    public new string name = "DRONE 1";
    public float mass = 10.0f;
}
