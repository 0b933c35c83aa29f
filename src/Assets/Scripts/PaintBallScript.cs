/*
 * A paint shot with a random red or cyan colour that flies in a fixed direction and paints the
 * first player it touches. Initializer runs right after Instantiate and before Start, so Start can
 * use the stored direction and shooter to set the velocity and keep the shot from hitting its own
 * shooter.
 */
using UnityEngine;

public class PaintBallScript : MonoBehaviour
{
    private GameManager manager;
    private Rigidbody2D rigid;
    private Animator anim;
    private SpriteRenderer rend;
    private GameObject shoot;
    private Vector2 direction;
    public float moveSpeed;
    // Start is called before the first frame update
    void Awake() {
        rigid = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        rend = GetComponent<SpriteRenderer>();
        manager = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager>();
    }
    public void Initializer(Vector2 direct, GameObject shooter) {
        shoot = shooter;
        direction = direct;
        // Even odds: a Random.value of 0.5 or more gives red.
        if (Random.value >= .5) {
            rend.color = Color.red;
        } else {
            rend.color = Color.cyan;
        }
        if (direction.x < 0) {
            transform.localScale = new Vector2(-transform.localScale.x, transform.localScale.y);
        }
    }
    void Start()
    {
        rigid.velocity = new Vector2(direction.x*moveSpeed, moveSpeed*direction.y);
        Physics2D.IgnoreCollision(GetComponent<Collider2D>(), shoot.GetComponentInChildren<Collider2D>());
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    void OnTriggerEnter2D(Collider2D other) {
        // Traps and other paint shots are passed through; anything else, players included,
        // destroys the shot.
        if (other.gameObject.tag != "Trap" && !other.gameObject.GetComponent<PaintBallScript>()) {
            if (other.gameObject.tag == "Player") {
                other.gameObject.GetComponent<PlayerController>().Paint(rend.color);
            }
            Destroy(gameObject);
        }
    }
}
