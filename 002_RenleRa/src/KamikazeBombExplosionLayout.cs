/*
 * Lets a level tile carry explosion settings, which a bomb on that tile copies in Start, and draws
 * a red wire sphere showing the final explosion size at the target, or at the tile when no target
 * is set.
 */
using UnityEngine;

public class KamikazeBombExplosionLayout : MonoBehaviour
{
    public KamikazeBombExplosionController.ExplosionDetails explosionDetails;
    
    // Draw the explosion size.
    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;

        Vector3 position = transform.position;
        if (explosionDetails.finalTarget)
        {
            position = explosionDetails.finalTarget.transform.position;
        }
        
        Gizmos.DrawWireSphere(position, explosionDetails.finalScale / 2f);
    }
}
