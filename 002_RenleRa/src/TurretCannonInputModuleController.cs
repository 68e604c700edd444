/*
 * Turns the fire button into two signals. CanFireRaw is simply whether the button is held. CanFire
 * also stays true for about 0.2 seconds after the button is released, but only while the player is
 * pressing rapidly. Two presses count as rapid when the second comes within about 0.25 seconds of
 * the first.
 */
using UnityEngine;

public class TurretCannonInputModuleController : ModuleController
{
    private float rapidPressTimer;
    private float sustainTimer;
    private bool sustain;
    private bool rapidPress;
    
    private static readonly float SustainDuration = 0.2f;
    private static readonly float RapidPressThreshold = 0.25f;

    private void Update()
    {
        if (inputFireDown)
        {
            if (rapidPressTimer > 0f)
            {
                rapidPress = true;
                // A value of 0.001 marks the timer as running, as opposed to 0, which means idle.
                // A press while it runs restarts the window.
                rapidPressTimer = 0.001f;
            } 
            else if (rapidPressTimer == 0f)
            {
                rapidPressTimer = 0.001f;
            }
        }

        // For example, presses 0.1 seconds apart keep rapidPress on, while a gap longer than 0.25
        // seconds resets it.
        if (rapidPressTimer > RapidPressThreshold)
        {
            rapidPressTimer = 0f;
            rapidPress = false;
        }
        else if (rapidPressTimer > 0f)
        {
            rapidPressTimer += Time.deltaTime;
        }

        if (rapidPress)
        {
            if (inputFire)
            {
                // Each held frame restarts the sustain, so CanFire stays true for about 0.2
                // seconds after release.
                sustainTimer = 0.001f;
                sustain = true;
            }
            if (sustainTimer > 0f)
            {
                sustainTimer += Time.deltaTime;
            }
            if (sustainTimer > SustainDuration)
            {
                sustainTimer = 0f;
                sustain = false;
            }
        }
        else
        {
            // Without rapid pressing there is no sustain, and CanFire then matches the raw input.
            sustain = false;
        }
    }

    public bool CanFire()
    {
        return inputFire || sustain;
    }

    public bool CanFireRaw()
    {
        return inputFire;
    }
}
