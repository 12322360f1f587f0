/*
 * Drives one traffic car straight along +z. Each Update casts a ray ahead and either brakes toward
 * the speed of the car in front or accelerates up to a cap, and FixedUpdate moves the car by that
 * speed while the level manager is not paused. When the car falls more than 30 units behind the
 * player, it is moved to the front of its row. There it sits ahead of the car held in the
 * creater's last_of_row slot for row_number, and it takes that slot with a new random top speed.
 * While the level manager's destroy_traffic_scene flag is set, the car's last child is switched on
 * or off, and destroyable records which.
 */
using UnityEngine;

public class traffic_straight_ai : MonoBehaviour
{
    /// <summary>
    /// Index into the creater's last_of_row array. It picks which row's front car this car lines up
    /// behind when repositioned.
    /// </summary>
    public int row_number=0;
    public int index_of_child;
    public GameObject player;
    public GameObject creater;
    /// <summary>
    /// Top speed. It is copied into changing_speed, which caps speed, and is replaced with a random
    /// value on every reposition.
    /// </summary>
    public float m_speed = 10;
    public float acceleration = 3;
    public float range_to_look=10;
    /// <summary>
    /// Current forward speed in units per second. FixedUpdate moves by it, and cars behind read it
    /// as the target speed when braking.
    /// </summary>
    public float speed = 4;
    public float dis_between_cars = 10f;
    /// <summary>
    /// Used only by Reposition: if the new spot lands within 35 units of the player, the car is
    /// placed this far ahead of the player instead.
    /// </summary>
    public float no_distance = 50;
    /// <summary>
    /// True for a frame in which the forward ray found no traffic car. It is reset at the start of
    /// each Update pass.
    /// </summary>
    bool no_one = false;
    float time=0;
    /// <summary>
    /// Upper bound used by the clamps in brake and accelerate.
    /// </summary>
    float changing_speed = 10;
    public float time_to_see = 1;
    public GameObject front_collider;
    public GameObject back_collider;
    GameObject level_manager;
    bool changed_speed=false;
    bool start_cars;
    public bool destroyable=false;
    float prev_value_of_speed;
    bool checked_orientation=false;
    /// <summary>
    /// Marks the car currently holding its row's slot, which is the one placed furthest ahead. That
    /// car skips the forward ray cast, so it only accelerates if set.
    /// </summary>
    public bool last_of_row=false;
    void Start()
    {
        // Reseeds Unity's shared random generator with the whole seconds elapsed, so cars started
        // within the same second reset it to the same seed.
        Random.InitState((int)Time.time);
        changing_speed = m_speed;
        // Looked up by name. Update and FixedUpdate read its paused flag every frame, so the scene
        // needs an object named level_manager with a destruction_race_ui_manager.
        level_manager = GameObject.Find("level_manager");
        if(level_manager!=null && level_manager.GetComponent<destruction_race_ui_manager>().destroy_traffic_scene==true && destroyable==true)
        {
            // Depends on child order: the last child is the one toggled to mark a destroyable car.
            this.gameObject.transform.GetChild(this.gameObject.transform.childCount - 1).transform.gameObject.SetActive(true);
        }
    }
    private void Update()
    {
        // Both branches run the same sensing and repositioning steps. The paused flag only changes
        // behaviour in FixedUpdate, which zeroes speed instead of moving.
        if (level_manager.GetComponent<destruction_race_ui_manager>().paused == false)
        {
            no_one = false;
            if (player != null)
            {
                // Example: car at z=100 and player at z=135 gives -35, which is below -30, so the
                // car is recycled to the front.
                if (this.transform.position.z - player.transform.position.z < -30)
                {
                    if(creater!=null)
                    Reposition2();
                }
            }

                ray_cast_2();
            
            if (no_one)
            {
                time += Time.deltaTime;
            }

            // After more than time_to_see seconds of clear road, the timer restarts and
            // changed_speed latches true until the next brake or reposition clears it.
            if(time>time_to_see && changed_speed==false)
            {
                time = 0;
                changed_speed = true;
            }
            // Lets FixedUpdate start moving the car only after one Update has sensed the road.
            start_cars = true;
        }
        else
        {
            not_manager();
        }
    }

