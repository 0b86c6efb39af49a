/*
 * Forwards intro and outro triggers to the animator on this object's first child.
 */
using UnityEngine;

public class Docks : MonoBehaviour
{
    public void IntroAnimation()
    {
        this.transform.GetChild(0).GetComponent<Animator>().SetTrigger("Intro");
    }

    public void OutroAnimation()
    {
        this.transform.GetChild(0).GetComponent<Animator>().SetTrigger("Outro");
    }

}
