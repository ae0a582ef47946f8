using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shop button for one marble. It shows the given MarbleInfo and passes selection on to
/// GameController.
/// </summary>
public class MarbleButton : MonoBehaviour {

    [SerializeField] private Animation _anim;

    // Marble Parameters
    [SerializeField] private Image         marbleImage;
    [SerializeField] private Image         pressedImage;
    [SerializeField] private Text          marbleName;
    [SerializeField] private GameObject    marbleSelected;

    // Marble id or Name
    private MarbleInfo marbleInfo;

    #region Getter_And_Setter

    public string MarbleId {
        get { return marbleInfo.id; }        
    }
    public void SetMarble(MarbleInfo marbleInfo_P) {
        marbleInfo = marbleInfo_P;

        // Set the marble name
        marbleName.text = string.IsNullOrEmpty(marbleInfo.name) ? marbleInfo.id : marbleInfo.name; // if the marble doesnt have a name, set the id into the marblename
        marbleImage.sprite = marbleInfo.spriteImage;

        // Only unlocked marbles are set to white here; locked ones keep the image colour set in
        // the scene.
        if (marbleInfo.unlocked)
            marbleImage.color = Color.white;
    }

    #endregion Getter_And_Setter

    // The user select this marble
    public void MarbleIsSelected() {
        marbleSelected.SetActive(true);
    }

    public void UnselectTheMarble() {
        marbleSelected.SetActive(false);
    }

    /// <summary>
    /// This unlocks the marble and shows it in full colour, but it does not play the bought
    /// animation; ShowMarbleBought does that.
    /// </summary>
    public void MarbleBought() {
        marbleImage.color = Color.white;
        marbleInfo.unlocked = true;
    }

    public void ShowMarbleBought() {
        _anim.Play("MarbleJustBought");
    }

    public void SelectMarble() {
        GameController.Instance.MarbleSelected(marbleInfo);
    }
}
