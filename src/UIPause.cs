/*
 * Pause overlay whose single button asks GameController to resume the game.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPause : MonoBehaviour
{

    #region Buttons

    public void ButtonPlay()
    {
        GameController.instance.UnpauseGame();
    }

    #endregion
}
