using UnityEngine;

public class vehicle_color_selection_manager : MonoBehaviour
{
    public Color[] colors;
    public Material[] car_materials;
    // Start is called before the first frame update
    void Start()
    {
        // Reading MeshFilter.mesh gives this object its own mesh copy, so the red vertex colours
        // affect only this object.
        Mesh mesh = GetComponent<MeshFilter>().mesh;

        // Get a list of current UV coords to determine coord count:
        Vector2[] uvs = mesh.uv;

        // Initialize new color array with enough colors for each coord:
        Color[] colors = new Color[uvs.Length];

        // Fill array with red:
        for (int i = 0; i < uvs.Length; i++)
        {
            colors[i] = Color.red;
        }
        // Assign the array of colors to the Mesh:
        mesh.colors = colors;
    }

   public void switch_color()
    {
 
    }
}
