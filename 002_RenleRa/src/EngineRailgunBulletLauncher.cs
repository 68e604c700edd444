/*
 * Extends the charge launcher so that each fired bullet gets a visual companion, parented to the
 * ship and set up with the bullet it follows.
 */
using UnityEngine;

public class EngineRailgunBulletLauncher : EngineChargeBulletLauncher {

    public GameObject visualBulletPrefab;

    protected override void BulletFired(GameObject bullet)
    {
        var bulletTransform = bullet.GetComponent<Transform>();
        GameObject visualBullet = Instantiate(visualBulletPrefab, bulletTransform.position, bulletTransform.rotation) as GameObject;
        visualBullet.transform.parent = shipTransform;
        visualBullet.GetComponent<RailgunBulletVisualController>().Setup(bullet);
    }
}
