using UnityEngine;

public class first_scene : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Loads the scene at build index 1.
    /// </summary>
    public void play()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(1);
    }
}
