/*
 * Rewards an astronaut that enters a side trigger while moving in that side's direction. Unless
 * the game is over, it grants score, gems, VIP-bar progress, sounds and gem popups. The astronaut
 * is then marked scored, faded out and scheduled for removal. Kids count only when isKidVIP is set
 * and get the +5 gem bonus from the global VIP mode; other types get it from their own isVIP flag.
 */
using UnityEngine;

public class ScoreTrigger : MonoBehaviour {

	public bool isRightTrigger;
	Astronaut transferedAstronaut;

	void OnTriggerEnter2D(Collider2D other) {
		if(other.tag == "Astronaut") {
			transferedAstronaut = other.GetComponent<Astronaut>();
			// Only passes whose direction matches this trigger's side count; an astronaut crossing
			// the other way is ignored here.
			if((isRightTrigger == true && transferedAstronaut.IsMovingRight() == true) ||
				(isRightTrigger == false && transferedAstronaut.IsMovingRight() == false)) {

				if(GameplayManager.instance.GameOver != true) {
					// A kid without isKidVIP earns nothing but still goes through the removal
					// steps below.
					if(transferedAstronaut.AstronautType == "kids" && transferedAstronaut.isKidVIP == true) {
						GameController.instance.AddScore(transferedAstronaut.scoreValue);
						GameController.instance.AddGems(transferedAstronaut.gemValue);
						if(GameplayManager.instance.isVipEnabled == true) {
							GameController.instance.AddGems(5);
							// The bonus is added to the total and also tallied separately in
							// GemsInGameplay.
							GameplayManager.instance.GemsInGameplay += 5;
						}
						
						// Every counted pass adds 2 both to the VIP bar on screen and to the
						// manager's own tally.
						GameController.instance.uiGameplay.AddVIPprogress(2f);
						GameplayManager.instance.VipProgress += 2;
						
						AudioController.instance.PlayClip(GameplayManager.instance.GemsSound);
						AudioController.instance.PlayClip(GameplayManager.instance.PointsSound);
						AudioController.instance.PlayClip(GameplayManager.instance.VIPBonusSound);
						// The popup goes to the side that was crossed, and the +5 bonus popup is
						// shown before the base gem popup.
						if(isRightTrigger == false) {
							if(GameplayManager.instance.isVipEnabled == true) {
								GameplayManager.instance.pointsLeft.ShowGemPoints(5);
							}
							GameplayManager.instance.pointsLeft.ShowGemPoints(transferedAstronaut.gemValue);
	                        
						} else {
							if(GameplayManager.instance.isVipEnabled == true) {
								GameplayManager.instance.pointsRight.ShowGemPoints(5);
							}
							GameplayManager.instance.pointsRight.ShowGemPoints(transferedAstronaut.gemValue);
						}
					}
					if(transferedAstronaut.AstronautType != "kids") {
						GameController.instance.AddScore(transferedAstronaut.scoreValue);
						GameController.instance.AddGems(transferedAstronaut.gemValue);
						if(transferedAstronaut.isVIP == true) {
							GameController.instance.AddGems(5);
							GameplayManager.instance.GemsInGameplay += 5;
						}
						
						GameController.instance.uiGameplay.AddVIPprogress(2f);
						GameplayManager.instance.VipProgress += 2;

						// Unlike the kid branch, sounds play only for non-zero rewards.
						if(transferedAstronaut.gemValue > 0) {
							AudioController.instance.PlayClip(GameplayManager.instance.GemsSound);
						}

						if(transferedAstronaut.scoreValue > 0) {
							AudioController.instance.PlayClip(GameplayManager.instance.PointsSound);
						}

						if(transferedAstronaut.isVIP == true) {
							AudioController.instance.PlayClip(GameplayManager.instance.VIPBonusSound);
						}
						if(isRightTrigger == false) {
							if(transferedAstronaut.isVIP == true) {
								GameplayManager.instance.pointsLeft.ShowGemPoints(5);
							}
							GameplayManager.instance.pointsLeft.ShowGemPoints(transferedAstronaut.gemValue);
	                        
						} else {
							if(transferedAstronaut.isVIP == true) {
								GameplayManager.instance.pointsRight.ShowGemPoints(5);
							}
							GameplayManager.instance.pointsRight.ShowGemPoints(transferedAstronaut.gemValue);
						}
					}
					
				}

				// These removal steps run even after game over. "general" astronauts get
				// DestroyVIP after 3 s, while every other type gets it at once.
				if(transferedAstronaut.AstronautType == "general") {
					transferedAstronaut.Invoke("DestroyVIP", 3);
				} else {
					transferedAstronaut.DestroyVIP();
				}

				//Tutorial check
				if(transferedAstronaut.TutorialAstronaut == true) {
					// Advancing here is how the transfer steps of the tutorial are completed.
					TutorialManager.instance.NextTutorialStep();
				}
				transferedAstronaut.FadeoutLoopedSound();
				transferedAstronaut.Scored();
				// DestroyScored runs on the astronaut 3 s later, in scaled game time.
				transferedAstronaut.Invoke("DestroyScored", 3);
			}
		}
	}
}
