using UnityEngine;

public class MetaSpawner : MonoBehaviour
{
    [SerializeField] GameObject gameManager;

    // Start is called before the first frame update
    void Start()
    {
        if (!GameObject.FindGameObjectWithTag("Game Manager"))
        {
            Instantiate(gameManager);
        }
    }
}
