/*
 * Runs the scripted tutorial as one long coroutine, ShowPanel_CR, which alternates pop-up messages
 * and hand animations with short stretches of real play. Progress comes from outside through the
 * public fields: screenTouched, nextMessage and the two path flags are cleared by the wait helpers
 * and then polled every frame until something sets them, and coins is counted elsewhere during the
 * coin run. Game touches are switched on around the steps where the player acts and switched off
 * while most messages are up. On a wrong path, the marble is reset to the tutorial checkpoint and
 * the step repeats until rightPathTrigger is set.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TutorialPanel : MonoBehaviour
{
    /// <summary>
    /// Set from outside this class. WaitTheTouch and EnableAndWaitTheTouch clear it before polling,
    /// so a touch made before the wait begins does not count.
    /// </summary>
    [System.NonSerialized]
    public bool screenTouched = false;
    /// <summary>
    /// Cleared and then polled by WaitTheNextMessage, so a signal that arrives before that wait
    /// starts is lost.
    /// </summary>
    [System.NonSerialized]
    public bool nextMessage = false;
    /// <summary>
    /// Both path flags are cleared at the start of each check, so a stale hit from an earlier step
    /// cannot pass it.
    /// </summary>
    [System.NonSerialized]
    public bool wrongPathTrigger = false;
    [System.NonSerialized]
    public bool rightPathTrigger = false;
    /// <summary>
    /// Read once after the coin run. The switch has messages for 0 to 4 coins; any other count
    /// shows no message.
    /// </summary>
    [System.NonSerialized]
    public int coins = 0;

    [SerializeField] private GameObject continueGO;
    [SerializeField] private Image fullBlack;
    /// <summary>
    /// Spotlight for a point of interest. It is faded in at scale 1 to highlight, and faded out
    /// while scaling to 7 to open up again.
    /// </summary>
    [SerializeField] private CanvasGroup circleHighlight;
    [SerializeField] private TextMeshProUGUI messageText;
    [SerializeField] private Animation letStartImage;
    [SerializeField] private Animation popUpPanel;
    [SerializeField] private Animation tapHand;

    /// <summary>
    /// Unlike WaitTheTouch, lets this one tap reach the game, then turns game touches off again
    /// once it has arrived.
    /// </summary>
    private IEnumerator EnableAndWaitTheTouch()
    {
        GameTouchController.Instance.GameTouchesEnabled = true;
        screenTouched = false;
        // Polled each frame. If screenTouched is never set, the tutorial stays here.
        while (!screenTouched)
            yield return null;
        GameTouchController.Instance.GameTouchesEnabled = false;
    }

    private IEnumerator WaitTheTouch()
    {
        screenTouched = false;
        while (!screenTouched)
            yield return null;
    }

    private IEnumerator WaitTheNextMessage()
    {
        nextMessage = false;
        while (!nextMessage)
            yield return null;
    }

    /// <summary>
    /// Pop-up, optional hand, wait for a tap, then fade-out. The caller resumes only after the
    /// fade-out has finished and the panel is hidden. enableTouch decides whether that tap also
    /// reaches the game; showContinue toggles the continue indicator.
    /// </summary>
    private IEnumerator ShowMessageToTap(string message, bool enableTouch, bool withHand, bool showContinue)
    {
        // Show Message - Animation
        popUpPanel.gameObject.SetActive(true);
        messageText.text = message;
        popUpPanel.Play("PopUp_FadeIn");
        continueGO.SetActive(showContinue);
        while (popUpPanel.isPlaying)
            yield return null;

        // Show Tap Hand
        if (withHand)
        {
            // Short pause after the pop-up settles, before the hand appears.
            yield return new WaitForSeconds(0.2f);
            tapHand.gameObject.SetActive(true);
            tapHand.Play("Tap");
        }

        // Wait the touch
        if (enableTouch)
            yield return EnableAndWaitTheTouch();
        else
            yield return WaitTheTouch();

        // Hide Message - Animation
        popUpPanel.Play("PopUp_FadeOut");

        // Hide Tap Hand
        if (withHand)
            tapHand.gameObject.SetActive(false);
        // Waits out the fade-out before deactivating, so the animation is not cut short.
        while (popUpPanel.isPlaying)
            yield return null;
        popUpPanel.gameObject.SetActive(false);
        continueGO.SetActive(false);
    }

    /// <summary>
    /// Returns on whichever path flag is set first; the caller has to check which one it was.
    /// </summary>
    private IEnumerator WaitForPathTrigger()
    {
        wrongPathTrigger = rightPathTrigger = false;
        while (!wrongPathTrigger && !rightPathTrigger)
            yield return null;
    }

    public void QuickTap(bool isActive)
    {
        tapHand.gameObject.SetActive(isActive);
        if (isActive)
            tapHand.Play("QuickTap");
    }

    public void TapHold_Start()
    {
        tapHand.gameObject.SetActive(true);
        tapHand.Play("TapHold_Start");
    }

    public void TapHold_End()
    {
        tapHand.gameObject.SetActive(true);
        tapHand.Play("TapHold_End");
    }

    public void HideTapAnimation()
    {
        // Stop is called before deactivating, so the next Play starts the clip from its beginning.
        tapHand.Stop();
        tapHand.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        // Stops ShowPanel_CR along with the helpers it yields to, since those run inside it. No
        // tutorial step then continues against a destroyed panel.
        StopAllCoroutines();
    }

    public void ShowPanel()
    {
        // Started by its name string, so renaming ShowPanel_CR breaks this call without a compile
        // error.
        StartCoroutine("ShowPanel_CR");
    }

    private IEnumerator ShowPanel_CR()
    {
        yield return new WaitForSeconds(0.5f);

        // Let's Start
        letStartImage.Play("LetsStart_FadeIn");
        while (letStartImage.isPlaying)
            yield return null;
        // Only this first message waits on the Let's Start animation. Its fade-out begins after
        // the tap.
        yield return ShowMessageToTap("<u>Tap anywhere</u> on the screen to open the gate and let the Marble fall...", true, true, false);
        letStartImage.Play("LetsStart_FadeOut");

        // Waits for the next-message signal, then pauses 0.6 s before the next pop-up.
        yield return WaitTheNextMessage();
        yield return new WaitForSeconds(0.6f);

        // Right path - Key
        yield return ShowMessageToTap("Good! This time, open the gate at the right moment to catch the Key, it will allow you to continue.", true, true, false);
        // Polled once per frame. Each wrong hit runs the recovery below, then polling continues
        // until rightPathTrigger is set.
        wrongPathTrigger = rightPathTrigger = false;
        while (!rightPathTrigger)
        {
            // Wrong Path
            if (wrongPathTrigger)
            {
                // Touches stay off while the marble is being returned, so the gate cannot be
                // opened mid-reset.
                GameTouchController.Instance.GameTouchesEnabled = false;

                // return the Marble 
                TutorialManager.Instance.tutorialCheckPoint.RestartCheckpoint();
                popUpPanel.gameObject.SetActive(true);
                messageText.text = "Oh no! Try again... open the gate at the right moment to catch the Key!";
                popUpPanel.Play("PopUp_FadeIn");
                // Gravity goes off and velocity is multiplied by 0.7 each frame until the squared
                // speed is at most 0.01, a speed of 0.1. Each frame multiplies the squared speed
                // by 0.49, so from speed 5 (squared 25) it takes 11 frames.
                PlayerController.Instance.Rigidbody.useGravity = false;
                while (PlayerController.Instance.Rigidbody.velocity.sqrMagnitude > 0.01f)
                {
                    PlayerController.Instance.Rigidbody.velocity *= 0.7f;
                    yield return null;
                }
                yield return new WaitForSeconds(0.5f);
                // Made kinematic so the tweens move the marble without physics pushing back. It
                // travels over 1.3 s to 0.1 units along -z from the checkpoint, then over 0.2 s
                // onto it. The 1.5 s wait covers both tweens.
                PlayerController.Instance.Rigidbody.isKinematic = true;
                PlayerController.Instance.Rigidbody.velocity = Vector3.zero;
                PlayerController.Instance.transform.DOMove(TutorialManager.Instance.tutorialCheckPoint.transform.position + Vector3.back * 0.1f, 1.3f).OnComplete(
                delegate
                {
                    PlayerController.Instance.transform.DOMove(TutorialManager.Instance.tutorialCheckPoint.transform.position, 0.2f);
                });

                yield return new WaitForSeconds(1.5f);

                // Physics comes back so the marble can fall again from the checkpoint.
                PlayerController.Instance.Rigidbody.isKinematic = false;
                PlayerController.Instance.Rigidbody.useGravity = true;

                yield return new WaitForSeconds(0.5f);
                tapHand.gameObject.SetActive(true);
                tapHand.Play("Tap");
                // The retry tap also reaches the game, which opens the gate again.
                yield return EnableAndWaitTheTouch();
                tapHand.gameObject.SetActive(false);

                popUpPanel.Play("PopUp_FadeOut");
                // Any wrong-path hit reported during the recovery is thrown away here.
                wrongPathTrigger = false;
            }
            yield return null;
        }

        // The right path can arrive while the retry message is still fading out, so that is waited
        // out before hiding.
        while (popUpPanel.isPlaying)
            yield return null;
        popUpPanel.gameObject.SetActive(false);

        // Well Done!
        popUpPanel.gameObject.SetActive(true);
        messageText.text = "Well Done!";
        popUpPanel.Play("PopUp_FadeIn");
        // Unlike ShowMessageToTap, this message is closed by the next-message signal rather than a
        // tap.
        yield return WaitTheNextMessage();
        yield return new WaitForSeconds(0.5f);
        popUpPanel.Play("PopUp_FadeOut");

        while (popUpPanel.isPlaying)
            yield return null;
        popUpPanel.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.5f);

        // You can spot gadgets
        circleHighlight.DOFade(1f, 0.5f);
        // Placed at its anchor before the fade-in, so the spotlight appears already in position.
        circleHighlight.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        circleHighlight.GetComponent<RectTransform>().DOScale(1f, 0.5f);
        // With enableTouch false, game touches stay off, and these taps only close the messages.
        yield return ShowMessageToTap("While playing, you can spot gadgets.\nThis one, for example, is an Arrow!", false, false, true);
        yield return ShowMessageToTap("The Arrow will push your Marble forward.", false, false, true);
        circleHighlight.DOFade(0f, 0.5f);
        circleHighlight.GetComponent<RectTransform>().DOScale(7f, 0.5f);
        // Here the tap does reach the game and opens the gate; the spotlight is already fading
        // out.
        yield return ShowMessageToTap("Ok, now <u>Tap anywhere</u> on the screen to open the gate.", true, true, false);
        yield return WaitTheNextMessage();
        yield return new WaitForSeconds(0.5f);

        // Gadgets are activated if they were touched
        circleHighlight.DOFade(1f, 0.5f);
        circleHighlight.GetComponent<RectTransform>().DOScale(1f, 0.5f);
        yield return ShowMessageToTap("The gadget is activated as long as the Marble touches it. You can see it from the aura around it.", false, false, true);
        circleHighlight.DOFade(0f, 0.5f);
        circleHighlight.GetComponent<RectTransform>().DOScale(7f, 0.5f);
        yield return new WaitForSeconds(0.5f);

        // Tap to use
        yield return ShowMessageToTap("Now it's time to use it!\nSimply <u>Tap anywhere</u> on the screen!", true, true, false);
        popUpPanel.gameObject.SetActive(true);
        messageText.text = "Woohoo!";
        popUpPanel.Play("PopUp_FadeIn");
        yield return WaitTheNextMessage();
        yield return new WaitForSeconds(0.5f);
        popUpPanel.Play("PopUp_FadeOut");

        while (popUpPanel.isPlaying)
            yield return null;
        popUpPanel.gameObject.SetActive(false);

        // Let's test your abilities. Catch all the Coins
        // Reset before the tap that opens the gate, so every coin caught in this run is counted.
        coins = 0;
        yield return ShowMessageToTap("Ok! Let's test your abilities and try to catch all the coins here!", true, true, false);
        // Touches stay on through the whole run so the player can act on gadgets. The run ends
        // when either path trigger fires.
        GameTouchController.Instance.GameTouchesEnabled = true;
        yield return WaitForPathTrigger();
        GameTouchController.Instance.GameTouchesEnabled = false;

        yield return WaitTheNextMessage();
        fullBlack.DOFade(0.3f, 0.5f);
        // Picks the message by coin count; for example, 3 coins shows "Almost there!". Only the
        // zero-coin message shows the continue indicator.
        switch (coins)
        {
            case 0:
                yield return ShowMessageToTap("Oh no! Don't worry, you will improve!", false, false, true);
                break;
            case 1:
                yield return ShowMessageToTap("You need more exercise! But don't worry, you will improve!", false, false, false);
                break;
            case 2:
                yield return ShowMessageToTap("Not bad, but you can do better!", false, false, false);
                break;
            case 3:
                yield return ShowMessageToTap("Well done! Almost there!", false, false, false);
                break;
            case 4:
                yield return ShowMessageToTap("Well done! You are the best!", false, false, false);
                break;
        }
        // Removes the 0.3 dimming added before the score message.
        fullBlack.DOFade(0f, 0.5f);
        yield return new WaitForSeconds(0.5f);

        // Quick Tap : Release the Marble with a quick tap!
        circleHighlight.GetComponent<RectTransform>().anchoredPosition = new Vector2(492f + CameraController.Instance.ScreenProp * 231f, 150f + CameraController.Instance.ScreenProp * 72.3f);
        circleHighlight.DOFade(1f, 0.5f);
        circleHighlight.GetComponent<RectTransform>().DOScale(1f, 0.5f);
        yield return ShowMessageToTap("Here you can see a Switch. Be ready to <u>Tap anywhere</u> when the Marble activates the Switch!", false, false, true);
        circleHighlight.DOFade(0f, 0.5f);
        circleHighlight.GetComponent<RectTransform>().DOScale(7f, 0.5f);
        yield return new WaitForSeconds(0.5f);

        yield return ShowMessageToTap("Ready?\n<u>Tap anywhere</u> to open the gate...", true, true, false);
        // Turned on again because the touch helper inside ShowMessageToTap switched touches off
        // after its tap, and the quick tap at the Switch needs them.
        GameTouchController.Instance.GameTouchesEnabled = true;
        wrongPathTrigger = rightPathTrigger = false;
        while (!rightPathTrigger)
        {
            // Wrong Path
            if (wrongPathTrigger)
            {
                GameTouchController.Instance.GameTouchesEnabled = false;

                // return the Marble 
                TutorialManager.Instance.tutorialCheckPoint.RestartCheckpoint();
                popUpPanel.gameObject.SetActive(true);
                messageText.text = "Oops!...";
                popUpPanel.Play("PopUp_FadeIn");
                // Unlike the key step, the marble is not braked. The code waits 1.5 s, then until
                // its squared speed is at most 0.01.
                yield return new WaitForSeconds(1.5f);
                while (PlayerController.Instance.Rigidbody.velocity.sqrMagnitude > 0.01f)
                    yield return null;

                PlayerController.Instance.Rigidbody.isKinematic = true;
                PlayerController.Instance.Rigidbody.velocity = Vector3.zero;
                // Same two-stage return as the key step, but the first leg takes 1.5 s. The 1.7 s
                // wait covers 1.5 + 0.2.
                PlayerController.Instance.transform.DOMove(TutorialManager.Instance.tutorialCheckPoint.transform.position + Vector3.back * 0.1f, 1.5f).OnComplete(
                delegate
                {
                    PlayerController.Instance.transform.DOMove(TutorialManager.Instance.tutorialCheckPoint.transform.position, 0.2f);
                });

                yield return new WaitForSeconds(1.7f);
                popUpPanel.Play("PopUp_FadeOut");
                while (popUpPanel.isPlaying)
                    yield return null;
                popUpPanel.gameObject.SetActive(false);

                PlayerController.Instance.Rigidbody.isKinematic = false;
                PlayerController.Instance.Rigidbody.useGravity = true;

                yield return new WaitForSeconds(0.5f);
                // The retry message's tap reaches the game and reopens the gate; touches are then
                // kept on for the Switch tap.
                yield return ShowMessageToTap("Let's try again! Be ready to <u>Tap anywhere</u> when the Marble hits the Switch!", true, true, false);
                GameTouchController.Instance.GameTouchesEnabled = true;

                screenTouched = wrongPathTrigger = false;
            }
            yield return null;
        }
        GameTouchController.Instance.GameTouchesEnabled = false;

        yield return WaitTheNextMessage();
        yield return new WaitForSeconds(0.5f);

        // Stoppers. Keep me Tapped...
        yield return ShowMessageToTap("Good! This is the last Tip, then the Tutorial is completed:", false, false, true);
        // The spotlight is moved to (0, 208) over the Stopper while it fades in.
        circleHighlight.DOFade(1f, 0.5f);
        circleHighlight.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 208f);
        circleHighlight.GetComponent<RectTransform>().DOScale(1f, 0.5f);
        yield return ShowMessageToTap("This is a Stopper, it can freeze the marble as long as you need.", false, false, true);
        circleHighlight.DOFade(0f, 0.5f);
        circleHighlight.GetComponent<RectTransform>().DOScale(7f, 0.5f);

        // Keep me Tapped
        yield return ShowMessageToTap("<u>Tap anywhere</u> on the screen to open the gate.", true, true, false);
        wrongPathTrigger = rightPathTrigger = false;
        // Touches are needed for the tap-and-hold at the Stopper, so they stay on during the run.
        GameTouchController.Instance.GameTouchesEnabled = true;
        while (!rightPathTrigger)
        {
            // Wrong Path
            if (wrongPathTrigger)
            {
                GameTouchController.Instance.GameTouchesEnabled = false;
                // The hold hint may still be showing when the marble goes wrong, so the hand is
                // hidden first.
                tapHand.gameObject.SetActive(false);

                // return the Marble 
                TutorialManager.Instance.tutorialCheckPoint.RestartCheckpoint();
                popUpPanel.gameObject.SetActive(true);
                messageText.text = "Oops!...";
                popUpPanel.Play("PopUp_FadeIn");
                yield return new WaitForSeconds(1.5f);
                while (PlayerController.Instance.Rigidbody.velocity.sqrMagnitude > 0.01f)
                    yield return null;

                PlayerController.Instance.Rigidbody.isKinematic = true;
                PlayerController.Instance.Rigidbody.velocity = Vector3.zero;
                // Three chained tweens: 0.2 s back along z, 1.5 s to 0.15 units along -z from the
                // checkpoint, then 0.2 s onto it. The 1.9 s wait equals their total.
                PlayerController.Instance.transform.DOLocalMoveZ(PlayerController.Instance.transform.position.z - 0.15f, 0.2f).OnComplete(
                delegate
                {
                    PlayerController.Instance.transform.DOMove(TutorialManager.Instance.tutorialCheckPoint.transform.position + Vector3.back * 0.15f, 1.5f).OnComplete(
                    delegate
                    {
                        PlayerController.Instance.transform.DOMove(TutorialManager.Instance.tutorialCheckPoint.transform.position, 0.2f);
                    });
                });

                yield return new WaitForSeconds(1.9f);
                popUpPanel.Play("PopUp_FadeOut");
                while (popUpPanel.isPlaying)
                    yield return null;
                popUpPanel.gameObject.SetActive(false);

                PlayerController.Instance.Rigidbody.isKinematic = false;
                PlayerController.Instance.Rigidbody.useGravity = true;

                yield return new WaitForSeconds(0.5f);
                yield return ShowMessageToTap("<u>Tap & Hold</u> when the Marble hits the Stopper, and wait the right moment to release it!", true, true, false);

                GameTouchController.Instance.GameTouchesEnabled = true;

                screenTouched = wrongPathTrigger = false;
            }
            yield return null;
        }
        // The hand may still be up from the hold or release hint when the right path is reached.
        tapHand.gameObject.SetActive(false);

        GameTouchController.Instance.GameTouchesEnabled = false;

        // Congratulations
        yield return new WaitForSeconds(1f);
        // Dims the scene to 0.5 behind the closing messages; it is cleared after the first one.
        fullBlack.DOFade(0.5f, 0.5f);
        yield return ShowMessageToTap("Congratulations!\nNow you are ready to start building your own Marble Collection!", false, false, true);
        fullBlack.DOFade(0f, 0.5f);
        yield return ShowMessageToTap("Let's see how long you can last!", false, false, true);

        // Touches are given back to the game before TutorialManager is told the tutorial has
        // ended.
        GameTouchController.Instance.GameTouchesEnabled = true;
        TutorialManager.Instance.TutorialEnded();
    }
}
