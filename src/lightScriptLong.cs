using UnityEngine;


public class lightScriptLong : MonoBehaviour
{
    bool Impact;
    public float Sqr;

    void Start()
    {
        Impact = true;
        gameObject.GetComponent<Light>().intensity = 5.0f;
        // Squared intensity with its sign kept: 5 gives 25.
        Sqr = gameObject.GetComponent<Light>().intensity * gameObject.GetComponent<Light>().intensity * (gameObject.GetComponent<Light>().intensity < 0 ? -1 : 1);
    }

    void Update()
    {
        if (Impact)
        {
            // At 60 fps one frame removes 60 × 25 × 0.00005 = 0.075, so the light lasts about 67
            // frames.
            gameObject.GetComponent<Light>().intensity -= ((1 / Time.deltaTime) * Sqr) * 0.00005f;
            if (gameObject.GetComponent<Light>().intensity <= 0)
            {
                Destroy(gameObject);
            }
        }
    }
}
