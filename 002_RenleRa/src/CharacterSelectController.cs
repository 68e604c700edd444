/*
 * Drives one player's slot on the character-select screen. It steps through SelectionMenuState
 * values and switches between the join prompt and the skin-name view, opening or closing the
 * slot's door through its Animator. It also toggles navigation arrows and writes a localized or
 * custom title. The state is only stored and stepped here; nothing in this class reacts to it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelectController : MonoBehaviour
{
    public PlayerNumber                 playerNumber;
    public GameObject                   door;
    public GameObject                   playerSkinName;
    public GameObject                   playerJoin;
    public GameObject                   NavArrows;
    public Text							playerTitleText;

    private SelectionMenuState          _currentSelectionMenuState;

    public void GoToNextSelectionMenuState()
    {
        // Treats the enum as contiguous values from 0 and stops at the last name's index, so with
        // three states, state 2 stays at 2.
        if ((int)this._currentSelectionMenuState < System.Enum.GetNames(typeof(SelectionMenuState)).Length - 1)
        {
            this._currentSelectionMenuState++;
        }
    }

    public void GoToPreviousSelectionMenuState()
    {
        // Stops at 0, so stepping back from the first state does nothing.
        if ((int)this._currentSelectionMenuState > 0)
        {
            this._currentSelectionMenuState--;
        }
    }

    public SelectionMenuState currentSelectionMenuState
    {
        get
        {
            return this._currentSelectionMenuState;
        }
        set
        {
            this._currentSelectionMenuState = value;
        }
    }

    public void SetupSelectState()
    {
        this.playerSkinName.SetActive(true);
        this.playerJoin.SetActive(false);
        this.door.GetComponent<Animator>().SetBool("isOpen", true);
    }

    public void SetupStartState()
    {
        this.playerSkinName.SetActive(false);
        this.playerJoin.SetActive(true);
        this.door.GetComponent<Animator>().SetBool("isOpen", false);
    }

    public void ShowNavArrows()
    {
        this.NavArrows.SetActive(true);
    }

    public void HideNavArrows()
    {
        this.NavArrows.SetActive(false);
    }

    public void ShowPlayerTitleNumber()
    {
		// Starts at 1, so a playerNumber outside Player1 to Player4 still shows as player 1.
		int playerNum = 1;
		if (this.playerNumber == PlayerNumber.Player1)
		{
			playerNum = 1;
		}
		else if (this.playerNumber == PlayerNumber.Player2)
		{
			playerNum = 2;
		}
		else if (this.playerNumber == PlayerNumber.Player3)
		{
			playerNum = 3;
		}
		else if (this.playerNumber == PlayerNumber.Player4)
		{
			playerNum = 4;
		}

        // The localized text is used as a format string, with the player number as its argument.
        this.playerTitleText.text = string.Format(Localizer.SharedInstance.GetStringValue("GUI.Default.Player"), playerNum);
    }

    public void ShowPlayerTitleCPU()
    {
        this.playerTitleText.text = Localizer.SharedInstance.GetStringValue("GUI.Default.CPU");
    }

    public void ShowPlayerTitleCustom(string titleString)
    {
        this.playerTitleText.text = titleString;
    }
}
