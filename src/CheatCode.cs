/*
 * Checks a button-press sequence across settings buttons and, when it completes, shows this object
 * so typed codes can grant points, mark the game purchased or clear the pro-version flag. The
 * sequence is Tutorial, Tutorial, Music, Vibro, Sounds.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheatCode : MonoBehaviour
{
    [SerializeField]
    private InputField cheatCodeInput;

    [SerializeField]
    private int sequence = -1;
    #region Unity methods

    private void OnDisable ()
    {
        // If only this component is disabled, the whole GameObject is deactivated with it.
        gameObject.SetActive (false);
    }

    #endregion

    #region Public methods

    public void InsertCheatCode (string newCode)
    {
        // An unmatched code leaves the input text as it is.
        if (newCode == "tri3k")
        {
            PointsManager.Instance.AddPoints (3000);
            cheatCodeInput.text = System.String.Empty; 
        }
        else if (newCode == "trinoads")
        {
            GameBillings.Instance.GameBeenPurchased ();
            cheatCodeInput.text = System.String.Empty;
        }
        else if (newCode == "triads")
        {
            PlayerPrefsMC.DeleteKey (PlayerPrefsKeys.IsProVersion);
            // Saving makes the deleted key persist on disk.
            PlayerPrefsMC.SaveFile ();
            cheatCodeInput.text = System.String.Empty;
        }
    }

    public void ButtonTutorial()
    {
        if (sequence == -1)
        {
            sequence = 0;
        }
        else if (sequence == 0)
        {
            sequence = 1;
        }
        else if (sequence != 1)
        {
            sequence = -1;
        }
    }

    public void ButtonMusic ()
    {
        if (sequence == 1)
        {
            sequence = 2;
        }
        else
        {
            sequence = -1;
        }
    }

    public void ButtonVibro()
    {
        if (sequence == 2)
        {
            sequence = 3;
        }
        else
        {
            sequence = -1;
        }
    }

    public void ButtonSounds ()
    {
        if (sequence == 3)
        {
            gameObject.SetActive(true);
            // Resets to 0 rather than -1, so after a success one Tutorial press moves straight to
            // step 1.
            sequence = 0;
        }
        else
        {
            sequence = -1;
        }
    }

    #endregion
}
