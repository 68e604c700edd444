/*
 * Draws a dashed circle of 90 points with the given radius through a LineRenderer. While the
 * ship's distance from the centre is within 20 units of that radius, it updates the line's alpha.
 * TurnOffOrbit fades the line out over about two seconds and then destroys the object. Start calls
 * CreateOrbit, so radius should be set before Start or every point collapses onto the centre.
 */
using System.Collections;
using UnityEngine;

public class OrbitRenderer : MonoBehaviour {
    private static readonly float dashSizeAdjustment = 1.0f;
    private static readonly float visualDistance = 20.0f;
    private static readonly Rangef alphaContraints = new Rangef(0.0f, 0.58f);
    private static readonly int numberOfLineSegments = 90;

    protected bool turningOffOrbit;
    protected GameObject ship;
    protected Transform shipTransform, selfTransform;
    protected LineRenderer lineRenderer;
    protected Material lineRendererMaterial;
	
	protected virtual void Start() {
        selfTransform = transform;
        lineRenderer = GetComponent<LineRenderer>();
        // Reading .material gives this renderer its own material instance, so colour changes
        // affect only this orbit. The fade-out destroys that instance.
        lineRendererMaterial = lineRenderer.GetComponent<Renderer>().material;
        lineRenderer.SetVertexCount(numberOfLineSegments);
        ship = GameObject.FindWithTag("Ship");
        shipTransform = ship.transform;
        CreateOrbit();
    }
	
	protected virtual void Update() {
        float shipDistance = Vector3.Distance(shipTransform.position, selfTransform.position);
        float difference = Mathf.Abs(shipDistance - radius);
        // Outside the 20-unit band the alpha is left at its last value.
        if (difference < visualDistance) {
            float alpha = MathUtilities.RescaleToRange(visualDistance, 0.0f, alphaContraints.Minimum, alphaContraints.Maximum,
                                                       difference, true);
            Color c = lineRendererMaterial.GetColor("_Color");
            lineRendererMaterial.SetColor("_Color", new Color(c.r, c.g, c.b, alpha));
        }
	}

    public void CreateOrbit() {
        float x, y,
              increment = (360.0f / Mathf.Max(1, numberOfLineSegments - 1)); 
        for (int i = 0; i < numberOfLineSegments; i++) {
            x = Mathf.Sin (Mathf.Deg2Rad * i * increment);
            y = Mathf.Cos (Mathf.Deg2Rad * i * increment);
            lineRenderer.SetPosition(i, new Vector3(x, y, 0) * (radius));
        }
        
        float dashSize = dashSizeAdjustment * radius;
        // The texture repeats in proportion to the radius, so dashes keep a similar length on
        // circles of any size.
        lineRendererMaterial.SetTextureScale("_MainTex", new Vector2(dashSize, 1.0f));
        lineRendererMaterial.SetTextureOffset("_MainTex", new Vector2(-dashSize * 0.5f, 1.0f));
    }

    public void TurnOffOrbit() {
        // Returning early stops a second call from starting another fade coroutine during a
        // running fade.
        if (turningOffOrbit) {
            return;
        }
        StartCoroutine(turnOffOrbitCoroutine());
    }

    private IEnumerator turnOffOrbitCoroutine() {
        turningOffOrbit = true;
        float progress = 1.0f;
        Color c = lineRendererMaterial.GetColor("_Color");
        while (progress > 0.0f) {
            // Progress drops by 0.5 per second, so the fade from 1 to 0 takes about two seconds at
            // any frame rate.
            progress -= Time.deltaTime * 0.5f;
            // The alpha is scaled from the colour captured when the fade began, not compounded
            // each frame.
            lineRendererMaterial.SetColor("_Color", new Color(c.r, c.g, c.b, c.a * progress));
            // Yielding returns control to the engine until the next frame.
            yield return 0;
        }
        // in the case that you quit the scene while waiting... 
        if (gameObject != null) {
            Destroy(lineRendererMaterial);
            Destroy(gameObject);
        }
        turningOffOrbit = false;
    }

    /// <summary>
    /// Drawing uses this in CreateOrbit, and the Update fade compares the ship's distance against
    /// it.
    /// </summary>
    public float radius { get; set; }
}
