/*
 * Switches the renderer between a default and an alarm material through the isAlarm property, and
 * plays the attached sound and alarm particles only when the alarm turns on.
 */
using UnityEngine;

public class DestroyedJailController : MonoBehaviour
{
    private bool _isAlarm;
    public bool isAlarm 
    { 
        get { return _isAlarm; }
        set
        {
            // Assigning the current value returns early, so the sound and particles do not restart
            // on repeated sets.
            if (value == _isAlarm) { return; }
            _isAlarm = value;
            GetComponent<Renderer>().material = _isAlarm ? alarmMaterial : defaultMaterial;
            if (_isAlarm) 
            { 
                GetComponent<AudioSource>().Play();
                alarmParticleSystem.Play();
            }
        }
    }

    public Material defaultMaterial;
    public Material alarmMaterial;

    public ParticleSystem alarmParticleSystem;
}
