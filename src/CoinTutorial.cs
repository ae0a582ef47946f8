/*
 * Shows the tutorial coin on enable; a player-tagged collider touching it hides it, spawns the
 * pickup effect and notifies the tutorial and sound managers.
 */
using UnityEngine;

public class CoinTutorial : MonoBehaviour
{
    public GameObject coinGO;
    public GameObject takenEffectPrefab;

    void OnEnable()
    {
        coinGO.SetActive(true);
    }

    void OnDisable()
    {
        gameObject.SetActive(false);
    }

    void OnTriggerEnter(Collider other)
    {
        // The activeSelf check blocks repeat pickups until OnEnable shows the coin again.
        if (coinGO.activeSelf == true && other.CompareTag(TagNames.Player))
        {
            coinGO.SetActive(false);
            Instantiate(takenEffectPrefab, transform.position, Quaternion.identity);

            TutorialManager.Instance.AddCoin();

            SoundManager.Instance.CoinTaken();
        }
    }
}
