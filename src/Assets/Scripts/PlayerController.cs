/*
 * Runs one fighter: Initializer from GameManager sets the keys and spawn point, then Update reads
 * input to move, jump, shoot, bash and parry while the player is alive. Paint colour (white, red
 * or cyan) picks the physics layer for the normal, bashing and parrying states, and a trap kills
 * only a player whose colour matches. Shoot and Bash just start animations and set
 * playingAnimation, which blocks input until ShootShot or DeBash clears it. Dying parks the player
 * at the death prison, scores for the opponent and respawns after respawnTime.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    private GameManager manager;
    private CameraController cam;
    private Transform spawnP;
    private Rigidbody2D rigid;
    private Animator anim;
    public SpriteRenderer rend, paintRend;
    private Transform deathPrison;
    public GameObject otherPlayer;
    public Transform paintSpawn;
    private AudioSource aud;
    public int playerNumber;
    private KeyCode jumpKey, shootKey, bashKey, parryKey, rightKey, leftKey;
    public float jPow, startMovPow, movAirPow, dragPow, dragAirPow, bashPow, bashUpPow, bashLimit, pushPow, afterBashVel, shootGap, parryTime, respawnTime, paintRevertTime, bashGap;
    public float bashLPow, bashETime;
    public float stunTime;
    /// <summary>
    /// Time.time stamps, each compared in Update against its matching duration field; all of them
    /// start at 0.
    /// </summary>
    private float jumpVelocity, normGravity, initialScale, deathTime, shootTime, movPow, bashTime, parryStart, stunStart, paintTime;
    private int facing = 1, parried;
    private bool playingAnimation, isDead, isGrounded;
    public bool isParrying, isBashing;
    // Start is called before the first frame update
    void Awake()
    {
        rigid = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        manager = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager>();
        cam = Camera.main.GetComponent<CameraController>();
        deathPrison = GameObject.FindGameObjectWithTag("Respawn").GetComponent<Transform>();
        aud = GetComponent<AudioSource>();
        initialScale = transform.localScale.x;
        normGravity = rigid.gravityScale;
        
    }
    /// <summary>
    /// playerNum 1 gets the arrow and keypad keys and starts facing left, and any other number gets
    /// W, A, S, D, G and H. spawnArr[playerNum-1] is the spawn point, and Respawn places the
    /// player.
    /// </summary>
    public void Initializer(int playerNum) {
        playerNumber = playerNum;
        if (playerNumber == 1) {
            jumpKey = KeyCode.UpArrow;
            shootKey = KeyCode.Keypad1;
            parryKey = KeyCode.DownArrow;
            bashKey = KeyCode.Keypad2;
            rightKey = KeyCode.RightArrow;
            leftKey = KeyCode.LeftArrow;
            facing = -1;
            transform.localScale = new Vector2(-initialScale, transform.localScale.y);
        } else {
            jumpKey = KeyCode.W;
            parryKey = KeyCode.S;
            bashKey = KeyCode.H;
            shootKey = KeyCode.G;
            rightKey = KeyCode.D;
            leftKey = KeyCode.A;
        }
        spawnP = manager.spawnArr[playerNumber-1];
        Respawn();
    }
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (!isDead) {
            // Paint wears off: with paintRevertTime 3, paint applied at t=10 turns back to white
            // from t=13.
            if (Time.time-paintTime >= paintRevertTime) {
                rend.color = Color.white;
            }
            // A bash stun ends once stunTime has passed, which restores the ground move power.
            if (Time.time-stunStart > stunTime) {
                movPow = startMovPow;
            }
            if (isParrying) {
                // The parry animation replays every frame until ParryEnd has run twice; then the
                // parry ends and the counter resets.
                if (parried >= 2) {
                    isParrying = false;
                    parried = 0;
                } else {
                    anim.Play("Mask_Parry");
                }
            }
            // Normal layers are red 8, cyan 20 and white 29. Bash and parry set their own layers,
            // so this waits until those flags clear.
            if (!isBashing && !isParrying) {
                if (rend.color == Color.red) {
                    gameObject.layer = 8;
                } else if (rend.color == Color.cyan) {
                    gameObject.layer = 20;
                } else if (rend.color == Color.white) {
                    gameObject.layer = 29;
                }
            }
            if (!playingAnimation) {
            isGrounded = rigid.velocity.y == 0;
                if (Input.GetKeyDown(jumpKey) && isGrounded) {
                    Jump();
                }
                Move();
                // Cooldowns: with shootGap 0.5, a shot at t=4 allows the next one only after
                // t=4.5.
                if (Input.GetKeyDown(shootKey) && Time.time-shootTime > shootGap) {
                    Shoot();
                }
                if (Input.GetKeyDown(parryKey) && Time.time-parryStart > parryTime) {
                    Parry();
                }
                if (Input.GetKeyDown(bashKey) && Time.time-bashTime > bashGap && !isBashing) {
                    Bash();
                }
            }
        } else {
            if (Time.time - deathTime >= respawnTime) {
                Respawn();
            }
        }
        
    }
    /// <summary>
    /// Force is push minus drag times horizontal speed, so the speed settles where the two cancel:
    /// movPow 20 and dragPow 4 settle at 5. Holding both keys or neither applies drag only.
    /// </summary>
    public void Move() {
        if (Input.GetKey(rightKey) && !Input.GetKey(leftKey)) {
            facing = 1;
            if (isGrounded) {
                rigid.AddForce(movPow*Vector2.right-dragPow*rigid.velocity.x*Vector2.right);
            } else {
                rigid.AddForce(movAirPow*Vector2.right-dragAirPow*rigid.velocity.x*Vector2.right);
            }
            transform.localScale = new Vector2(initialScale, transform.localScale.y);
        } else if (Input.GetKey(leftKey) && !Input.GetKey(rightKey)) {
            facing = -1;
            if (isGrounded) {
                rigid.AddForce(movPow*Vector2.left-dragPow*rigid.velocity.x*Vector2.right);
            } else {
                rigid.AddForce(movAirPow*Vector2.left-dragAirPow*rigid.velocity.x*Vector2.right);
            }
            transform.localScale = new Vector2(-initialScale, transform.localScale.y);
        } else if ((!Input.GetKey(leftKey) && !Input.GetKey(rightKey)) || (Input.GetKey(leftKey) && Input.GetKey(rightKey))) {
            if (isGrounded) {
                rigid.AddForce(-dragPow*rigid.velocity.x*Vector2.right);
            } else {
                rigid.AddForce(-dragAirPow*rigid.velocity.x*Vector2.right);
            }
        }
    }
    public void Jump() {
        aud.clip = manager.audioList[8];
        aud.Play();
        // The horizontal speed is saved and written back so the jump changes only vertical motion.
        jumpVelocity = rigid.velocity.x;
        rigid.AddForce(jPow*Vector2.up);
        rigid.velocity = new Vector2(jumpVelocity, rigid.velocity.y);
        isGrounded = false;
    }
    /// <summary>
    /// Only starts the animation; the paint shot itself spawns in ShootShot.
    /// </summary>
    public void Shoot() {
        shootTime = Time.time;
        anim.Play("Mask_Shot");
        playingAnimation = true;
    }
    public void Bash() {
        // Needs a horizontal speed of at least bashLimit: with bashLimit 3, a speed of -2.5 does
        // nothing and leaves bashTime unchanged, so the bash can be retried at once.
        if (Mathf.Abs(rigid.velocity.x) >= bashLimit) {
            if (rend.color == Color.red) {
                gameObject.layer = 9;
            } else if (rend.color == Color.cyan) {
                gameObject.layer = 21;
            } else if (rend.color == Color.white) {
                gameObject.layer = 30;
            }
            playingAnimation = true;
            bashTime = Time.time;
            isBashing = true;
            anim.Play("Mask_Hit");
        }
    }
    public void BashRelease() {
        // Pushes along the current travel direction plus bashUpPow upward; Mathf.Sign returns 1 at
        // zero speed, so a standing player is pushed right.
        rigid.AddForce(new Vector2(Mathf.Sign(rigid.velocity.x)*bashPow, bashUpPow));
    }
    public void DeBash() {
        playingAnimation = false;
        isBashing = false;
    }
    /// <summary>
    /// Parry layers are red 10, cyan 22 and white 31.
    /// </summary>
    public void Parry() {
        anim.Play("Mask_Parry");
        parryStart = Time.time;
        if (rend.color == Color.red) {
            gameObject.layer = 10;
        } else if (rend.color == Color.cyan) {
            gameObject.layer = 22;
        } else if (rend.color == Color.white) {
            gameObject.layer = 31;
        }
        isParrying = true;
    }
    /// <summary>
    /// Resets to white at spawnP with no velocity and lowers the camera's dead count; timers are
    /// not reset, so cooldowns keep running.
    /// </summary>
    public void Respawn() {
        isDead = false;
        playingAnimation = false;
        rend.color = Color.white;
        transform.position = spawnP.position;
        rigid.velocity = Vector2.zero;
        cam.isRespawning--;
    }
    void OnCollisionEnter2D(Collision2D other) {
        // Hit by a bashing player: stunned (ground push 0 until stunTime passes), horizontal speed
        // cleared, then pushed by pushPow in the basher's direction of travel.
        if (other.gameObject.tag == "Player" && other.gameObject.GetComponent<PlayerController>().isBashing) {
            stunStart = Time.time;
            movPow = 0;
            anim.Play("Mask_GetHit");
            Rigidbody2D enemy = other.gameObject.GetComponent<Rigidbody2D>();
            rigid.velocity = new Vector2(0, rigid.velocity.y);
            rigid.AddForce(new Vector2(Mathf.Sign(enemy.velocity.x)*pushPow, 0));
        } else if (other.gameObject.tag == "Player" && isBashing) {
            rigid.velocity = new Vector2(Mathf.Sign(rigid.velocity.x) * afterBashVel, rigid.velocity.y);
        } else if (other.gameObject.tag == "Trap") {
            CheckForTraps(other.gameObject.GetComponent<TrapScript>().trapColor, other);  
        }
    }
    void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject.tag == "Border") {
            aud.clip = manager.audioList[5];
            Die();
        }
    }
    /// <summary>
    /// Colours both renderers and restarts the paint countdown; Update reverts only rend.
    /// </summary>
    public void Paint(Color col) {
        paintTime = Time.time;
        paintRend.color = col;
        rend.color = col;
    }
    void CheckForTraps(Color trapColor, Collision2D other) {
        // Exact colour compare, so a white player survives red and cyan traps.
        if (rend.color == trapColor) {
            aud.clip = manager.audioList[6];
            Die();
        }
    }
    private void Die() {
        aud.Play();
        transform.position = deathPrison.position;
        deathTime = Time.time;
        isBashing = false;
        isParrying = false;
        isDead = true;
        cam.isRespawning++;
        manager.UpdateScore(playerNumber);
    }
    void ShootShot() {
        if (playingAnimation) {
            playingAnimation = false;
            GameObject shot = Instantiate(manager.paintBall, paintSpawn.position, Quaternion.identity);
            shot.GetComponent<PaintBallScript>().Initializer(new Vector2(facing, 0), gameObject);
        }
    }
    void CloseMouth() {
        anim.Play("Mask_Close");
    }
    void StartParry() {
        // During a parry the body floats and its collider becomes a trigger, so contacts come as
        // trigger events; OnTriggerEnter2D here acts only on Border, so traps and bashes don't
        // register until EndDodge.
        rigid.gravityScale = 0;
        GetComponent<Collider2D>().isTrigger = true;
    }
    void EndDodge() {
        GetComponent<Collider2D>().isTrigger = false;
        rigid.gravityScale = normGravity;
        playingAnimation = false;
    }
    void ParryEnd() {
        parried += 1;
    }
}
