/*
 * Pages through a three-step tutorial: each step change updates the n/3 label, fires the animator
 * trigger Step1, Step2 or Step3, and disables the arrow that would leave the range. Enabling the
 * canvas restarts at step 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHowToPlay : MonoBehaviour
{
    public Text stepInfoText;
    public Animator howToAnimator;
    public Button buttonLeft, buttonRight;
    int currentStep = 1;

    void OnEnable()
    {
        currentStep = 1;
        StepUpdate();
    }

    void StepUpdate()
    {
        stepInfoText.text = currentStep + "/3";
        howToAnimator.SetTrigger("Step"+currentStep);
        if (currentStep == 1)
        {
            buttonLeft.interactable = false;
            buttonRight.interactable = true;
        }
        else if (currentStep == 2)
        {
            buttonLeft.interactable = true;
            buttonRight.interactable = true;
        }
        else
        {
            buttonLeft.interactable = true;
            buttonRight.interactable = false;
        }
    }

    #region Buttons

    public void ButtonRight()
    {
        currentStep++;
        // Clamped rather than wrapped, so going past step 3 re-fires the Step3 trigger.
        if (currentStep > 3)
            currentStep = 3;

        StepUpdate();
    }

    public void ButtonLeft()
    {
        currentStep--;
        // The same clamp at the lower end keeps the step at 1.
        if (currentStep < 1)
            currentStep = 1;

        StepUpdate();
    }

    public void ButtonClose()
    {
        UIController.instance.HideCanvas("UIHowToPlay");
    }

    #endregion
}
