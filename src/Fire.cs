/*
 * Applies a burning effect to one enemy. On each physics step while the target lives and the map
 * is unpaused, it counts down its lifetime and flickers the target's sprite between red and white.
 * It also deals fire damage every damageRate seconds and stays on the target's position. The
 * target's burning flag limits each enemy to one active flame, and a kill is credited to the tower
 * that lit it.
 */
using UnityEngine;

public class Fire : MonoBehaviour {

    float duration;
    float damageRate;
    float damage;
    float diminshing;

    float timerDuration;
    float timerDamageRate;
    float timerColor;
    bool upColor;

    BaseEnemy targetScript;
    TowerManager sourceTower;

    public SpriteRenderer targetSprite;

    MapManager mainMapController;

    /// <summary>
    /// If the target already burns, this flame is destroyed; Destroy takes effect after the frame,
    /// so the flag line below still runs and leaves burning true.
    /// </summary>
    public void InitializeFlame(float damage, float duration, float damageRate, BaseEnemy targetScript, SpriteRenderer sprite, TowerManager sourceTower, float dim) {

        mainMapController = GameObject.Find("MapManager").gameObject.GetComponent<MapManager>();

        this.duration = duration;
        this.damage = damage;
        this.damageRate = damageRate;
        this.diminshing = dim;

        timerDuration = duration;
        timerDamageRate = damageRate;

        this.targetScript = targetScript;
        this.sourceTower = sourceTower;
        this.targetSprite = sprite.GetComponent<SpriteRenderer>();

        timerColor = 0f;
        upColor = true;

        if (targetScript.burning) {
            Destroy(this.gameObject);
        }
        targetScript.burning = true;

    }

    public void FireDurationUpdate() {
        timerDuration -= Time.fixedDeltaTime;
        if (timerDuration <= 0f) {
            targetSprite.color = new Color (1f, 1f, 1f, 1f);
            targetScript.burning = false;
            Destroy(gameObject);
        }
    }

    public void FireDamage() {
        timerDamageRate -= Time.fixedDeltaTime;
        // A false result from dealDamage is counted as a kill for the source tower; the timer then
        // restarts, so a rate of 0.5 hits every half second.
        if (timerDamageRate <= 0) {
            if (!targetScript.dealDamage(this.damage, 'F', 0)) {
                sourceTower.kills++;
                sourceTower.GetExperience(targetScript.exp);
            }
            timerDamageRate = damageRate;
        }
    }

    /// <summary>
    /// timerColor moves between 0 and 1 at 2 per second, and both branches set green and blue equal
    /// to timerColor. The sprite swings from red to white and back each second; at 0.25 the colour
    /// is (1, 0.25, 0.25).
    /// </summary>
    public void FlickeringColor() {
        if (upColor) {
            timerColor += Time.fixedDeltaTime*2;
            if (timerColor >= 1f) {
                upColor = false;
            }
            var green = Mathf.Lerp(0f, 1f, timerColor);
            var blue = Mathf.Lerp(0f, 1f, timerColor);
            targetSprite.color = new Color (1f, green, blue, 1f);
        } else {
            timerColor -= Time.fixedDeltaTime*2;
            if (timerColor <= 0f) {
                upColor = true;
            }
            var green = Mathf.Lerp(1f, 0f, 1f-timerColor);
            var blue = Mathf.Lerp(1f, 0f, 1f-timerColor);
            targetSprite.color = new Color (1f, green, blue, 1f);
        }
    }

    public void FollowTarget() {
        this.transform.position = targetSprite.transform.position;
    }

    void FixedUpdate () {
        if (this.targetScript != null) {
            if (!this.targetScript.dead && !mainMapController.isPaused) {
                FireDurationUpdate();
                FlickeringColor();
                FireDamage();
                FollowTarget();
            }
        } else {
            Destroy(this.gameObject);
        }
    }

    void OnDestroy() {
        // Restores the sprite to white on any removal, including the early Destroy in
        // InitializeFlame.
        if (targetSprite != null) {
            targetSprite.color = new Color (1f, 1f, 1f, 1f);
        }
    }
}
