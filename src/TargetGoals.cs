using System;
using UnityEngine;

public class TargetGoals : MonoBehaviour
{
    private int currentTarget;

    [SerializeField]
    private GameObject[] targets;

    [SerializeField]
    private GameObject[] lookAhead;

    public static Action<Transform, MovementType, Transform, bool> calculateScore;
    public static Action<Vector2, Vector2, MovementType> theEnd;

    private Vector2 endingDirection;

    //Subscribe / Unsubscribe
    private void OnEnable()
    {
        InputBroadcast.onGameInput += Shoot;
        // A holder with no targets is the final stage: it draws the guide line at once and the next
        // input ends the game.
        if(targets.Length == 0)
        {
            SetEnding();
        }
    }

    private void OnDisable()
    {
        InputBroadcast.onGameInput -= Shoot;
    }

    private void Start()
    {
        if (targets.Length > 1)
        {
            HighlightTarget(Color.blue);
        }
        else if (targets.Length > 0)
        {
            HighlightTarget(Color.red);
        }
    }

    private void SetEnding()
    {
        // The guide direction is fixed at enable time; later rotation is measured against it in
        // DidEnding.
        endingDirection = transform.up;

        // Requires at least one child to host the line renderer.
        var line = transform.GetChild(0).gameObject.AddComponent<LineRenderer>();
        line.startColor = Color.red;
        line.endColor = Color.red;

        line.useWorldSpace = true;
        line.startWidth = 0.1f;

        line.positionCount = 2;
        line.SetPositions(new Vector3[] { transform.position, transform.position + (Vector3)endingDirection*100f });
    }

    private void DidEnding(MovementType type)
    {
        theEnd?.Invoke(endingDirection, transform.up, type);
        Debug.Log("You Win!");
        // The game is over: disabling fires OnDisable, so later keys do not end it again.
        enabled = false;
    }

    private void Shoot(MovementType type)
    {
        if(targets.Length == 0)
        {
            DidEnding(type);
            return;
        }

        calculateScore?.Invoke(transform, type, targets[currentTarget].transform, currentTarget == targets.Length - 1);
        
        // Hitting the last target hands control to it: it inherits this rotation, gets its own
        // TargetGoals enabled and keeps turning in this shot's direction, or this holder's if the
        // shot was not a turn.
        if (currentTarget == targets.Length - 1)
        {
            for(int i=0; i< lookAhead.Length; i++)
            {
                lookAhead[i].SetActive(true);
            }

            targets[currentTarget].transform.eulerAngles = transform.eulerAngles;
            targets[currentTarget].GetComponent<TargetGoals>().enabled = true;
            targets[currentTarget].GetComponent<TargetMovement>().enabled = true;
            targets[currentTarget].GetComponent<LineRenderer>().enabled = true;
            targets[currentTarget].GetComponent<TargetMovement>().TurnOn(type == MovementType.Straight || type == MovementType.Ending ? GetComponent<TargetMovement>().GetMoveType : type);

            HighlightTarget(Color.white);
            // Deactivating this object also fires OnDisable, so it stops receiving input.
            gameObject.SetActive(false);
        }
        else
        {
            targets[currentTarget].SetActive(false);
        }

        currentTarget++;
        // Blue marks targets needing a straight shot, red the final one needing a turn.
        if (currentTarget < targets.Length - 1)
        {
            HighlightTarget(Color.blue);
        }
        else if (currentTarget < targets.Length)
        {
            HighlightTarget(Color.red);
        }
    }

    private void HighlightTarget(Color color)
    {
        targets[currentTarget].GetComponent<SpriteRenderer>().color = color;
    }
}
