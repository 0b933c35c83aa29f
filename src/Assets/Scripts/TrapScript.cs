using UnityEngine;

public class TrapScript : MonoBehaviour
{
    public Color trapColor;
    // Start is called before the first frame update
    void Awake()
    {
        // Red is the default until Initializer sets the laser's colour.
        trapColor = Color.red;
    }
    public void Initializer(Color col) {
        trapColor = col;
    }
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    void OnCollisionEnter2D(Collision2D other) {
        
    }
}
