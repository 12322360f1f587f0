/*
 * Recycles a nitro pickup to 100 units ahead of the player. This happens when it falls more than
 * 10 units behind on z, or when anything in the player's hierarchy touches it, which also refills
 * nitro through full_nitro; the manager spawns the new one and this one is destroyed.
 */
using UnityEngine;

public class pickup_creater : MonoBehaviour
{
    public GameObject nitro;
    GameObject player;
    destruction_race_ui_manager level_manager;
    public float time_to_create = 5;
    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.Find("player");
        level_manager = GameObject.Find("level_manager").GetComponent<destruction_race_ui_manager>();
    }

    // Update is called once per frame
    void Update()
    {
        if (this.transform.position.z - player.transform.position.z < -10)
        {
            level_manager.ins_nitro(player.transform.position + Vector3.forward*100);
            Destroy(this.gameObject);
        }
        
    }
    void OnCollisionEnter(Collision col)
    {
        if(col.transform.root.tag == "player")
        {
            level_manager.ins_nitro(player.transform.position + Vector3.forward * 100);
            level_manager.full_nitro();
            Destroy(this.gameObject);
        }
    }
}
