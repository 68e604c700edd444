/*
 * Exposes the link effect's stream particles so that PlanetController can scale their lifetime.
 */
using UnityEngine;

public class JailEnemyLinkParticlesController : MonoBehaviour {
    public ParticleSystem streamParticles;
}
