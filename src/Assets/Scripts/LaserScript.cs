/*
 * Configures a laser fired by a trap spawner: it ignores the shooter's collider, copies the
 * shooter's rotation and colour, and hands the colour to TrapScript, which players compare
 * against. Layer 1 holds until Activate picks a colour layer; Disperse destroys the parent,
 * removing the whole shot.
 */
using UnityEngine;

public class LaserScript : MonoBehaviour
{
    private GameManager manager;
    private Rigidbody2D rigid;
    private Animator anim;
    private SpriteRenderer rend;
    private Vector2 direction;
    // Start is called before the first frame update
    void Awake()
    {
        rigid = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        rend = GetComponent<SpriteRenderer>();
        manager = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager>();
    }
    public void Initializer(Vector2 direct, GameObject shooter, Color col) {
        Physics2D.IgnoreCollision(shooter.GetComponent<Collider2D>(), GetComponent<Collider2D>());
        direction = direct;
        transform.localEulerAngles = new Vector3(0, 0, shooter.transform.localEulerAngles.z);
        rend.color = col;
        GetComponent<TrapScript>().Initializer(col);
        gameObject.layer = 1;
    }
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    private void Activate() {
        // Exact colour match, so only pure red or cyan change the layer; any other colour keeps
        // layer 1.
        if (rend.color == Color.red) {
            gameObject.layer = 11;
        } else if (rend.color == Color.cyan) {
            gameObject.layer = 23;
        }
    }
    private void Disperse() {
        Destroy(transform.parent.gameObject);
    }
}
