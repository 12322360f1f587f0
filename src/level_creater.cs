/*
 * Fits the level to the ground the camera can see. Rays go from three screen corners (bottom left,
 * bottom right, top left) and an indicator marks each hit. The distance between hits gives the
 * visible width in x and depth in z. The level's x and z scale is multiplied by half of each,
 * divided by the grid size at 3 units per cell.
 */
using UnityEngine;

public class level_creater : MonoBehaviour
{
    public GameObject level;
    public GameObject indicator;
    public int no_of_rows;
    public int no_of_coloumns;
    // Start is called before the first frame update
    void Start()
    {
        // Grid size in world units, e.g. 4 rows give 12.
        float height = no_of_rows * 3;
        float width = no_of_coloumns * 3;

        Ray ray = Camera.main.ScreenPointToRay(new Vector2(0,0));
        Ray ray1 = Camera.main.ScreenPointToRay(new Vector2(Screen.width,0));
        Ray ray3 = Camera.main.ScreenPointToRay(new Vector2(0,Screen.height));

        RaycastHit rayHit;
        if (Physics.Raycast(ray, out rayHit))
        {
        }

        RaycastHit rayHit1;
        if (Physics.Raycast(ray1, out rayHit1))
        {
        }

        RaycastHit rayHit3;
        if (Physics.Raycast(ray3, out rayHit3))
        {
        }

        // A ray that misses leaves its RaycastHit at default, with its point at the origin, and
        // that point is still used below.
        float x =  Mathf.Abs(rayHit1.point.x - rayHit.point.x);
        float z =  Mathf.Abs(rayHit3.point.z - rayHit.point.z);

        Instantiate(indicator,rayHit.point,Quaternion.identity);
        Instantiate(indicator, rayHit1.point, Quaternion.identity);
        Instantiate(indicator, rayHit3.point, Quaternion.identity);
        z *= 0.5f;
        x *= 0.5f;
        Debug.Log(z);
        // e.g. a visible width of 30 halves to 15, and 5 columns give a width of 15, so the x
        // scale stays the same.
        level.transform.localScale = new Vector3(level.transform.localScale.x * (x/width), level.transform.localScale.y, level.transform.localScale.z * (z/height));
      

    }

    // Update is called once per frame
    void Update()
    {
        
       

    }
}
