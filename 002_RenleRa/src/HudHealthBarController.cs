/*
 * Drives a health bar and a trailing damage bar by moving each material's Y texture offset between
 * the zero-health and full-health offsets in proportion to the watched object's health. The
 * watched object is found by the Ship tag when needed. The property setter caches its
 * HealthAndDamageNew. With no active watched object, both bars show zero.
 */
using UnityEngine;

public class HudHealthBarController : MonoBehaviour
{
    public float fullHealthTextureOffsetY;
    public float zeroHealthTextureOffsetY;
    public Renderer healthBarRenderer;
    public Renderer damageBarRenderer;
    public float damageBarSpeed;
    public GameObject watchedObject
    {
        get
        {
            // While unset, each access searches by tag again, so a ship that appears later is
            // picked up. Assigning through the property keeps the cached HealthAndDamageNew in
            // step.
            if (_watchedObject == null)
            {
                watchedObject = GameObject.FindWithTag("Ship");
            }
            return _watchedObject;
        }
        set
        {
            _watchedObject = value;
            watchedHealthAndDamage = _watchedObject != null ? _watchedObject.GetComponent<HealthAndDamageNew>() : null;
        }
    }
    
    private GameObject _watchedObject;
    private HealthAndDamageNew watchedHealthAndDamage;

    private void Start()
    {
        if (watchedObject != null && watchedObject.activeSelf)
        {
            // Example: zero offset 0, full offset 0.5, health 30 of 100 give 0.15. Mathf.Lerp
            // clamps its fraction, so health above initial or below zero stays within the two
            // offsets.
            float yOffset = Mathf.Lerp(zeroHealthTextureOffsetY, fullHealthTextureOffsetY, watchedHealthAndDamage.health / watchedHealthAndDamage.initialHealth);
            healthBarRenderer.material.SetTextureOffset("_MainTex", new Vector2(healthBarRenderer.material.GetTextureOffset("_MainTex").x, yOffset));
            // The damage bar starts at the same Y offset as the health bar, so it does not trail
            // on the first frame.
            damageBarRenderer.material.SetTextureOffset("_MainTex", new Vector2(healthBarRenderer.material.GetTextureOffset("_MainTex").x, yOffset));
        }
    }
    
	private void Update()
	{
        if (GameObjectUtilities.NotNullAndActive(watchedObject))
        {
            float yOffset = Mathf.Lerp(zeroHealthTextureOffsetY, fullHealthTextureOffsetY, watchedHealthAndDamage.health / watchedHealthAndDamage.initialHealth);
            healthBarRenderer.material.SetTextureOffset("_MainTex", new Vector2(healthBarRenderer.material.GetTextureOffset("_MainTex").x, yOffset));
        }
        else
        {
            healthBarRenderer.material.SetTextureOffset("_MainTex", new Vector2(healthBarRenderer.material.GetTextureOffset("_MainTex").x, zeroHealthTextureOffsetY));
        }

        if (GameObjectUtilities.NotNullAndActive(watchedObject))
        {
            float healthBarYOffset = healthBarRenderer.material.GetTextureOffset("_MainTex").y;
            float damageBarYOffset = damageBarRenderer.material.GetTextureOffset("_MainTex").y;
            // A lower damage offset moves toward the health offset at damageBarSpeed per second,
            // for example 0.01 per frame at speed 0.5 and 0.02 s. A higher one snaps to it at
            // once. An overshoot from one step is snapped back on the next frame.
            if (damageBarYOffset < healthBarYOffset)
            {
                damageBarYOffset += Time.deltaTime * damageBarSpeed;
            }
            else if (damageBarYOffset > healthBarYOffset)
            {
                damageBarYOffset = healthBarYOffset;
            }
            
            damageBarRenderer.material.SetTextureOffset("_MainTex", new Vector2(damageBarRenderer.material.GetTextureOffset("_MainTex").x, damageBarYOffset));
        }
        else
        {
            damageBarRenderer.material.SetTextureOffset("_MainTex", new Vector2(damageBarRenderer.material.GetTextureOffset("_MainTex").x, zeroHealthTextureOffsetY));
        }
	}
	
	/// <summary>
	/// Hide and Unhide only toggle this renderer and both bars. Update keeps setting offsets while
	/// hidden, so the bars are current when shown again.
	/// </summary>
	public void Hide()
	{
	    GetComponent<Renderer>().enabled = false;
	    healthBarRenderer.enabled = false;
	    damageBarRenderer.enabled = false;
	}
	
	public void Unhide()
	{
	    GetComponent<Renderer>().enabled = true;
	    healthBarRenderer.enabled = true;
	    damageBarRenderer.enabled = true;
	}
}
