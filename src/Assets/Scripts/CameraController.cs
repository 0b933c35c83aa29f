/*
 * Once the game has started, eases the camera each frame toward the players' midpoint and sets its
 * orthographic size from their distance; while isRespawning is above zero it eases to
 * startPosition instead. Player references come from GameManager, which creates them in its Awake.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    private GameManager manager;
    private GameObject player1, player2;
    public float maxZoom;
    public float minZoom;
    /// <summary>
    /// Number of dead players: set to 2 in Start, lowered by each PlayerController.Respawn and
    /// raised by each Die, so it reaches 0 once both players have spawned.
    /// </summary>
    public int isRespawning;
    public Vector3 startPosition;
    // Start is called before the first frame update
    void Awake() {
        manager = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager>();
    }
    void Start()
    {
        player1 = manager.player1;
        player2 = manager.player2;
        isRespawning = 2;
    }

    // Update is called once per frame
    void Update()
    {
        if (manager.gameStart) {
            if (isRespawning > 0) {
                transform.position = Vector3.Lerp(transform.position, startPosition, .05f);
                Camera.main.orthographicSize = Mathf.Clamp(minZoom, maxZoom, minZoom);
            } else {
                transform.position = Vector3.Lerp(transform.position, FindPosition(), .05f);
                Camera.main.orthographicSize = Mathf.Clamp(FindZoom(), maxZoom, minZoom);
            }
        }
    }
    public Vector3 FindPosition() {
        Vector3 pos = Vector2.zero;
        pos += player1.transform.position;
        pos += player2.transform.position;

        pos /= 2;

        pos = new Vector3(pos.x, pos.y, -10);
        return pos;
    }
    public float FindZoom() {
        float dist = Vector2.Distance(player1.transform.position, player2.transform.position);
        return dist / 2;
    }
}
