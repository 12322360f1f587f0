/*
 * Lays out a rows by coloumns grid of block positions, spaced scale apart and centred on the
 * origin, and fills it with random prefabs under parent at start. Keys then drive it. P drops new
 * random blocks onto the grid positions one at a time. T switches between automatic and by-hand
 * modes. In automatic mode G rebuilds the grid. In by-hand mode a click selects a "center" tagged
 * object and W cycles prefabs at its spot. S hands over to the car and camera1 by turning this
 * object off.
 */
using System.Collections.Generic;
using UnityEngine;

public class level_creater1 : MonoBehaviour
{
    List<Vector3> positions = new List<Vector3>();
    public GameObject car;
    public GameObject camera1;
    public GameObject[] blocks;
    public GameObject cube;
    public int rows = 6;
    public int coloumns = 12;
    public float scale = 67.5f;
    float time_to_inc;
    public float total_process_time = 10f;
    public Transform parent;
    float time;
    bool created;
    int drop_index;
    Vector3 selected_pos;
    GameObject prev_obj;
    GameObject present_obj;
    GameObject ins_obj;
    GameObject prev_ins_obj;
    bool selected;
    bool delete;
    int index;
    bool shown;
    bool began_gen;
    List<GameObject> blo = new List<GameObject>();
    // Start is called before the first frame update
    List<GameObject> grid_blocks = new List<GameObject>();
    private bool by_hand = true;
    void Start()
    {
        // The row offset ends up in world z and the column offset in world x. e.g. 6 rows at 67.5
        // run z from -168.75 to 168.75, and 12 columns run x from -371.25 to 371.25.
        float lef_x = -(scale) * rows * 0.5f + scale/2;
        UnityEngine.Random.InitState((int)Time.time);
      
        
        // Interval between dropped blocks, e.g. 10 s over 72 cells is about 0.14 s.
        time_to_inc = total_process_time / (rows * coloumns);
        for (int row = 0;row< rows; row++)
   
        {
            float lef_z = -(scale) * coloumns*0.5f + scale/2;
            for (int col = 0; col < coloumns; col++)
            {
                int k = UnityEngine.Random.Range(0,blocks.Length);
                positions.Add(new Vector3(lef_z, 0, lef_x));
                lef_z += scale;

               
            }
            
            lef_x += scale;
        }
        for (int i = 0; i<grid_blocks.Count; i++)
        {
            Destroy(grid_blocks[i].gameObject);
        }
        grid_blocks.Clear();
        // One random prefab per position, keeping the prefab's own rotation.
        for (int j =0;j< positions.Count;j++)
        {
            int k = UnityEngine.Random.Range(0, blocks.Length);
            GameObject  b =  Instantiate(blocks[k], positions[j] , blocks[k].transform.rotation);
            b.transform.SetParent(parent);
            grid_blocks.Add(b);
        }
    }
    /// <summary>
    /// Drops one random block per time_to_inc, in grid order, from height 150. A large force along
    /// the block's down axis pushes it, so every prefab needs a Rigidbody. created is set once the
    /// last position is used, so drop_index never passes the list's end.
    /// </summary>
    void generate()
    {
        if (!created)
        { 
            time += Time.deltaTime;
            
            if (time > time_to_inc)
            {
                int k = UnityEngine.Random.Range(0, blocks.Length);
                GameObject a = Instantiate(blocks[k], new Vector3(positions[drop_index].x,150f,positions[drop_index].z), blocks[k].transform.rotation);
                a.GetComponent<Rigidbody>().AddForce(-(a.transform.up * 1000000));
                time = 0;
                drop_index++;
            }
            if(drop_index > positions.Count -1)
            {
                created = true;
            }
        }
    }
    // Update is called once per frame
    void Update()
    {
        // P only latches began_gen; generate stops itself through created.
        if (Input.GetKeyDown(KeyCode.P))
        {
            began_gen = true;
        }
        if (began_gen)
        {
            generate();
        }
        if (!by_hand)
        {
            // shown makes the blo objects hide once per switch into automatic mode, not every
            // frame.
            if (shown)
            {
                for (int i = 0; i < blo.Count; i++)
                {
                    blo[i].SetActive(false);
                }
                shown = false;
            }
         
            if (Input.GetKeyDown(KeyCode.G))
            {
                for (int i = 0; i < grid_blocks.Count; i++)
                {
                    Destroy(grid_blocks[i].gameObject);
                }
                grid_blocks.Clear();
                for (int j = 0; j < positions.Count; j++)
                {

                    int k = UnityEngine.Random.Range(0, blocks.Length);
                    GameObject b = Instantiate(blocks[k], positions[j], blocks[k].transform.rotation);
                    b.transform.SetParent(parent);
                    grid_blocks.Add(b);
                }
            }
        }
      
        // The toggle is read after the automatic block, so a switch to by-hand takes effect in the
        // same frame.
        if (Input.GetKeyDown(KeyCode.T))
        {
            by_hand = !by_hand;
        }
        if (by_hand)
        {
            if (!shown)
            {
                for (int i = 0; i < blo.Count; i++)
                {
                    blo[i].SetActive(true);
                }
                shown = true;
            }
           
            // A hit on a "center" object selects it and tints it green, and the previous selection
            // goes back to white. A hit on anything else clears the selection, and a miss keeps
            // it. Any hit resets delete, so the next W places a new block instead of replacing
            // one.
            if (Input.GetMouseButtonDown(0))
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit rayHit;
                if (Physics.Raycast(ray, out rayHit))
                {
                    delete = false;
                    if (rayHit.transform.tag == "center")
                    {
                        prev_obj = present_obj;
                        if (prev_obj != null)
                        {
                            prev_obj.GetComponent<MeshRenderer>().material.color = Color.white;
                        }
                        present_obj = rayHit.transform.gameObject;
                        selected = true;
                        present_obj.GetComponent<MeshRenderer>().material.color = Color.green;
                        selected_pos = rayHit.transform.position;
                    }
                    else
                    {
                        selected = false;
                    }
                }
            }
            if (selected)
            {
                // The first W places blocks[index] at the selected spot at y 0. Later presses
                // destroy the selected object and the last placed block, then place the next
                // prefab where that block stood. index wraps, e.g. with 3 prefabs it goes 0, 1, 2,
                // 0.
                if (Input.GetKeyDown(KeyCode.W))
                {
                    prev_ins_obj = ins_obj;
                    if (delete)
                    {
                        if (present_obj != null)
                        {
                            Destroy(present_obj.gameObject);
                        }
                        Debug.Log("delete");
                        ins_obj = Instantiate(blocks[index], new Vector3(prev_ins_obj.transform.position.x, 0, prev_ins_obj.transform.position.z), blocks[index].transform.rotation);
                        Destroy(prev_ins_obj);
                    }
                    else
                    {
                        ins_obj = Instantiate(blocks[index], new Vector3(present_obj.transform.position.x, 0, present_obj.transform.position.z), blocks[index].transform.rotation);
                    }
                    delete = true;
                    index++;
                    if (index > blocks.Length - 1)
                    {
                        index = 0;
                    }
                }
                if (Input.GetKeyDown(KeyCode.D))
                {

                }
            }
        }
        // Hands control over by turning on the car and camera1 and turning this object off.
        if (Input.GetKeyDown(KeyCode.S))
        {
            camera1.SetActive(true);
            car.SetActive(true);
            gameObject.SetActive(false);
        }

    }
}
