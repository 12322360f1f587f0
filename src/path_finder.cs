/*
 * Flood-fills the connected road network under this object. Starting from the road piece hit by a
 * downward ray below the first child, it repeatedly pops a piece from the turns stack and casts
 * downward rays from its children tagged "sensors". It pushes each hit road piece that
 * alredy_connected reports as new, and that call also records the piece in already_connected_obj.
 * vanish then hides the meshes of the level's children outside that set. Start runs the search
 * once and registers this object with the main camera's refrence_keeper, and pressing Space reruns
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
public class path_finder : MonoBehaviour
{
    public GameObject indicator, level;
    int overloop;
    Color color;
    List<GameObject> sensors = new List<GameObject>();
    Stack<GameObject> turns = new Stack<GameObject>();
    List<GameObject> indic = new List<GameObject>();
    /// <summary>
    /// Road pieces visited by the latest find_path. It is cleared at the start of each search.
    /// </summary>
    public List<GameObject> already_connected_obj = new List<GameObject>();
    // Start is called before the first frame update
    void Start()
    {
        Camera.main.GetComponent<refrence_keeper>().environment = this.gameObject;
        color = GetComponent<MeshRenderer>().material.color;
        find_path();
    }

    void find_path()
    {
        int[] l = new int[level.transform.childCount];
        for (int r = 0; r < level.transform.childCount; r++)
        {
            l[r] = -1;
        }
        Ray ray_down = new Ray(this.transform.GetChild(0).transform.position, Vector3.down);
        RaycastHit hit;
        GameObject road;
        overloop = 0;
        for (int i = 0; i < indic.Count; i++)
        {
            Destroy(indic[i].gameObject);
        }
        already_connected_obj.Clear();
        if (Physics.Raycast(ray_down, out hit))
        {
            if (hit.transform.tag == "road")
            {
                // The road collider is a child, so its parent is treated as the road piece.
                road = hit.transform.parent.gameObject;
                turns.Push(road);

                // overloop caps the search at 50 expansions, even if pieces remain on the stack.
                while (turns.Count != 0 && overloop < 50)
                {
                    // sensors is cleared here and first holds entries popped from turns. It isn't
                    // cleared again before this piece's sensor children are appended, so the rays
                    // below start from every entry in it.
                    sensors.Clear();
                    for (int i = 0; i < turns.Count; i++)
                    {
                        sensors.Add(turns.Pop());
                    }
                    for (int i = 0; i < sensors.Count; i++)
                    {
                        turns.Push(sensors[i].gameObject);
                    }
                    road = turns.Pop();

                    for (int i = 0; i < road.transform.childCount; i++)
                    {
                        if (road.transform.GetChild(i).transform.tag == "sensors")
                        {
                            sensors.Add(road.transform.GetChild(i).gameObject);
                        }

                    }
                    for (int i = 0; i < sensors.Count; i++)
                    {
                        Ray ray_down_next = new Ray(sensors[i].transform.position, Vector3.down);
                        RaycastHit hit_next;


                        if (Physics.Raycast(ray_down_next, out hit_next))
                        {
                            if (hit_next.transform.tag == "road")
                            {
                                // Checking also marks the piece as visited, so each piece is
                                // pushed at most once per search.
                                if (!alredy_connected(hit_next.transform.parent.gameObject))
                                {
                                    turns.Push(hit_next.transform.parent.gameObject);
                                }

                            }

                        }
                    }
                    overloop++;
                }
            }
        }
    }
    /// <summary>
    /// For each level child missing from already_connected_obj, turns off the MeshRenderer of each
    /// of its own children. Each of those children needs a MeshRenderer.
    /// </summary>
    public void vanish()
    {
        for (int i = 0; i < level.transform.childCount; i++)
        {
            if (!already_connected_obj.Contains(level.transform.GetChild(i).gameObject))
            {
                for (int j = 0; j < level.transform.GetChild(i).childCount; j++)
                {
                    level.transform.GetChild(i).GetChild(j).GetComponent<MeshRenderer>().enabled = false;
                }
            }

        }


    }
    /// <summary>
    /// Linear search. Returns true if g is already recorded; otherwise it records g and returns
    /// false.
    /// </summary>
    bool alredy_connected(GameObject g)
    {
        bool add = false;
        for (int i = 0; i < already_connected_obj.Count; i++)
        {
            if (g == already_connected_obj[i])
            {
                add = true;
                break;
            }
        }
        if (!add)
        {
            already_connected_obj.Add(g);
        }
        return add;
    }

    // Update is called once per frame
    void Update()
    {
        // Lets the path be recomputed at runtime, for example after pieces move.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            find_path();
        }
    }
}
