/*
 * Grades each shot by the angle between a holder's aim and its target, then updates score, combo
 * multiplier and on-screen texts and passes health changes on through a static event. Target
 * holders call it through two static events, one per shot and one for the final shot, which adds
 * an ending value and raises the end event instead.
 */
using System;
using TMPro;
using UnityEngine;

public class ScoreCalculator : MonoBehaviour
{
    /// <summary>
    /// Tiers are checked in the order perfect, great, good; a shot takes the first whose
    /// minimumAngle exceeds its absolute angle, otherwise it is a miss.
    /// </summary>
    [System.Serializable]
    public struct HitQuality
    {
        public string qualityName;
        [Range(0f, 180f)]
        public float minimumAngle;
        public int scoreValue;
        public int endingValue;
        public float applyToHealth;
        public float multiplierIncreasePerHit;
    }

    private MovementType previousDirection = MovementType.Right;

    private int score;
    public int GetScore
    {
        get { return score; }
    }
    public static Action<float> applyToHealthbar;
    public static Action showEnd;

    private float currentMultiplier = 1f;
    private Vector2 textOffset = new Vector2(0f, 1f);

    [SerializeField]
    private int maxMultiplier = 5;

    [SerializeField]
    private HitQuality hitPerfect;
    [SerializeField]
    private HitQuality hitGreat;
    [SerializeField]
    private HitQuality hitGood;
    [SerializeField]
    private HitQuality hitMiss;

    [SerializeField]
    private TextMeshProUGUI scoreTMP;
    [SerializeField]
    private TextMeshProUGUI qualityText;
    [SerializeField]
    private TextMeshProUGUI multiplierText;
    [SerializeField]
    private TextMeshProUGUI timingText;
    [SerializeField]
    private Color earlyColor;
    [SerializeField]
    private Color lateColor;

    //Subscribe / Unsubscribe
    private void OnEnable()
    {
        TargetGoals.calculateScore += CalculateScore;
        TargetGoals.theEnd += CalculateEnding;
    }

    private void OnDisable()
    {
        TargetGoals.calculateScore -= CalculateScore;
        TargetGoals.theEnd -= CalculateEnding;
    }

    private void CalculateEnding(Vector2 endingDirection, Vector2 aimDirection, MovementType type)
    {
        // The angle is signed so early/late can use its sign; only the absolute value is graded.
        var angle = Vector2.SignedAngle(aimDirection, endingDirection);

        DisplayEarlyLate(angle);
        angle = Mathf.Abs(angle);

        // A final input other than Ending misses at any angle, though early/late is still shown.
        if (type != MovementType.Ending)
        {
            ApplyEnding(hitMiss);
            return;
        }
        //Check if is straigt line or not
        if (angle < hitPerfect.minimumAngle)
        {
            ApplyEnding(hitPerfect);
            return;
        }
        if (angle < hitGreat.minimumAngle)
        {
            ApplyEnding(hitGreat);
            return;
        }
        if (angle < hitGood.minimumAngle)
        {
            ApplyEnding(hitGood);
            return;
        }
        ApplyEnding(hitMiss);


    }

    private void ApplyEnding(HitQuality quality)
    {
        score += quality.endingValue;
        scoreTMP.text = score.ToString();
        qualityText.text = quality.qualityName;

        Debug.Log("Hey");
        showEnd?.Invoke();
    }

    private void ApplyHit(HitQuality quality)
    {
        // Uses the multiplier from before this hit and floors the score at zero, so a miss worth
        // -50 at x1 on a score of 30 leaves 0.
        score = Mathf.Max(score + Mathf.RoundToInt(quality.scoreValue * currentMultiplier), 0);
        scoreTMP.text = score.ToString();

        // Shows the multiplier used for this hit, not the raised one set below.
        multiplierText.text = "x" + currentMultiplier.ToString();
        qualityText.text = quality.qualityName;

        applyToHealthbar?.Invoke(quality.applyToHealth);

        // For example, 4.5 plus an increase of 1 with maxMultiplier 5 becomes 5.
        currentMultiplier = Mathf.Clamp(currentMultiplier + quality.multiplierIncreasePerHit, 1, maxMultiplier);
    }

    private void ApplyHit(HitQuality quality, Transform targetTransform)
    {
        qualityText.transform.position = targetTransform.position + (Vector3)textOffset;
        ApplyHit(quality);
    }

    private void DisplayEarlyLate(float angle)
    {
        // Early means the aim has not yet reached the target: a left turn rotates
        // counterclockwise, so a positive angle is early, and a right turn is the reverse; an
        // angle of exactly zero shows as late.
        if ((angle > 0 && previousDirection == MovementType.Left) || (angle < 0 && previousDirection == MovementType.Right))
        {
            timingText.text = "E";
            timingText.color = earlyColor;
        }
        else
        {
            timingText.text = "L";
            timingText.color = lateColor;
        }
    }

    private void CalculateScore(Transform shooter, MovementType type, Transform target, bool isLast)
    {
        float angle = Vector2.SignedAngle(shooter.up, target.position - shooter.position);
        DisplayEarlyLate(angle);
        angle = Mathf.Abs(angle);

        // Before the last target only a straight shot can score; any other input is a miss.
        if (isLast == false && type != MovementType.Straight)
        {
            currentMultiplier = 1;
            ApplyHit(hitMiss, target);
        }
        else if(isLast == true && (type == MovementType.Straight || type == MovementType.Ending))
        {
            // At the last target a turn is required, so straight or ending input misses.
            currentMultiplier = 1;
            ApplyHit(hitMiss, target);
        }
        else
        {
            //Check if is straigt line or not
            if (angle < hitPerfect.minimumAngle)
            {
                // For example, with tiers of 5, 15 and 30 degrees, an angle of 12 is great and 40
                // is a miss.
                ApplyHit(hitPerfect, target);
            }
            else if (angle < hitGreat.minimumAngle)
            {
                ApplyHit(hitGreat, target);
            }
            else if (angle < hitGood.minimumAngle)
            {
                ApplyHit(hitGood, target);
            }
            else
            {
                // Each miss resets the multiplier before ApplyHit, so the miss is scored at x1.
                currentMultiplier = 1;
                ApplyHit(hitMiss, target);
            }
        }

        // Only a turn at the last target changes the rotation, so other shots leave the remembered
        // direction unchanged and early/late keeps referring to the last turn.
        if (isLast == true && (type == MovementType.Left || type == MovementType.Right))
        {
            previousDirection = type;
        }
    }
}
