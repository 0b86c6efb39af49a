/*
 * Shows the tutorial overlay: a tap prompt with a pulsing hand on the left or right side and a
 * text panel that pops when its message changes. It finds its parts by child index in Awake and
 * keeps the running DOTween handles in fields, so each new prompt can stop the previous animation
 * before starting its own.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UITutorial : MonoBehaviour
{
    public Text tutorialInfoTex;

    GameObject tutorialText;
    GameObject TapLeft;
    GameObject TapRight;
    GameObject LeftHand;
    GameObject RightHand;
    GameObject LeftHandText;
    GameObject RightHandText;
    Tweener alphaTween, scaleTween;

    /// <summary>
    /// Depends on the child order: child 0 is the text panel, children 1 and 2 are the left and
    /// right tap groups, each with the hand at index 0 and its caption at index 1.
    /// </summary>
    private void Awake()
    {
        TapLeft = transform.GetChild(1).gameObject;
        TapRight = transform.GetChild(2).gameObject;
        tutorialText = transform.GetChild(0).gameObject;
        LeftHand = transform.GetChild(1).GetChild(0).gameObject;
        RightHand = transform.GetChild(2).GetChild(0).gameObject;
        LeftHandText = transform.GetChild(1).GetChild(1).gameObject;
        RightHandText = transform.GetChild(2).GetChild(1).gameObject;
    }

    void Start ()
    {
		
	}

    void Update ()
    {
		
	}

    /// <summary>
    /// Any direction other than "left" shows the right-hand prompt and hides the left one. The hand
    /// scales to 0.6 over 0.8 s and back, looping with no end until the tween is killed.
    /// </summary>
    public void ShowClickTutorial(string direction)
    {
        alphaTween.Kill();
        scaleTween.Kill();
        GetComponent<CanvasGroup>().alpha = 1;
        if (direction == "left")
        {
            TapLeft.SetActive(true);
            LeftHand.SetActive(true);
            LeftHandText.SetActive(true);

            scaleTween = LeftHand.GetComponent<RectTransform>().DOScale(0.6f, 0.8f).SetEase(Ease.Linear);
            scaleTween.SetLoops(-1, LoopType.Yoyo);
        }
        else
        {
            TapLeft.SetActive(false);
            LeftHand.SetActive(false);
            LeftHandText.SetActive(false);

            TapRight.SetActive(true);
            RightHand.SetActive(true);
            RightHandText.SetActive(true);

            scaleTween = RightHand.GetComponent<RectTransform>().DOScale(0.6f, 0.8f).SetEase(Ease.Linear);
            scaleTween.SetLoops(-1, LoopType.Yoyo);
        }
    }

    public void ShowTextInfo(string textInfo, bool blink)
    {
        tutorialText.SetActive(true);

        // The hand's endless loop is stopped before its handle is taken over.
        scaleTween.Kill();
        scaleTween = RightHand.GetComponent<RectTransform>().DOScale(0.8f, 1f).SetEase(Ease.Linear);
        scaleTween.SetLoops(-1, LoopType.Yoyo);

        scaleTween.Kill();
        GetComponent<CanvasGroup>().alpha = 1;
        tutorialInfoTex.text = textInfo;

        // The punch tween is stored in scaleTween so the next ShowClickTutorial call kills it.
        scaleTween = tutorialText.GetComponent<RectTransform>().DOPunchScale(new Vector3(.2f, .2f, .2f), .4f, 2, 1);
    }

    /// <summary>
    /// Deactivates only the three top-level groups; the hands and captions inside them go hidden
    /// with their parents.
    /// </summary>
    public void HideAll()
    {
        TapLeft.SetActive(false);
        TapRight.SetActive(false);
        tutorialText.SetActive(false);
    }
}
