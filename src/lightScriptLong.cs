/*
 * Sets the attached Light to intensity 5 at start, then lowers it every frame in proportion to
 * frame time and destroys the object once it reaches zero.
 */
using UnityEngine;


public class lightScriptLong : MonoBehaviour
{
    bool Impact;
    public float Sqr;

    void Start()
    {
        Impact = true;
        gameObject.GetComponent<Light>().intensity = 5.0f;
        // Squares the intensity while keeping its sign, so 5 gives 25 and -5 would give -25.
        Sqr = gameObject.GetComponent<Light>().intensity * gameObject.GetComponent<Light>().intensity * (gameObject.GetComponent<Light>().intensity < 0 ? -1 : 1);
    }

    void Update()
    {
        if (Impact)
        {
            // A second removes 25 × 0.18 = 4.5, so the light lasts about 1.1 s (67 frames at 60
            // fps).
            gameObject.GetComponent<Light>().intensity -= (Time.deltaTime * Sqr) * 0.18f;
            if (gameObject.GetComponent<Light>().intensity <= 0)
            {
                Destroy(gameObject);
            }
        }
    }
}
