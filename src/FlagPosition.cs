/*
 * Animated tower flag that sets its depth, registers with its parent TowerManager, and stops and
 * half-fades its animation while the map is paused.
 */
using UnityEngine;

public class FlagPosition : MonoBehaviour {
    public float speed;
    Animator flagAnim;
    SpriteRenderer sprite;

    MapManager mainMapController;

    // Use this for initialization
    void Start(){
            // z follows y, so y = 100 gives z = -291.5 and depth order tracks height.
            this.transform.position = new Vector3 (this.transform.position.x, this.transform.position.y, this.transform.position.y - 135.5f - 256f);
            this.transform.parent.gameObject.GetComponent<TowerManager>().flag = this;
            flagAnim = this.transform.gameObject.GetComponent<Animator>();
            // The Animator's starting speed is kept so ChangeFlagSpeed can restore it after a
            // pause.
            speed = flagAnim.speed;
            mainMapController = this.transform.parent.gameObject.GetComponent<TowerManager>().mainMapController;
            if (mainMapController.isPaused) {
                flagAnim.speed = 0;
            }
            sprite = this.transform.gameObject.GetComponent<SpriteRenderer>();
        }

    public void ChangeFlagSpeed() {
        if (mainMapController.isPaused) {
            sprite.color = new Color(1,1,1,0.5f);
            flagAnim.speed = 0;
        } else  {
            sprite.color = new Color(1,1,1,1);
            flagAnim.speed = speed;
        }
    }

    // Update is called once per frame
    void Update () {

    }
}
