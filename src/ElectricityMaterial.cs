/*
 * Flickers a mesh's material: the intensity climbs from 0 to 2 in about 0.05 s, then resets to 0
 * while the texture offset and vertical flip are randomized.
 */
using UnityEngine;

public class ElectricityMaterial : MonoBehaviour
{
	[SerializeField]
	private MeshRenderer _renderer;

	private float tilingX = 1f;
	private string mainTexture = "_MainTex";
	private string intensity = "_Intensity";
	private float intentensityValue;

	private void Awake()
	{
		// Keeps the authored X tiling so each reset changes only the Y sign.
		tilingX = _renderer.material.GetTextureScale(mainTexture).x;
	}

	private void Update()
	{
		if (intentensityValue > 2f)
		{
			intentensityValue = 0;
			Vector2 offsetRand = new Vector2(Random.value, 0);

			_renderer.material.SetTextureOffset(mainTexture, offsetRand);
			// Integer Random.Range(0, 2) yields 0 or 1, giving an even chance of flipping.
			Vector2 tilingRand = new Vector2(tilingX, Random.Range(0, 2) == 0 ? 1f : -1f);
			_renderer.material.SetTextureScale(mainTexture, tilingRand);
			_renderer.material.SetFloat(intensity, intentensityValue);
			return;
		}

		intentensityValue += Time.deltaTime * 40f;
		_renderer.material.SetFloat(intensity, Mathf.PingPong(intentensityValue, 2));
	}
}
