/*
 * Shows a countdown text and triggers a supernova when it reaches zero. Start spawns the hidden
 * timer text, and each LevelWillStartEvent starts delayTimer. The timer's callback shows the text
 * and starts Update's countdown. When time runs out, the text is hidden, the camera plays a crash
 * shake, and an explosion prefab is spawned at the SupernovaSpawnPoint-tagged object and exploded
 * with explosionDetails.
 */
using UnityEngine;

public class SupernovaTimerController : MonoBehaviour
{
    public CoroutineTimer delayTimer;
    public float supernovaTimerDuration;
    public GameObject timerPrefab;
    public Vector3 positionOffset;
    public Vector3 rotationOffset;
    public GameObject supernovaExplosionPrefab;
    public KamikazeBombExplosionController.ExplosionDetails explosionDetails;
    
    private float timer;
    private bool timerRunning;
    private TextMesh textMesh;

    
    private void OnEnable ()
    {
        EventManager.SharedInstance.AddListener< LevelWillStartEvent >( levelWillStartEventHandler );
    }
    
    private void OnDisable ()
    {
        EventManager.SharedInstance.RemoveListener< LevelWillStartEvent >( levelWillStartEventHandler );
    }
    
    private void Start ()
    {
        // Spawned unparented, at positionOffset in world space.
        GameObject timerText = Instantiate( timerPrefab, positionOffset, Quaternion.Euler( rotationOffset ) ) as GameObject;
        textMesh = timerText.GetComponent< TextMesh >();
        timerText.SetActive( false );
            
        // Adding just under one second makes the floored display start at the full duration: 60
        // gives about 60.999, shown as 1:00, and the last second reads 0:00 until the timer
        // reaches zero.
        timer = supernovaTimerDuration + ( 1.0f - Mathf.Epsilon );
    }
    
    private void Update ()
    {   
        if( timerRunning )
        {
            timer -= Time.deltaTime;
            
            int intMinutes = Mathf.FloorToInt( timer / 60.0f );
            // E.g. 75.4 seconds gives 1 minute and floor(15.4) = 15 seconds, formatted as 1:15.
            int intSeconds = Mathf.FloorToInt( timer - intMinutes * 60 );

            string textTime = string.Format( "{0:0}:{1:00}", intMinutes, intSeconds );
    
            textMesh.text = textTime;
            
            if( timer <= 0.0f )
            {
                textMesh.gameObject.SetActive( false );
                timerRunning = false;
                createSupernova();   
            }
        }
    }
    
    private void levelWillStartEventHandler ( LevelWillStartEvent e )
    {
        delayTimer.Start( gameObject, beginTimer );
    }
    
    private void beginTimer ()
    {   
        timerRunning = true;
        textMesh.gameObject.SetActive( true );
    }
    
    private void createSupernova ()
    {
        GameObject.FindWithTag( "CameraShaker" ).GetComponent< CameraShakerController >().ShakeCameraAnimation( CameraShakeAnimationType.Crash );

        GameObject supernovaExplosion = Instantiate
        ( 
                supernovaExplosionPrefab,
                GameObject.FindWithTag( "SupernovaSpawnPoint" ).transform.position,
                Quaternion.identity
        ) as GameObject;
        
        supernovaExplosion.GetComponent< KamikazeBombExplosionController >().Explode( explosionDetails );
    }
}
