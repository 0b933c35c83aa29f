/*
 * A trap pot that, after the game starts, fires a red or cyan laser upward at random gaps between
 * minShootGap and maxShootGap seconds. Within 1.5 s of each shot after the first, it picks the
 * next colour, tints itself and plays Pot_Prepare, and that colour goes with the shot.
 */
using UnityEngine;

public class TrapSpawn : MonoBehaviour
{
    private float nextShoot;
    public float maxShootGap, minShootGap;
    public Transform spawnP;
    private Color col;
    public SpriteRenderer rend;
    private bool didShoot, started;
    private GameManager manager;
    // Start is called before the first frame update
    void Awake()
    {
        manager = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager>();
    }
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (manager.gameStart) {
            if (started) {
                // didShoot makes this run once per cycle, since ChooseColor clears it; with a gap
                // under 1.5 s it runs on the frame after a shot.
                if (Time.time + 1.5f >= nextShoot && didShoot) {
                    ChooseColor();
                    rend.color = col;
                    GetComponent<Animator>().Play("Pot_Prepare");
                }
                if (Time.time >= nextShoot) {
                    Shoot();
                }
            } else {
                started = true;
                // Uniform delay: min 3, max 7 and a Random.value of 0.5 give the first shot 5 s
                // later.
                nextShoot = Time.time + minShootGap + (maxShootGap - minShootGap) * Random.value;
                ChooseColor();
            }
        }
    }
    void Shoot() {
        GameObject shoot = Instantiate(manager.laser, spawnP.position, Quaternion.identity);
        shoot.GetComponentInChildren<LaserScript>().Initializer(Vector2.up, gameObject, col);
        nextShoot = Time.time + minShootGap + (maxShootGap - minShootGap) * Random.value;
        didShoot = true;
    }
    void ChooseColor() {
        didShoot = false;
        if (Random.value >= .5) {
            col = Color.red;
        } else {
            col = Color.cyan;
        }
    }
    void PotAlpha() {
        rend.color = Color.clear;
    }
}