    void ray_cast_1()
    {
        // Origin is the front face of front_collider, lifted or lowered to world height 5.45,
        // because adding 5.45 minus the current y sets y to exactly 5.45.
        Ray ray = new Ray(front_collider.transform.position+Vector3.forward*front_collider.transform.localScale.z/2+Vector3.up*(5.45f-front_collider.transform.position.y),Vector3.forward);
        RaycastHit rch;
        if(Physics.Raycast(ray,out rch,range_to_look))
        {
            // Both the root and the hit transform must be tagged traffic_ai. The gap is measured
            // from this front collider to the other car's back collider.
            if(rch.transform.root!=null && rch.transform.root.tag=="traffic_ai")
            {
                if(rch.transform.tag=="traffic_ai")
                {
                    brake(Mathf.Abs(front_collider.transform.position.z-rch.transform.root.GetComponent<traffic_straight_ai>().back_collider.transform.position.z),rch.transform.root.transform.GetComponent<traffic_straight_ai>().speed);
                    changing_speed = m_speed;
                    changed_speed = false;
                    time = 0;
                }
                else
                {
                    no_one = true;
                    accelerate();
                }
            }
        }
        else
        {
            no_one = true;
            accelerate();
        }
    }

    void ray_cast_2()
    {
        if (last_of_row == false)
        {
            // Starts from the front face, assuming the pivot sits at the middle of the car's z
            // scale, and looks range_to_look units along +z.
            Ray ray = new Ray(transform.position + Vector3.forward * transform.localScale.z / 2, Vector3.forward);

            RaycastHit rch;
            if (Physics.Raycast(ray, out rch, range_to_look))
            {

                // Anything hit that is not tagged traffic_ai counts as clear road.
                if (rch.transform.tag == "traffic_ai")
                {
                    // Example: own z=0, length 4, car ahead at z=8 gives |0-8+4| = 4, the bumper
                    // gap when both cars have the same length.
                    brake(Mathf.Abs(transform.position.z - rch.transform.position.z + transform.localScale.z), rch.transform.GetComponent<traffic_straight_ai>().speed);
                    // Braking restores the cap to m_speed and restarts the clear-road timer.
                    changing_speed = m_speed;
                    changed_speed = false;
                    time = 0;
                }
                else
                {
                    no_one = true;
                    accelerate();
                }
            }
            else
            {
                no_one = true;
                accelerate();
            }
        }
    }

    void not_manager()
    {
        no_one = false;
        if (player != null)
        {
            if (this.transform.position.z - player.transform.position.z < -30)
            {
                if (creater != null)
                    Reposition2();
            }
        }

        ray_cast_2();

        if (no_one)
        {
            time += Time.deltaTime;
        }

        if (time > time_to_see && changed_speed == false)
        {
            time = 0;
            changed_speed = true;
        }
        start_cars = true;
    }
    void brake(float distance,float vf)
    {
        // Solves v² = u² − 2ad for the deceleration that reaches the front car's speed within the
        // gap. Example: speed 10, vf 4, distance 21 gives (100−16)/42 = 2 per second. If the car
        // ahead is faster, the value is negative and speed rises instead.
        float acceleration = (speed*speed - vf*vf)/(2*distance);
        speed -= Time.deltaTime * acceleration;
        // Keeps speed between 0 and the current cap.
        speed = Mathf.Clamp(speed,0,changing_speed);
    }

void accelerate()
    {
        speed += Time.deltaTime * acceleration;
        speed = Mathf.Clamp(speed,0,changing_speed);
    }

    private void FixedUpdate()
    {
        
            // While paused or before the first Update, speed is forced to 0, so after a pause the
            // car builds speed again from rest.
            if (start_cars && level_manager.GetComponent<destruction_race_ui_manager>().paused == false)
            {
                move_1();
            }
            else
            {
                speed = 0;
            }
        
    }
    void move_1()
    {
        // Inside FixedUpdate, Unity's Time.deltaTime returns the fixed timestep.
        transform.position = transform.position + Vector3.forward * speed * Time.deltaTime;
    }

