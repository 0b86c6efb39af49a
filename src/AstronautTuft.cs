/*
 * Lets a tuft, unless killed, drop its path tween and restart movement through SetMove(true,
 * true).
 */
using UnityEngine;
using DG.Tweening;

public class AstronautTuft : Astronaut
{

    public virtual void ChangePath()
    {
        if (this.killed)
        {
            return;
        }
        this.pathTween.Kill(false);
        SetMove(true, true);
    }
}
