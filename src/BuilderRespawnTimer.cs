/*
 * Holds a respawn countdown that, once started, subtracts the fixed timestep on each UpdateTimer
 * call and reports completion once.
 */
using UnityEngine;

public class BuilderRespawnTimer
{
    public bool respawning = false;
    float respawnTime;
    float subTimer;

    public BuilderRespawnTimer(float respawnTime)
    {
        this.respawnTime = respawnTime;
        this.subTimer = respawnTime;
    }

    public void StartRespawning()
    {
        this.subTimer = respawnTime;
        this.respawning = true;
    }

    /// <summary>
    /// Returns true only on the first call after subTimer reaches zero or below, then stops.
    /// Example: time 0.05, step 0.02 gives 0.03, 0.01, -0.01 (false each), and the fourth call
    /// returns true.
    /// </summary>
    public bool UpdateTimer()
    {
        if (respawning)
        {
            if (subTimer > 0f)
            {
                subTimer -= Time.fixedDeltaTime;
                return false;
            }
            else
                respawning = false;
            return true;
        }
        else return false;
    }
}
