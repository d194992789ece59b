/*
 * Spins its object about the screen axis at 300 degrees per second, counterclockwise for Left and
 * clockwise for Right; other movement types leave it still, and TurnOn switches the direction.
 */
using UnityEngine;

public class TargetMovement : MonoBehaviour
{
    private MovementType type = MovementType.Right;
    public MovementType GetMoveType
    {
        get { return type; }
    }

    private float speed = 300f;

    public void TurnOn(MovementType t)
    {
        type = t;
    }

    // Update is called once per frame
    void Update()
    {
        if(type == MovementType.Left)
        {
            transform.eulerAngles += Vector3.forward * speed * Time.deltaTime;
        }
        else if(type == MovementType.Right)
        {
            transform.eulerAngles -= Vector3.forward * speed * Time.deltaTime;
        }
    }
}
