/*
 * Destroys its own object in one of two ways. If destroyAfter is positive, it is counted down as a
 * timer. Otherwise the object is destroyed once the attached particle system stops being alive.
 */
using UnityEngine;

public class ParticleSystemAutoDestroy : MonoBehaviour {

    [Range(0f, 30f)]
    public float destroyAfter;

    ParticleSystem ps;

    bool timerEnabled = false;
    
    void Start()
    {
        if( destroyAfter > 0 ) timerEnabled = true;
        ps = GetComponent<ParticleSystem>();
    }

	void Update()
    {
        if (timerEnabled)
        {
            // The clamp keeps the countdown within 0 to 30 seconds, matching the inspector range.
            destroyAfter = Mathf.Clamp(destroyAfter - Time.deltaTime, 0.0F, 30);
            if (destroyAfter <= 0) Destroy(gameObject);
        }
        else if (ps && !ps.IsAlive())
        {
            Destroy(gameObject);
        }
    }
}
