/*
 * Shows the closing screen with either the game-over or the victory text. When the timeout timer
 * ends, or a jump or pause button is pressed, it fades to the title screen, and a flag makes sure
 * that fade is started just once.
 */
using UnityEngine;

public class ThanksForPlayingController : MonoBehaviour
{
    #region Externally Accessible Methods

    private static readonly string DeathMessageTop = "♥ GAME OVER ♥";
    private static readonly string DeathMessageBottom = "Better love next time!";
    private static readonly string VictoryMessageTop = "♥ LOVE HAS PREVAILED ♥";
    private static readonly string VictoryMessageBottom = "Thanks for playing!";

    public enum Message
    {
        Death,
        Victory,
    }

    public void Setup(Message message)
    {
        if (message == Message.Death)
        {
            topLabel.text = DeathMessageTop;
            bottomLabel.text = DeathMessageBottom;
        }
        else
        {
            topLabel.text = VictoryMessageTop;
            bottomLabel.text = VictoryMessageBottom;
        }
    }

    #endregion
    #region Private

    public TextMesh topLabel;
    public TextMesh bottomLabel;
    public CoroutineTimer timeOutTimer;

    private bool endingScene;

    #endregion
    #region MonoBehaviour Messages

    private void Start()
    {
        timeOutTimer.Start(gameObject, endScene);
    }

    private void Update()
    {
        if (Controls.GetButtonDown("1P Jump") || Controls.GetButtonDown("2P Jump") || Controls.GetButton("1P Pause") || Controls.GetButtonDown("2P Pause"))
        {
            endScene();
        }
    }

    #endregion
    #region Private Methods

    private void endScene()
    {
        // The timer and button presses can both call this, so the flag stops a second fade
        // request.
        if (endingScene)
        {
            return;
        }

        endingScene = true;
        GameManager.SharedInstance.FadeOutToScreen(GameManager.SharedInstance.StartTitleScreen);
    }

    #endregion
}
