/*
 * A special astronaut that sets the Dark flag on the gameplay SkullyEffect animator, plays a
 * slow-motion clip on Start and raises AstronautsManager.SkullyOnStage. Scored, DestroyAstronaut
 * and JustDestroyAstronaut each clear Dark, lower the count and then call base.Scored.
 */
using UnityEngine;
using DG.Tweening;

public class AstronautSkully : Astronaut
{
    public Animator SkullyEffect;
    public AudioClip SlowMotionSound;
    public AudioClip SlowMotionEndSound;

    private void Start()
    {
        base.Start();
        GameplayManager.instance.SkullyEffect.GetComponent<Animator>().SetBool("Dark", true);
        AudioController.instance.PlayClip(this.SlowMotionSound, 1, 1, false);
        // Every exit path below decrements this count once.
        AstronautsManager.instance.SkullyOnStage++;
    }

    private void Update()
    {
    }

    public override void Scored()
    {
        GameplayManager.instance.SkullyEffect.GetComponent<Animator>().SetBool("Dark", false);
        AstronautsManager.instance.SkullyOnStage--;
        base.Scored();
    }

    public override void DestroyAstronaut()
    {
        GameplayManager.instance.SkullyEffect.GetComponent<Animator>().SetBool("Dark", false);
        AstronautsManager.instance.SkullyOnStage--;
        // Ends through base.Scored rather than the base destroy method.
        base.Scored();
    }

    public override void JustDestroyAstronaut()
    {
        GameplayManager.instance.SkullyEffect.GetComponent<Animator>().SetBool("Dark", false);
        AstronautsManager.instance.SkullyOnStage--;
        base.Scored();
    }
}
