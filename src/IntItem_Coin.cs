/*
 * Coin worth coinPoints, with the value printed on both faces; when the player or a helper touches
 * it, it spawns a taken effect showing the value, adds the points, plays a sound and destroys
 * itself.
 */
using UnityEngine;

public class IntItem_Coin : MonoBehaviour
{
	[SerializeField]
	private GameObject coinGO;
	[SerializeField]
	private CoinTakenEffect coinTakenEffect;
	[SerializeField]
	private int coinPoints = 1;

	[SerializeField]
	private TextMesh valueFrontText;
	[SerializeField]
	private TextMesh valueBackText;

	private void Awake()
	{
		// Set in Awake so both faces match the inspector value before the first frame.
		string text = coinPoints.ToString();
		valueFrontText.text = text;
		valueBackText.text = text;
	}

	private void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag(TagNames.Player) || other.CompareTag(TagNames.PlayerHelper))
		{
			CoinTakenEffect effect = Instantiate(coinTakenEffect, transform.position, Quaternion.identity);
			effect.valueCoinText.text = coinPoints.ToString();
			
			PointsManager.Instance.AddScore(coinPoints);
			SoundManager.Instance.CoinTaken();

			Destroy(gameObject);
		}
	}
}
