/*
 * Polls the keyboard each frame and broadcasts a movement through a static event that the health
 * bar and target holders subscribe to, while R reloads the current scene.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class InputBroadcast : MonoBehaviour
{
    public static Action<MovementType> onGameInput;

    private void Start()
    {
        Application.targetFrameRate = 144;
    }

    // Update is called once per frame
    void Update()
    {
        //Left
        if (Input.GetKeyDown(KeyCode.Z))
        {
            // Because of the else-if chain, only the first matching key fires in a frame, so Z and
            // X together send only Left.
            onGameInput?.Invoke(MovementType.Left);
        }
        //Right
        else if (Input.GetKeyDown(KeyCode.X))
        {
            onGameInput?.Invoke(MovementType.Right);
        }
        //Shoot
        else if (Input.GetKeyDown(KeyCode.N) || Input.GetKeyDown(KeyCode.M))
        {
            onGameInput?.Invoke(MovementType.Straight);
        }
        else if (Input.GetKeyDown(KeyCode.Space))
        {
            onGameInput?.Invoke(MovementType.Ending);
        }

        // Restart sits outside the chain, so it still happens on a frame that also broadcast a
        // movement.
        if(Input.GetKeyDown(KeyCode.R))
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
    }
}

public enum MovementType
{
    Left,
    Right,
    Straight, //PlayerMovement Up
    Ending
}
