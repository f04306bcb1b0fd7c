using UnityEngine;


public class lightScript : MonoBehaviour
{
    bool Impact;
    public float Sqr;

	void Start () 
    {
        Impact = true;
        gameObject.GetComponent<Light>().intensity = 7.0f;
        // Squared intensity with its sign kept: 7 gives 49.
        Sqr = gameObject.GetComponent<Light>().intensity * gameObject.GetComponent<Light>().intensity * (gameObject.GetComponent<Light>().intensity < 0 ? -1 : 1);
	}
	
	void Update () 
    {
        if (Impact)
        {
            // The step scales with frame time: a second removes 49 × 0.36 ≈ 17.6, so the light is
            // gone in about 0.4 s (24 frames at 60 fps).
            gameObject.GetComponent<Light>().intensity -= (Time.deltaTime * Sqr) * 0.36f;
            if (gameObject.GetComponent<Light>().intensity <= 0)
            {
                Destroy(gameObject);
            }
        }
	}
}
