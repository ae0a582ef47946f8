/*
 * Chooses materials for the G-bricks marble by graphics API. On any device whose API string lacks
 * "OpenGL ES 2.", both meshes switch to the gbricksGL3 material. The shards then use whichever
 * material the outer mesh ends up with.
 */
using UnityEngine;

public class GBricks_Properties : MarbleProperties 
{
	public MeshRenderer insdeMesh;
	public MeshRenderer outsideMesh;

	public Material gbricksGL3;

	private	void Awake()
	{
		if (!SystemInfo.graphicsDeviceVersion.Contains("OpenGL ES 2."))
		{
			insdeMesh.material = gbricksGL3;
			outsideMesh.material = gbricksGL3;
		}
	}
	public override Material ShardMaterial
	{
		get
		{
			return outsideMesh.material;
		}
	}
}
