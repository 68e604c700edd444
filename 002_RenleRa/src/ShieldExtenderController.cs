/*
 * Drives one cell of an extendable shield that can carry child extenders under its transform.
 * Start announces the cell with a global created event and starts a lifetime timer. A child being
 * added stops that timer, and the last child leaving restarts it. When the timer fires, the cell
 * stops colliding, shrinks and destroys itself; it also destroys itself at once on touching an
 * enemy, asteroid or terrain. Every destruction path through destroySelf tells a parent cell that
 * a child left, and OnDestroy announces the removal globally.
 */
using System.Collections;

using UnityEngine;

public class ShieldExtenderController : MonoBehaviour
{
    private static readonly float DeathShrinkDuration = 0.4f;
    private static readonly float DeathShrinkSize = 0.7f;
    
    public float damageToEnemies;
    public float lifetimeWithNoChildren;
    public Rangef randomizeVisualZPositionRange;
    public Transform visualTransform;
    public GameObject destroyedParticlesPrefab;
    public Transform pointerTransform;
    public GameObject[] triggerObjects;
    public GameObject[] terrainTriggerObjects;
    
    private CoroutineTimer timeoutTimer;
    private int childExtenderCount;
    private bool destroying;
    
    private Transform selfTransform;
    
    
    /// <summary>
    /// One shared instance is raised each time, so the event carries no data about which extender
    /// it concerns.
    /// </summary>
    public class ShieldExtenderCreatedEvent : GameEvent
    {
        public static ShieldExtenderCreatedEvent SharedInstance = new ShieldExtenderCreatedEvent();
    }
    
    public class ShieldExtenderDestroyedEvent : GameEvent
    {
        public static ShieldExtenderDestroyedEvent SharedInstance = new ShieldExtenderDestroyedEvent();
    }

    
    
    public ExtendedShieldController extendedShieldController{ get; set; }
    
    
    // Lifecycle
    
	void Awake()
	{
		selfTransform = GetComponent<Transform>();
        // Shifts only the visual along z, by a value from randomizeVisualZPositionRange.
        visualTransform.position += Vector3.forward * randomizeVisualZPositionRange.RandomValue();
	}
	
	
	void Start()
	{
		EventManager.SharedInstance.Raise(ShieldExtenderCreatedEvent.SharedInstance);

        timeoutTimer = new CoroutineTimer(lifetimeWithNoChildren);
        timeoutTimer.Start(gameObject, timeoutTimerFired);
    }
    
    
    void OnDestroy()
    {
        EventManager.SharedInstance.Raise(ShieldExtenderDestroyedEvent.SharedInstance);
        destroying = true;
    }
    
    
    void OnTriggerEnter(Collider other)
    {
        // Enemies and asteroids without a HealthAndDamageNew are ignored and leave the cell
        // intact; terrain always destroys it.
        if (other.CompareTags("Enemy", "Asteroid"))
        {
            HealthAndDamageNew healthAndDamage = other.GetAttachedHealthAndDamage();
            if (healthAndDamage != null)
            {
                healthAndDamage.Damage(damageToEnemies, gameObject);
                foreach (GameObject triggerObject in triggerObjects)
                {
                    Instantiate(triggerObject, selfTransform.position, Quaternion.identity);
                }
                destroySelf();
            }
        }
        else if (other.CompareTag("Terrain"))
        { 
            foreach (GameObject terrainTriggerObject in terrainTriggerObjects)
            {
                Instantiate(terrainTriggerObject, selfTransform.position, Quaternion.identity);    
            }
            destroySelf();
        } 
    }
    
    
    public void ChildExtenderAdded()
    {
        childExtenderCount += 1;
        // A child keeps the cell alive, so a running countdown is stopped.
        if (timeoutTimer.Running)
        {
            timeoutTimer.Stop();
        }
    }
    
    
    public void ChildExtenderRemoved()
    {
        childExtenderCount -= 1;
        // Restarts only when no children remain, the cell is not already being destroyed and the
        // timer is idle, so a second removal does not start the timer twice.
        if (childExtenderCount <= 0 && !destroying && !timeoutTimer.Running)
        {
            timeoutTimer.Start(gameObject, timeoutTimerFired);
        }
    }
    
    
    public void AimPointer(Vector3 targetPosition)
    {
        // The pointer is placed at the visual's position and its up axis is turned toward
        // targetPosition, each value passed through XY.
        pointerTransform.position = visualTransform.position.XY();
        pointerTransform.up = (targetPosition - pointerTransform.position).XY();
    }
    
    
    private void destroySelf()
    {
        destroying = true;
        if (destroyedParticlesPrefab)
        {
            Instantiate(destroyedParticlesPrefab, selfTransform.position, Quaternion.identity);
        }
        // Destroy takes effect at the end of the frame, so the parent lookup below still sees this
        // transform's parent.
        Destroy(gameObject);

        if (selfTransform.parent != null)
        {
            ShieldExtenderController selfParentController = selfTransform.parent.GetComponent<ShieldExtenderController>();
            if (selfParentController != null)
            {
                selfParentController.ChildExtenderRemoved();
            }
        }
    }
    
    
    private IEnumerator timeoutCoroutine()
    {
        Vector3 startScale = selfTransform.localScale;
        yield return StartCoroutine(CoroutineUtilities.UpdateBasedCoroutine(DeathShrinkDuration, (float elapsedTime, float deltaTime) =>
        {
            // Eases the scale from its start value to 0.7 on each axis over 0.4 seconds with a
            // cubic ease-in, before destroySelf runs.
            selfTransform.localScale = MathUtilities.Ease(startScale, Vector3.one * DeathShrinkSize, elapsedTime, DeathShrinkDuration, true, MathUtilities.EaseInCubic);
        }));
        
        destroySelf();
    }
    
    private void timeoutTimerFired()
    {
        // Disabling the collider first stops trigger hits from destroying the cell partway through
        // the shrink.
        GetComponent<Collider>().enabled = false;
        
        StartCoroutine(timeoutCoroutine());
    }
}