    /// <summary>
    /// Places the car at the front collider of the row's current front car plus a random gap, using
    /// that car's x and the creater's traffic y. It does not touch any last_of_row flags.
    /// </summary>
    public void Reposition()
    {
        
        if(creater!=null)
        {
            // Example: dis_between_cars 10 gives a gap between 20 and 30.
            float dis = UnityEngine.Random.Range(dis_between_cars * 2, dis_between_cars * 3);
            if (level_manager != null && level_manager.GetComponent<destruction_race_ui_manager>().destroy_traffic_scene==true)
            {
                // The integer Range gives 0..999, so 601..999 (about 40%) turns the marker off and
                // the rest turns it on.
                if(Random.Range(0,1000)>600)
                {
                    this.gameObject.transform.GetChild(this.gameObject.transform.childCount - 1).transform.gameObject.SetActive(false);
                    destroyable = false;
                }
                else
                {
                    this.gameObject.transform.GetChild(this.gameObject.transform.childCount - 1).transform.gameObject.SetActive(true);
                    destroyable = true;
                }
            }
            Vector3 last_car_front= creater.GetComponent<traffic_creater_straight_Ai_script>().last_of_row[row_number].GetComponent<traffic_straight_ai>().front_collider.transform.position;
            transform.position = new Vector3(creater.GetComponent<traffic_creater_straight_Ai_script>().last_of_row[row_number].transform.position.x, creater.GetComponent<traffic_creater_straight_Ai_script>().traffic.transform.position.y, last_car_front.z) + Vector3.forward * dis;
            if (Mathf.Abs(player.transform.position.z - transform.position.z) < 35)
            {
                transform.position = new Vector3(creater.GetComponent<traffic_creater_straight_Ai_script>().last_of_row[row_number].transform.position.x, creater.GetComponent<traffic_creater_straight_Ai_script>().traffic.transform.position.y, player.transform.position.z) + Vector3.forward * no_distance;
            }
            // Claiming the slot makes the next recycled car in this row line up ahead of this one.
            creater.GetComponent<traffic_creater_straight_Ai_script>().last_of_row[row_number] = this.gameObject;
            // New top speed drawn from 2 up to twice the creater's speed_of_traffic.
            m_speed = UnityEngine.Random.Range(2,creater.GetComponent<traffic_creater_straight_Ai_script>().speed_of_traffic*2);
            changing_speed = m_speed;
            changed_speed = false;
        }
        
    }

    /// <summary>
    /// The path Update uses. It hands the row-front flag from the previous slot holder to this car
    /// and places it a random gap ahead of that car's position, keeping its x and y.
    /// </summary>
    public void Reposition2()
    {

        if (creater != null)
        {
            float dis = UnityEngine.Random.Range(dis_between_cars * 2, dis_between_cars * 3);
            if (level_manager != null && level_manager.GetComponent<destruction_race_ui_manager>().destroy_traffic_scene == true)
            {
                if (Random.Range(0, 1000) > 600)
                {
                    this.gameObject.transform.GetChild(this.gameObject.transform.childCount - 1).transform.gameObject.SetActive(false);
                    destroyable = false;
                }
                else
                {
                    this.gameObject.transform.GetChild(this.gameObject.transform.childCount - 1).transform.gameObject.SetActive(true);
                    destroyable = true;
                }
            }
            // The previous front car clears its flag so it resumes ray casting, since it now has
            // this car ahead. The slot must be read here, before it is overwritten below.
            creater.GetComponent<traffic_creater_straight_Ai_script>().last_of_row[row_number].GetComponent<traffic_straight_ai>().last_of_row = false;
            Vector3 last_car_position = creater.GetComponent<traffic_creater_straight_Ai_script>().last_of_row[row_number].transform.position;
            transform.position = last_car_position + Vector3.forward * dis;
            creater.GetComponent<traffic_creater_straight_Ai_script>().last_of_row[row_number] = this.gameObject;
            this.GetComponent<traffic_straight_ai>().last_of_row = true;
            m_speed = UnityEngine.Random.Range(2, creater.GetComponent<traffic_creater_straight_Ai_script>().speed_of_traffic * 2);
            changing_speed = m_speed;
            changed_speed = false;
        }

    }
}
