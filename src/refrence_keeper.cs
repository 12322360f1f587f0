/*
 * Shares the player and environment objects with other scripts; RearWheelDrive fills player at
 * start. Pressing T reloads build scene 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class refrence_keeper : MonoBehaviour
{
    public GameObject player;

    public GameObject environment;
    
    public void set_player(GameObject g)
    {
        player = g;
    }

    public GameObject get_player()
    {
        return player;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.T))
        {
            SceneManager.LoadScene(0);
        }
    }
}
