/*
 * When the player enters this trigger, asks the level manager, found by name at start, to
 * reposition the parent road patch.
 */
using UnityEngine;

public class road_patch_movement : MonoBehaviour
{

    public bool repos = false;

    traffic_creater_straight_Ai_script level_manager;
    
    // Start is called before the first frame update
    void Start()
    {
        level_manager = GameObject.Find("level_manager").GetComponent<traffic_creater_straight_Ai_script>();
    }

    private void OnTriggerEnter(Collider col)
    {
        if(!repos && col.gameObject.transform.root != null)
            if (col.transform.root.tag == "player")
            {
                // Set before the call so further player colliders send no repeat request while
                // repos stays true.
                repos = true;
                level_manager.repos_road_patch(transform.parent.gameObject, GetComponent<road_patch_movement>());
            }
    }

}
