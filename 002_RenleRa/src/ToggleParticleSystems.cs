/*
 * Treats emission of a group of particle systems as one flag. It reads true only when all emit, or
 * when the array is empty.
 */
using UnityEngine;

public class ToggleParticleSystems : MonoBehaviour {
    public ParticleSystem[] particleSystems;

    public bool particleSystemsEnabled {
        get {
            foreach (var particleSystem in particleSystems)
                if (!particleSystem.enableEmission) return false;
            return true;
        }

        set {
            foreach (var particleSys in particleSystems)
                particleSys.enableEmission = value;
        }
    }
}
