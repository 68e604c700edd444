/*
 * Draws a boss health bar whose horizontal scale is the remaining health of one or more tracked
 * HealthAndDamageNew objects, plus an optional fixed padded amount, divided by the total set in
 * Begin. Update does nothing until Begin has filled the tracked list. A death event drops that
 * object from the list, so its health stops counting. ChangeTrackedObjects swaps the tracked set
 * and padding but keeps the total from Begin.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossHealthBarController : MonoBehaviour
{
    public GameObject healthGraphic;
    public TextMesh bossNameText;
    
    private float totalInitialHealth;
    private float paddedHealthAmount;
    private List<HealthAndDamageNew> bossHealthAndDamages;

    private void Awake()
    {
        // Evaluates the Animator once at zero delta time, so its starting state applies before the
        // first rendered frame.
        GetComponent<Animator>().Update(0);
    }
    
	private void Update()
	{
		if (bossHealthAndDamages != null)
		{
		    float totalHealth = paddedHealthAmount;
		    foreach (HealthAndDamageNew bossHealthAndDamage in bossHealthAndDamages)
		    {
		        // Negative health is clamped to zero. Example: padding 100, parts at 50 and -20,
		        // each starting at 100, give 150 / 300, so the scale is 0.5.
		        totalHealth += Mathf.Max(bossHealthAndDamage.health, 0);
		    }

		    healthGraphic.transform.localScale = new Vector3(totalHealth / totalInitialHealth, 1, 1);
		}
	}
	
	public void Begin(string bossName, params HealthAndDamageNew[] bossHealthAndDamages)
	{
	    Begin(bossName, 0, bossHealthAndDamages);
	}
	
	public void Begin(string bossName, float paddedHealthAmount, params HealthAndDamageNew[] bossHealthAndDamages)
	{
        // The padding counts in both the total and each frame's sum, so the bar stays at least
        // padded / total while padding is positive.
        totalInitialHealth = paddedHealthAmount;
	    foreach (HealthAndDamageNew bossHealthAndDamage in bossHealthAndDamages)
	    {
	        totalInitialHealth += bossHealthAndDamage.initialHealth;
	        // Each tracked object reports its death here, so deathEventHandler can drop it from
	        // the sum.
	        bossHealthAndDamage.DeathEvent += deathEventHandler;
	    }
	    
        // Copies the array into a list, so removals on death leave the caller's array unchanged.
        this.bossHealthAndDamages = new List<HealthAndDamageNew>(bossHealthAndDamages);
		this.paddedHealthAmount = paddedHealthAmount;
        // The bar's renderer is switched on only here, when tracking starts.
        GetComponent<Renderer>().enabled = true;
		bossNameText.text = bossName;
	}
    
    public void ChangeTrackedObjects(float paddedHealthAmount, params HealthAndDamageNew[] bossHealthAndDamages)
    {
        // Old objects are unsubscribed before the list is cleared, so a later death of one no
        // longer reaches this handler.
        foreach (HealthAndDamageNew bossHealthAndDamage in this.bossHealthAndDamages)
        {
            bossHealthAndDamage.DeathEvent -= deathEventHandler;
        }
        this.bossHealthAndDamages.Clear();

        foreach (HealthAndDamageNew bossHealthAndDamage in bossHealthAndDamages)
        {   
            bossHealthAndDamage.DeathEvent += deathEventHandler;
        }
        this.bossHealthAndDamages = new List<HealthAndDamageNew>(bossHealthAndDamages);
        
        // totalInitialHealth is not recomputed, so the new objects' health is measured against the
        // total from Begin.
        this.paddedHealthAmount = paddedHealthAmount;
    }
	
	public void End()
	{
		Destroy(gameObject);
	}
	
    private void deathEventHandler(GameObject sender, DeathEventArgs eventArgs)
	{
	    // The handler unsubscribes itself and removes the sender, so a dead part adds nothing from
	    // then on.
	    HealthAndDamageNew healthAndDamage = sender.GetComponent<HealthAndDamageNew>();
	    healthAndDamage.DeathEvent -= deathEventHandler;
	    bossHealthAndDamages.Remove(healthAndDamage);
	}
}
