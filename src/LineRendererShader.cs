/*
 * Each frame passes the main camera's position to this renderer's shared material as the
 * _PlayerPosition vector.
 */
using UnityEngine;

public class LineRendererShader : MonoBehaviour 
{

	[TextAreaAttribute(3,10)]
	public string description = "THIS SCRIPT GETS THE LINE RENDERER MATERIAL AND ADDS OUT MAIN CAMERA POSITION TO THE SHADER TO WORK PROPERLY";
	
	Transform mainCamera;
	Renderer render;

    void Start () 
	{
		render = gameObject.GetComponent<Renderer>();
		mainCamera = GameObject.FindGameObjectWithTag("MainCamera").transform;
	}
	
    void Update () 
	{
		// Using sharedMaterial means every renderer with this material sees the same value.
		render.sharedMaterial.SetVector("_PlayerPosition", mainCamera.position);
	}
}
