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
            // The step scales with frame rate. At 60 fps one frame removes 60 × 49 × 0.0001 ≈
            // 0.29, so the light is gone in about 24 frames.
            gameObject.GetComponent<Light>().intensity -= ((1/Time.deltaTime) * Sqr) * 0.0001f;
            if (gameObject.GetComponent<Light>().intensity <= 0)
            {
                Destroy(gameObject);
            }
        }
	}
}
