/*
 * Moves a UI coin in a straight line toward the "coins" element, then adds one coin through the
 * level manager's inc_coins and destroys itself.
 */
using UnityEngine;

public class coin_going_to_corner : MonoBehaviour
{
    private Vector2 velocity_vec = Vector2.zero;
    public Vector3 final_pos;
    private inc_coins coin_inc;
    public float time_to_reach=1;
    public float dis = 10;
    private float time;
    void Start()
    {
        coin_inc = GameObject.Find("level_manager").GetComponent<inc_coins>();
        final_pos = GameObject.Find("coins").GetComponent<RectTransform>().position;
        // With a 300-unit offset and time_to_reach 1, this gives 300 units per second.
        velocity_vec =-(GetComponent<RectTransform>().position - final_pos)/ time_to_reach;
    }

    void Update()
    {
        // This fires after three quarters of the travel time, about 75% of the way.
        if (time > time_to_reach*0.75f)
        {
            coin_inc.add_coins(1);
            Destroy(gameObject);
        }
        GetComponent<RectTransform>().position = new Vector3(GetComponent<RectTransform>().position.x + velocity_vec.x * Time.deltaTime, GetComponent<RectTransform>().position.y + velocity_vec.y * Time.deltaTime, 0);

        time += Time.deltaTime;
    }
}
