using UnityEngine;
using System.Collections;

public class KingCepheusEyesDeathSequence : MonoBehaviour
{
	#region Static Constants

	private static readonly float PanToKingCepheusTime = 1.3f;
	private static readonly float WobbleWaitTime = 1.5f;
	private static readonly float ExplosionsWaitTime = 1.5f;
	private static readonly Vector3 InitialConstellationScale = Vector3.one * 0.01f;
	private static readonly float ScaleUpTime = 1.5f;
	private static readonly float FadeInConstellationOutlineTime = 2.5f;
	private static readonly float PanBackToShipWaitTime = 1f;
	private static readonly float GearPodWaitTime = 1f;

	#endregion
	#region Editor

	public GameObject terrainContainer;
	public GameObject backgroundContainer;
	public GameObject audioDeathPrefab;
	public GameObject constellationPrefab;
	public GameObject gearPodPrefab;

	#endregion
	#region Public

	/// <summary>
	/// The completion handler runs only after the gear pod sequence has finished and controls are
	/// restored.
	/// </summary>
	public void StartSequence ( GameObject remainingEye, System.Action completionHandler )
	{
		StartCoroutine( deathSequence( remainingEye, completionHandler ) );
	}
	
	#endregion
	#region Coroutines
	
	private IEnumerator deathSequence ( GameObject remainingEye, System.Action completionHandler )
	{
		// Disable HUD camera when this begins
		bool hudCameraDisabled = false;
		// The HUD camera is turned off only if the world map is visible, and the flag records this
		// so it is re-enabled only then.
		if ( SceneSingleton<WorldMapController>.SharedSceneInstance.visibleInAnyForm )
		{
			// Disable hud camera.
			GameObject.FindWithTag( "HudCamera" ).GetComponent<Camera>().enabled = false;
			hudCameraDisabled = true;
		}
		
		// Disable player input.
		Controls.playerInputEnabled = false;
		
		// Fix camera on final eye
		CameraFollow cameraFollow = GameObject.FindWithTag( "CameraMount" ).GetComponent<CameraFollow>();
		// Following works as a counter; it is restored with ++ in the cleanup, so the two must
		// stay paired.
		--cameraFollow.following;	// Ship no longer controls the camera.
		// Make the remaining eye not move so that it doesn't fly off.
		remainingEye.GetComponent<Rigidbody>().drag = 1000f;
		Vector3 remainingEyePosition = remainingEye.GetComponent<Transform>().position;
		
		// Play death audio
		Instantiate( audioDeathPrefab, remainingEyePosition, Quaternion.identity );
		
		// Pan to final eye position
		yield return StartCoroutine( cameraFollow.PanToPosition( remainingEyePosition, PanToKingCepheusTime ) );
		
		// Start eye wobble/death-spasm
		Animator remainingEyeAnimator = remainingEye.GetComponent<Animator>();
		remainingEyeAnimator.SetBool( "DeathSpasms", true );
		yield return new WaitForSeconds( WobbleWaitTime );
		
		// Trigger death explosion spawning
		DeathExplosionHandler.Create( remainingEye.GetComponent<StandaloneDeathExplosions>().deathExplosions, remainingEyePosition, Quaternion.identity );
		yield return new WaitForSeconds( ExplosionsWaitTime );
		
		// Destroy all bullets and other enemies left (e.g. spiral mine and energy missile)
		foreach ( Transform child in FolderManager.SharedInstance.GetFolderTransform( Folder.Enemies ) )
		{
			Destroy( child.gameObject );
		}
		foreach ( Transform child in FolderManager.SharedInstance.GetFolderTransform( Folder.Bullets ) )
		{
			// Among the bullets, only energy missiles are removed.
			string cleanName = child.GetCleanName();
			if ( cleanName == "EnergyMissile" )
			{
				Destroy( child.gameObject );
			}
		}
		
		// Destroy terrain/orbs
		Destroy( terrainContainer );
		
		// Destroy background
		Destroy( backgroundContainer );
		
		// Manually end boss health bar (boss removed without being defeated)
		GameObject healthBar = GameObject.FindWithTag( "BossHealthBar" );
		// The bar may already be gone, so it is ended only if it is found.
		if ( healthBar != null )
		{
			healthBar.GetComponent<BossHealthBarController>().End();
		}
		
		// Show constellation behind final eye
		GameObject constellation = Instantiate( constellationPrefab, remainingEyePosition, Quaternion.identity ) as GameObject;
		
		// Turn off star ring for now
		constellation.GetComponent<KingCepheusConstellationController>().starRing.SetActive( false );
		
		// Initially make constellation outline invisible by setting alpha to 0
		Renderer constellationRenderer = constellation.GetComponent<Renderer>();
		// The tint alpha starts at 0 and is later eased up to 0.5, never to full opacity.
		Color constellationColor = constellationRenderer.material.GetColor( "_TintColor" );
		constellationColor.a = 0f;
		constellationRenderer.material.SetColor( "_TintColor", constellationColor );
		
		// Scale up constellation stars
		Transform starsParentTransform = constellation.GetComponent<KingCepheusConstellationController>().starsParent.GetComponent<Transform>();
		Vector3 finalScale = starsParentTransform.localScale;
		// Stars grow from a hundredth of their prefab scale back to the stored finalScale.
		starsParentTransform.localScale = InitialConstellationScale;
		yield return StartCoroutine( CoroutineUtilities.UpdateBasedCoroutine( ScaleUpTime, ( float elapsedTime, float deltaTime ) =>
		                                                      	{
			starsParentTransform.localScale = MathUtilities.Ease( InitialConstellationScale, finalScale, elapsedTime, ScaleUpTime, true, MathUtilities.EaseOutCubic );
		} ) );

		// Trigger sleep before continuing, or else the constellation will start blinking extra times.
		constellation.GetComponent<Animator>().SetBool( "DefeatedSleep", true );
		
		// Fade in constellation outline
		yield return StartCoroutine( CoroutineUtilities.UpdateBasedCoroutine( FadeInConstellationOutlineTime, ( float elapsedTime, float deltaTime ) =>
		                                                      	{
			constellationColor.a = MathUtilities.EaseOutCubic( elapsedTime, 0f, 0.5f, FadeInConstellationOutlineTime );
			constellationRenderer.material.SetColor( "_TintColor", constellationColor );
		} ) );
		
		// Wait, then pan back to ship
		yield return new WaitForSeconds( PanBackToShipWaitTime );
		// The return pan reuses the pan-in duration.
		yield return StartCoroutine( cameraFollow.PanToPosition( GameObject.FindWithTag( "Ship" ).transform.position, PanToKingCepheusTime ) );
		
		// Victory!
		yield return new WaitForSeconds( GearPodWaitTime );
		
		// Create gear pod
		GameObject gearPod = Instantiate( gearPodPrefab, Vector3.zero, Quaternion.identity ) as GameObject;
		// Controls, camera following and the HUD stay disabled until the gear pod reports it has
		// finished.
		gearPod.GetComponent<VictoryGearPodController>().StartSequence( delegate
		{
			
			// Cleanup
			
			// Restore player controls so that ship can follow camera again.
			++cameraFollow.following;
			Controls.playerInputEnabled = true;
			
			// Reenable HUD camera (if applicable).
			if ( hudCameraDisabled )
			{
				GameObject.FindWithTag( "HudCamera" ).GetComponent<Camera>().enabled = true;
			}
			
			// Completion handler
			if ( completionHandler != null )
			{
				completionHandler();
			}
		} );
	}
	
	#endregion
}
