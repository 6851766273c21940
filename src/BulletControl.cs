using UnityEngine;

/// <summary>
/// A pooled shot: flies by its velocity (pushed by the wind in sniper mode), tells the mole it
/// hits on layer 8, then goes back to WeaponSystem's pool. Its trail shows when the objectives
/// panel turns it on.
/// </summary>
public class BulletControl : MonoBehaviour
{
    const float lifeTime = 2f;

    public Vector3 position
    {
        get { return transform.position; }
        set { transform.position = value; }
    }

    public Quaternion rotation
    {
        get { return transform.rotation; }
        set { transform.rotation = value; }
    }

    public Vector3 velocity { get; set; }

    Vector3 origin { get; set; }
    float endTime { get; set; }

    void OnEnable()
    {
        // The shot's origin goes with the hit, so the mole flies away from the shooter.
        origin = transform.position;
        endTime = Time.time + lifeTime;
        GetComponent<TrailRenderer>().enabled = SandboxSettings.isTrail;
    }

    void Update()
    {
        bool isSniper = Settings.playMode == PlayMode.Sniper;
        if (isSniper)
            velocity += WindControl.direction * Time.deltaTime;

        Vector3 step = velocity * Time.deltaTime;
        RaycastHit hit;
        if (Physics.Raycast(transform.position, step.normalized, out hit, step.magnitude, 1 << 8))
        {
            // Valcan hits carry the origin itself, sniper hits an EventData holding it.
            EventSystem.SendEvent(new EventData
            {
                eventName = hit.transform.name,
                data = isSniper ? "Sniper" : "Valcan",
                dataAlt = isSniper ? (object)new EventData { data = origin } : origin
            });
            BackToPool();
            return;
        }

        transform.position += step;
        if (Time.time >= endTime)
            BackToPool();
    }

    void BackToPool()
    {
        gameObject.SetActive(false);
        WeaponSystem.AddBullet(this);
    }
}
