/*
 * Drains a UI slider over time once the first game input arrives, adds each hit's health change
 * sent by the score code, and reloads the active scene when the slider reaches zero.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Healthbar : MonoBehaviour
{
    [SerializeField]
    private float decreasePerSecond = 0.1f;
    private bool started;

    [SerializeField]
    private Slider slider;

    //Subscribe / Unsubscribe
    private void OnEnable()
    {
        InputBroadcast.onGameInput += StartHealthBar;

        ScoreCalculator.applyToHealthbar += ApplyToHealthbar;
    }

    private void OnDisable()
    {
        InputBroadcast.onGameInput -= StartHealthBar;

        ScoreCalculator.applyToHealthbar -= ApplyToHealthbar;
    }

    private void StartHealthBar(MovementType type)
    {
        started = true;
    }

    /// <summary>
    /// Update is called once per frame.
    /// </summary>
    void Update()
    {
        if(started == false)
        {
            return;
        }

        // Drain scales with frame time, so at 0.1 per second a slider running from 1 down to 0
        // empties in ten seconds at any frame rate.
        slider.value -= decreasePerSecond * Time.deltaTime;
        if (slider.value <= 0.0f)
        {
            Debug.Log("You lost!");
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
    }

    private void ApplyToHealthbar(float value)
    {
        slider.value += value;
    }
}
