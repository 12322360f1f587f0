/*
 * Drives one traffic car tile by tile across a road grid. Each frame capture_obj probes below the
 * car's front. On entering a new road tile, take_decision picks a random exit sensor and sets the
 * forward, left or right flag with a turn rate, and FixedUpdate applies those flags to the
 * Rigidbody each physics step. After a dead end, once the car runs off road, capture_obj turns it
 * round using the exit stored in out_g_d.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class traffic_car : MonoBehaviour {

	float time_to_check;
	private float time;
	/// <summary>
	/// False only on the frame the car reaches a new tile, which is when take_decision acts.
	/// </summary>
	private bool taken_decision = false;
	private GameObject captured_obj = null;
	private GameObject prev_captured_obj = null;
	public float large_radius = 0.5989202f, small_radius = 0.5213315f, speed = 0.5f;
	public float dis_placement;
	/// <summary>
	/// Movement mode read by FixedUpdate, which checks forward, then left, then right, then stop,
	/// and applies only the first one set.
	/// </summary>
	bool forward = true, left = false, right = false, stop = false;
	/// <summary>
	/// Degrees per second for the current turn, positive for right and negative for left.
	/// </summary>
	float angular_speed = 0;
	private bool first_time = true;
	/// <summary>
	/// Heading of the last chosen exit; the next decision snaps the car to it before choosing
	/// again.
	/// </summary>
	private Vector3 final_direction = Vector3.zero;
	public GameObject creater;

	public int child_number;
	/// <summary>
	/// Exit sensor chosen at a dead end, kept until the car leaves road and is turned round.
	/// </summary>
	private GameObject out_g_d = null;

	/// <summary>
	/// Index of the last sensor accepted in the dead-end scan.
	/// </summary>
	private int ter_child_count;

	private int cap_ob_count;

	public int lane;

    public GameObject ray_indicator;

	// Use this for initialization

	void Start () {
		UnityEngine.Random.InitState ((int)Time.time);
		// Time for a quarter circle on large_radius at speed: radius 1.5989202 and speed 5 give
		// 2π×1.5989202/4/5 ≈ 0.502 s.
		time_to_check = large_radius*Mathf.PI*2/4 / speed;
		// Cars spawned by traffic arrive with creater set and radii already shifted, so only cars
		// with no creater apply the shift here.
		if (creater == null) {
			large_radius = large_radius + dis_placement;
			small_radius = small_radius - dis_placement;
		}


	}
	
	// Update is called once per frame
	void Update () {

        // While stop is set, no probing happens and velocity is held at zero.
        if (!stop)
            capture_obj();
        else
            stop_m ();
	}



    private void OnCollision_enter(Collision col)
    {
        

		
    }


	/// <summary>
	/// Probes straight down from half the car's length ahead. The road collider's parent is taken
	/// as the tile, so road colliders need a parent. taken_decision turns false only when the tile
	/// differs from the previous one.
	/// </summary>
	void capture_obj()
	{
		Ray r = new Ray (transform.position +  transform.forward*transform.localScale.z/2, Vector3.down);
		RaycastHit res;
		if (Physics.Raycast (r, out res)) {
			if (res.transform.tag == "road") {
				prev_captured_obj = captured_obj;
				captured_obj = res.transform.parent.gameObject;
				if (prev_captured_obj != captured_obj) {
					
					taken_decision = false;
				}
				else
				{
					taken_decision = true;
				}
				take_decision ();

			} else {
				// Off road, after an exit was chosen at a dead end: turns the car back, shifts it
				// across two lane offsets and resets to straight-on travel, once per dead end. The
				// velocity magnitude is kept.
				if (out_g_d != null) {

					transform.LookAt (-out_g_d.transform.forward * 100000f);
					captured_obj = null;

					if (check_approx (transform.forward, Vector3.forward)) {
						transform.position = transform.position - 2*Vector3.right * dis_placement;
					} else if (check_approx (transform.forward, -Vector3.forward)) {
						transform.position = transform.position + 2*Vector3.right * dis_placement;
					} else if (check_approx (transform.forward, -Vector3.right)) {
						transform.position = transform.position - 2*Vector3.forward * dis_placement;
					} else if (check_approx (transform.forward, Vector3.right)) {
						transform.position = transform.position + 2*Vector3.forward * dis_placement;
					}
						

					GetComponent <Rigidbody> ().velocity = transform.forward * GetComponent <Rigidbody> ().velocity.magnitude;
						
						forward = false;
						left = false;
						right = false;
						stop = false;
					first_time = true;
					out_g_d = null;

				}

			}
		}
	}

	void FixedUpdate()
	{
		// With no flag set nothing writes velocity, so the Rigidbody keeps what it had.
		if (forward) {
			forward_m ();
		} else if (left) {
			// Turns keep driving at speed while rotating a little each step, which traces an arc.
			forward_m ();
			left_m ();
		} else if (right) {
			forward_m ();
			right_m ();

		} else if (stop) {
			stop_m ();
		}
	}

	void forward_m()
	{
		GetComponent <Rigidbody> ().velocity = transform.forward*speed;
	
	}

	void left_m()
	{
		// Rotates about world up through the car's own position by angular_speed times the frame
		// time.
		transform.RotateAround (transform.position, Vector3.up, angular_speed * Time.deltaTime);
	}
	void right_m()
	{
		// Repeats the velocity forward_m already set this step, then rotates.
		GetComponent <Rigidbody> ().velocity = transform.forward*speed;
		transform.RotateAround (transform.position, Vector3.up, angular_speed * Time.deltaTime);
	}
	void stop_m()
	{
		GetComponent <Rigidbody> ().velocity = Vector3.zero;
	}


    /// <summary>
    /// Acts only on a tile just entered. It clears all flags, then gathers sensors whose downward
    /// ray hits road belonging to a tile other than the one just left, so the car does not head
    /// back.
    /// </summary>
    void take_decision()
	{

		List<GameObject> list_of_sensors = new List<GameObject> ();

		if (captured_obj != null) {
			if (!taken_decision) {
				right = false;
				forward = false;
				left = false;
				stop = false;
				for (int i = 0; i < captured_obj.transform.childCount; i++) {
				
					if (captured_obj.transform.GetChild (i).transform.tag == "sensors") {
						Ray ray_item = new Ray (captured_obj.transform.GetChild (i).transform.position, Vector3.down);
						RaycastHit ray_hit;
						if (Physics.Raycast (ray_item, out ray_hit)) {
							if (ray_hit.transform.tag == "road") {
								if (ray_hit.transform.parent.gameObject != prev_captured_obj)
								{
									list_of_sensors.Add (captured_obj.transform.GetChild (i).transform.gameObject);
								}
							}
						}
					}
				}
				// A random exit is compared with the car's axes to choose the manoeuvre; if it
				// matches none of right, left or straight, all flags stay false.
				if (list_of_sensors.Count != 0) {
				
					GameObject s = list_of_sensors [UnityEngine.Random.Range (0, list_of_sensors.Count)];
					Ray ransen = new Ray (s.transform.position, s.transform.forward);
					// From the second decision on, the car is squared to the previous exit's
					// heading and its speed is reset, ending the last arc cleanly.
					if (!first_time) {
						transform.LookAt (final_direction * 10000000);
						GetComponent <Rigidbody> ().velocity = speed * transform.forward;
					}
					first_time = false;
					if (check_approx (transform.right, ransen.direction)) {

						// A quarter circle's time, then 90 degrees over it: radius 1.5989202 and
						// speed 5 give about 0.502 s and 179 degrees per second.
						float _travel = (Mathf.PI * 2 * large_radius) / 4 / speed;
						angular_speed = 90f / _travel;

						right = true;
						final_direction = ransen.direction;
					} else if (Vector3.Dot (transform.right, ransen.direction) > -100f && Vector3.Dot (transform.right, ransen.direction) <= -0.9) {
						float _travel = (Mathf.PI * 2 * small_radius) / 4 / speed;

						angular_speed = -90f / _travel;
						left = true;
						final_direction = ransen.direction;

					} else if (check_approx (transform.forward, ransen.direction)) {
						forward = true;
						final_direction = ransen.direction;
					}
				} else {
					// No road exit leads to a different tile. This scan accepts any downward hit
					// whose collider has no parent or a parent other than the previous tile,
					// without checking the road tag.
					list_of_sensors.Clear ();
					if (captured_obj != null) {
						for (int i = 0; i <captured_obj.transform.childCount; i++) {
							if (captured_obj.transform.GetChild (i).transform.tag == "sensors") {

								Ray ray_item = new Ray (captured_obj.transform.GetChild (i).transform.position, Vector3.down);
								RaycastHit ray_hit;
								if (Physics.Raycast (ray_item, out ray_hit)) {

									if (ray_hit.transform.parent == null) {
										ter_child_count = i;
										list_of_sensors.Add (captured_obj.transform.GetChild (i).transform.gameObject);
									} else if (ray_hit.transform.parent.gameObject != prev_captured_obj) {
										ter_child_count = i;
										list_of_sensors.Add (captured_obj.transform.GetChild (i).transform.gameObject);
									}


								}
							}
						}
					}
					if (list_of_sensors.Count != 0) {

						GameObject s = list_of_sensors [UnityEngine.Random.Range (0, list_of_sensors.Count)];
						// Remembered so capture_obj can turn the car round once it leaves the
						// road.
						out_g_d = s;
						Ray ransen = new Ray (s.transform.position, s.transform.forward);
						if (!first_time) {
							transform.LookAt (final_direction * 10000000);
							GetComponent <Rigidbody> ().velocity = speed * transform.forward;
						}
						first_time = false;
						if (check_approx (transform.right, ransen.direction)) {

							float _travel = (Mathf.PI * 2 * large_radius) / 4 / speed;
							angular_speed = 90f / _travel;

							right = true;
							final_direction = ransen.direction;
						} else if (Vector3.Dot (transform.right, ransen.direction) > -100f && Vector3.Dot (transform.right, ransen.direction) <= -0.9) {
							float _travel = (Mathf.PI * 2 * small_radius) / 4 / speed;
							angular_speed = -90f / _travel;
							left = true;
							final_direction = ransen.direction;

						} else if (check_approx (transform.forward, ransen.direction)) {
							forward = true;
							final_direction = ransen.direction;

						}
					}
				}
					
		
			}
		}
	}


	/// <summary>
	/// Flat heading test with a 0.05 tolerance on x and z, tighter than the spawner's 0.1.
	/// </summary>
	bool check_approx(Vector3 a, Vector3 b)
	{
		if (Mathf.Abs (a.x - b.x) < 0.05f && Mathf.Abs (a.z - b.z) < 0.05f)
			return true;
		return false;
	}






}
