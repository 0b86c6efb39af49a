/*
 * Error dialog whose only button hides its own canvas by name.
 */
using UnityEngine;

public class UIInternetError : MonoBehaviour {

    #region Buttons
    public void ButtonOK()
    {
        UIController.instance.HideCanvas("UIInternetError");
    }

    #endregion
}
