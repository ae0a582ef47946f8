/*
 * Ends the game once the player marble rests inside this door's trigger for more than a second.
 * The trigger callbacks track whether the player is inside, and Update adds up the time the marble
 * spends nearly still. The marble is then frozen and tweened to the end position, and the game
 * controller ends the game when the tween completes.
 */
using DG.Tweening;
using UnityEngine;



public class DoorLock : InteractiveItemBehavior
{
    [SerializeField] private Animation _anim;
    [SerializeField] private Collider playerTrigger;

    private float touchTimer;
    private bool playerIn;

    public override void RestartWithExtraLife()
    {
        touchTimer = 0;
    }

    public void OpenDoor()
    {
        _anim.Play();
        playerTrigger.enabled = false;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(TagNames.Player))
            playerIn = true;
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag(TagNames.Player))
            playerIn = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (playerIn)
        {
            //We have to manually decide the end
            if (PlayerController.Instance.Rigidbody.velocity.sqrMagnitude < 0.01f)
            {
                touchTimer += Time.deltaTime;

                if (touchTimer > 1)
                {
                    // Cleared first so that the end sequence starts only once.
                    playerIn = false;

                    PlayerController.Instance.Rigidbody.useGravity = false;
                    PlayerController.Instance.Rigidbody.isKinematic = true;

                    PlayerController.Instance.transform.DOMove(
                            GlobalVariables.EndMarblePosition, .5f)
                        .OnComplete(() => { GameController.Instance.EndGame(); });
                }
            }
        }
    }
}
