/*
 * On the end event it stops the game by setting the time scale to zero and logs the final score;
 * Start restores normal time, which otherwise stays at zero after a scene reload.
 */
using UnityEngine;

public class WinLogic : MonoBehaviour
{
    [SerializeField]
    private ScoreCalculator scoreCalculator;

    //Subscribe / Unsubscribe
    private void OnEnable()
    {
        ScoreCalculator.showEnd += ShowEnd;
    }

    private void OnDisable()
    {
        ScoreCalculator.showEnd -= ShowEnd;
    }

    private void Start()
    {
        Time.timeScale = 1f;
    }

    private void ShowEnd()
    {
        Time.timeScale = 0;
        Debug.Log("Total Score: "+ scoreCalculator.GetScore.ToString());
    }
}
