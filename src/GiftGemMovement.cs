/*
 * Animates a UI gem in two phases each time it is enabled. It spins and drifts toward a random
 * waypoint around targetRect, then flies to a point within about 20 units of it and hides its
 * image on arrival. Speeds are derived from the starting distance, so the trip takes about the
 * same time however far the gem starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftGemMovement : MonoBehaviour {
    public float gemSpeedRotation;
    public float gemSpeedStepOne;
    public float gemSpeedStepTwo;
    public Vector2  startPos;
    public Vector3 targetPos;
    public RectTransform targetRect;

    RectTransform rectTransform;
    Vector2 targetTemp;
    Vector2 targetFinal;
    float timer;
    float distance;


    void Awake() {
        rectTransform  = GetComponent<RectTransform>();
        // The position at Awake is captured once, so every re-enable restarts the flight from the
        // same place.
        startPos = rectTransform.anchoredPosition;
    }

    void OnEnable() {
        GetComponent<Image>().enabled = true;
        rectTransform.anchoredPosition = startPos;
        timer = 0f;
        targetTemp = targetRect.anchoredPosition + new Vector2(Random.Range(-300f, 300f), Random.Range(-300f, 300f));
        targetFinal = targetRect.anchoredPosition + new Vector2(Random.Range(-20, 20),Random.Range(-20, 20));
        distance = Vector2.Distance(rectTransform.anchoredPosition, targetFinal);
        // Both speeds scale with the start distance and overwrite any inspector values; e.g. 400
        // units apart gives 200 units/s for phase one and 800 units/s for phase two.
        gemSpeedStepOne = distance / 2;
        gemSpeedStepTwo = distance * 2;
    }

    void Update() {
        distance = Vector2.Distance(rectTransform.anchoredPosition, targetFinal);
        timer += Time.deltaTime;
        
        // For the first 0.8 s the gem heads for the scattered waypoint; after that it homes in on
        // the final point at the faster speed.
        if(timer < 0.8f) {
            transform.Rotate(0f, 0f, gemSpeedRotation * Time.deltaTime);
            rectTransform.anchoredPosition = Vector2.MoveTowards(rectTransform.anchoredPosition, targetTemp, gemSpeedStepOne * Time.deltaTime);
        } else {
            transform.Rotate(0f, 0f, gemSpeedRotation * Time.deltaTime);
            rectTransform.anchoredPosition = Vector2.MoveTowards(rectTransform.anchoredPosition, targetFinal, gemSpeedStepTwo * Time.deltaTime);
        }
        
        // The distance is measured before this frame's move, so the image hides one frame after
        // the gem gets within 5 units.
        if(distance < 5f) {
            GetComponent<Image>().enabled = false;
        }
    }
}
