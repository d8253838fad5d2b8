/*
 * Raises two idle callbacks: DoSeconds3 after more than 3 seconds and DoSeconds5 after more than 5
 * seconds without a mouse press or touch. Each repeats at that interval while input stays absent.
 */
using System;
using UnityEngine;

public class EachSecondsDo : MonoBehaviour
{
    public static Action DoSeconds3 = () => { Debug.Log("3"); };
    public static Action DoSeconds5 = () => { Debug.Log("5"); };
    private float seconds3;
    private float seconds5;

    private void Start()
    {
        // Idle time counts from when this component starts, not from the game's startup.
        seconds3 = seconds5 = Time.time;
    }

    private void Update()
    {
        // A held touch resets both timers every frame, so neither callback fires until all fingers
        // lift.
        if (Input.GetMouseButtonDown(0) || Input.touchCount > 0)
        {
            seconds3 = seconds5 = Time.time;
            return;
        }

        if (Time.time - seconds3 > 3)
        {
            Seconds3Fun();
        }

        if (Time.time - seconds5 > 5)
        {
            Seconds5Fun();
        }
    }

    private void Seconds3Fun()
    {
        DoSeconds3();
        seconds3 = Time.time;
    }

    private void Seconds5Fun()
    {
        DoSeconds5();
        seconds5 = Time.time;
    }
}
