/*
 * Creates both player objects at the death prison position on load, waits for Space or Return to
 * start the match, then sets each player's controls and opponent reference. It also holds the
 * shared prefabs, spawn points and sound clips, and keeps the score. Escape quits the application.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public GameObject playerPrefab1, playerPrefab2;
    public PlayerController player1Script, player2Script;
    public GameObject paintBall, laser;
    public GameObject player1, player2;
    public GameObject instructions, splashScreen;
    public Transform[] spawnArr = new Transform[2];
    public Transform deathPrison;
    public AudioSource aud;
    public AudioClip[] audioList;
    public bool gameStart;
    public int player1Score, player2Score;
    // Start is called before the first frame update
    void Awake()
    {
        aud = GetComponent<AudioSource>();
        player1 = Instantiate(playerPrefab1, deathPrison.position, Quaternion.identity);
        player1Script = player1.GetComponentInChildren<PlayerController>();
        player2 = Instantiate(playerPrefab2, deathPrison.position, Quaternion.identity);
        player2Script = player2.GetComponentInChildren<PlayerController>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Application.Quit();
        }
        // GetKey stays true every frame while held, so the gameStart check makes the sound and
        // StartGame run once.
        if (Input.GetKey(KeyCode.Space) || Input.GetKey(KeyCode.Return)) {
            if (!gameStart) {
                aud.Play();
                gameStart = true;
                StartGame();
            }
        }
    }
    private void StartGame() {
        Destroy(instructions);
        Destroy(splashScreen);
        player1Script.Initializer(1);
        player1Script.otherPlayer = player2;
        player2Script.Initializer(2);
        player2Script.otherPlayer = player1;
    }
    /// <summary>
    /// playerNum is the player who died, so player 1 dying scores for player 2 and vice versa;
    /// other numbers, and deaths before the start, score nothing.
    /// </summary>
    public void UpdateScore(int playerNum) {
        if (gameStart) {
            switch (playerNum){
                case (1):
                    player2Score++;
                    break;
                case (2):
                    player1Score++;
                    break;
            }
        }
    }
}
