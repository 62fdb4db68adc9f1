/*
 * Turns a tag to match the main camera's orientation and grows it with camera distance.
 */
using UnityEngine;

public class DroneTagCtrl : MonoBehaviour
{
    private void Update()
    {
        transform.LookAt(transform.position + Camera.main.transform.rotation * Vector3.forward, Camera.main.transform.rotation * Vector3.up);
        // Mathf.Lerp clamps t, so the scale factor stays 1 within about 19.5 units (1.16^20) and
        // 16 beyond about 379 units (1.16^40).
        transform.localScale = Mathf.Lerp(1, 16, Mathf.Log(Vector3.Distance(Camera.main.transform.position, transform.position), 1.16f) / 20 - 1) * new Vector3(0.01f, 0.01f, 1);
    }
}
