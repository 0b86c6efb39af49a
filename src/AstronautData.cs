/*
 * A serializable record of one astronaut type: its unlock state and gem cost, its speed, its point
 * and gem rewards, its prefab, and the art and sounds the shop and game-over screens show for it.
 */
using UnityEngine;

[System.Serializable]
public class AstronautData
{
    public string name;
    public int order;
    public bool isUnlocked;
    public int unlockCost;
    public float speed;
    public int pointsReward;
    public int gemReward;
    public int RandomIdleAnimations;
    public GameObject astronautPrefabs;
    public Sprite[] gameOverSprite;
    public RuntimeAnimatorController iconAnimator;
    public RuntimeAnimatorController previewSmallAnimator;
    public Sprite previewBigSpriteLocked;
    public Sprite previewBigSpriteUnlocked;
    public string description;
    public AudioClip shopTaunt;
}
