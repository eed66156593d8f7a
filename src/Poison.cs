/*
 * Poison is a timed damage-over-time effect on one enemy. InitializePoison sets the timers and
 * marks the enemy as poisoned. Each unpaused physics step then flickers the sprite colour, counts
 * down the duration and deals periodic damage, in that order. The effect removes itself when the
 * duration ends or the target object is gone.
 */
using UnityEngine;

public class Poison : MonoBehaviour
{
    private float duration;
    private float damageRate;
    private float damage;

    private float timerDuration;
    private float timerDamageRate;

    private float timerColor;
    private bool upColor;
    private BaseEnemy targetScript;
    private TowerManager sourceTower;

    public SpriteRenderer targetSprite;

    private MapManager mainMapController;

    private GameObject poisonSplash;
    private GameObject poisonSplashInstance;

    /// <summary>
    /// A second poison on an enemy that is already poisoned destroys its own object, while the
    /// existing effect keeps running.
    /// </summary>
    public void InitializePoison(float damage, float duration, float damageRate, BaseEnemy targetScript, SpriteRenderer sprite, TowerManager sourceTower)
    {
        this.poisonSplash = (GameObject)Resources.Load("Buildings/SpecialAbilities/PoisonSplash");
        this.mainMapController = GameObject.Find("MapManager").GetComponent<MapManager>();
        this.duration = duration;
        this.damage = damage;
        this.damageRate = damageRate;

        this.timerDuration = duration;
        this.timerDamageRate = damageRate;

        this.targetScript = targetScript;
        this.sourceTower = sourceTower;

        // The result is the renderer on the same object as the sprite passed in.
        this.targetSprite = sprite.GetComponent<SpriteRenderer>();
        this.timerColor = 0f;
        this.upColor = true;

        if (targetScript.poisoned) {
            Destroy(this.gameObject);
        }
        targetScript.poisoned = true;
    }

    public void PoisonDurationUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so all timers here run on
        // physics time.
        this.timerDuration -= Time.deltaTime;

        if (this.timerDuration <= 0)
        {
            // Destroy takes effect after the current frame, so the colour reset and the flag clear
            // below still run.
            Destroy(this.gameObject);
            this.targetSprite.color = new Color(1f, 1f, 1f, 1f);
            targetScript.poisoned = false;
        }
    }

    public void PoisonDamage()
    {
        this.timerDamageRate -= Time.deltaTime;
        if (this.timerDamageRate <= 0f)
        {
            // The first tick comes one full damageRate after start, not immediately; e.g. a rate
            // of 0.5 and a duration of 3 give about six ticks.
            this.poisonSplashInstance = Instantiate(poisonSplash, this.targetSprite.transform.position, Quaternion.identity);
            Destroy(this.poisonSplashInstance, 1.5f);
            // When dealDamage returns false, the source tower gets a kill and the target's exp.
            if (!targetScript.dealDamage(this.damage, 'G', 0f))
            {
                this.sourceTower.kills += 1;
                this.sourceTower.GetExperience(targetScript.exp);
            }
            this.timerDamageRate = this.damageRate;
        }
    }

    public void FlickeringColor()
    {
        // timerColor rises to 1 and falls back to 0, about one second each way. Both branches make
        // red and blue equal to timerColor (Lerp(1,0,1-t) = t), so 0.5 gives (0.5, 1, 0.5),
        // between green and white.
        if (this.upColor)
        {
            this.timerColor += Time.deltaTime;
            if (this.timerColor >= 1f)
                this.upColor = false;

            float red = Mathf.Lerp(0, 1f, this.timerColor);
            float blue = Mathf.Lerp(0, 1f, this.timerColor);
            this.targetSprite.color = new Color(red, 1f, blue, 1f);
        }
        else
        {
            this.timerColor -= Time.deltaTime;
            if (this.timerColor <= 0)
                this.upColor = true;

            float red = Mathf.Lerp(1f, 0f, 1 - this.timerColor);
            float blue = Mathf.Lerp(1f, 0f, 1 - this.timerColor);
            this.targetSprite.color = new Color(red, 1f, blue, 1f);
        }
    }

    public void FollowTarget(){
        this.transform.position = this.targetSprite.transform.position;
    }

    private void FixedUpdate()
    {
        // While paused nothing runs, so every timer freezes.
        if (!mainMapController.isPaused) {
            //Check if the enemy is alive ("not killed")
            if (targetScript != null) {
                // A target that is dead but not yet destroyed leaves the effect idle, with no
                // damage and no countdown.
                if (!targetScript.dead) {
                    //Color processes, then the duration (its end restores the colour), then the damage
                    FlickeringColor();
                    PoisonDurationUpdate();
                    PoisonDamage();
                }

            } else {
                Destroy(this.gameObject);
            }
        }
    }
}
