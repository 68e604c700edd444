/*
 * Skips the shot and finishes immediately when terrain blocks the straight line to the target;
 * otherwise it shoots as a normal ShootCommand.
 */
using UnityEngine;

public class LineOfSiteShootCommand : ShootCommand
{
    public override void Begin(GameObject targetObject, BehaviourCommandFinishedDelegate finishedDelegate)
    {
        RaycastHit hit;
        // The mask holds only the Terrain layer, so other colliders on the line don't block the
        // shot.
        int layerMask = 1 << LayerMask.NameToLayer("Terrain");

        if (Physics.Linecast(transform.position, targetObject.transform.position, out hit, layerMask))
        {
            this.finishedDelegate = finishedDelegate;
            End();
            return;
        }

        base.Begin(targetObject, finishedDelegate);
    }
}
