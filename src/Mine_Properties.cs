/*
 * On OpenGL ES 2.0 devices, this marble's main material is replaced by material_GL2.
 */
using UnityEngine;

public class Mine_Properties : MarbleProperties 
{
	[SerializeField] private Material material_GL2;

	void Awake()
	{
		if (SystemInfo.graphicsDeviceVersion.Contains("OpenGL ES 2."))
		{
			mainRenderer.material = material_GL2;
		}
	}
}
