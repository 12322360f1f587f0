/*
 * Builds a straight multi-lane road scene and handles its buttons. Start lays out no_of_lanes
 * columns of traffic_straight_ai cars 4.5 units apart in x, each lane starting at a random z, with
 * gaps and speeds set by the scene's build index. It then lays road patches end to end along z,
 * with one of four tree sets shown on each. repos_road_patch moves a patch to the far end of that
 * row so patches can be reused. The remaining public methods toggle scenery, traffic and the
 * settings panel, cycle cars, spawn the Ai prefab and adjust the camera's offset and clipping
 * planes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class traffic_creater_straight_Ai_script : MonoBehaviour {

	public GameObject prevention_collider;
	public GameObject cube;
	public int no_of_traffic_per_lane = 10; public float no_distance = 50;
	public float initial_x = -11;


	public int no_of_lanes = 2;
	public float dis_between_traffic = 10;
	public float speed_of_traffic = 10;
	public GameObject player;
	public GameObject traffic;
	public float range_to_look = 30;
	public float acceleration_range = 10;
	private List<GameObject> environment = new List<GameObject>();
	public int no_of_road_patches = 10;
	public float distance_between_road_patches = 67.5f;
	public int fraction_of_objs = 2;
	public int theme = 1;
	/// <summary>
	/// Filled in Start with the last car spawned in each lane, indexed by lane.
	/// </summary>
	public GameObject[] last_of_row;
	public GameObject road_patch;
	public GameObject destroyable_traffic;

	private bool disable = false;
	private bool traffic_disable = false;

	/// <summary>
	/// Every car spawned in Start, toggled by disable_traffic.
	/// </summary>
	List<GameObject> traffic_list = new List<GameObject> ();


	void Start()
	{
		float x = initial_x;


		player = GameObject.Find ("player");
		// The patch count comes from static_class, overriding the inspector value.
		no_of_road_patches = static_class.no_of_road_patches;
		last_of_row = new GameObject [no_of_lanes];

		UnityEngine.Random.InitState ((int)Time.time);
		for (int i = 0; i < no_of_lanes; i++) {
			// Int Range, so each lane starts at a whole z from 0 to 49.
			float z = UnityEngine.Random.Range (0, 50);
			for (int j = 0; j < no_of_traffic_per_lane; j++) {
				GameObject so = Instantiate (traffic, new Vector3 (x, traffic.transform.position.y, z), Quaternion.identity);
				last_of_row [i] = so;
				// Int Range excludes its maximum, so this picks any child but the last. The same
				// index selects the BoxCollider to enable, so the prefab needs at least that many
				// box colliders.
				int index_of_child = UnityEngine.Random.Range (0, so.transform.childCount - 1);
				so.GetComponent <traffic_straight_ai> ().creater = this.gameObject;
				so.GetComponent <traffic_straight_ai> ().player = player;
				// Gap to the next car, from d up to 2d, with the base difficulty following the
				// scene index, 2 + 9 x difficulty + stage: under 11 easy, under 20 medium, up to 28 hard.
				float dis_btn_traf = UnityEngine.Random.Range (static_class.dis_between_traffic_easy, 2 * static_class.dis_between_traffic_easy);
				// These easy values stay when the scene index is above 28, and m_speed then keeps
				// the prefab's value.
				so.GetComponent <traffic_straight_ai> ().dis_between_cars = static_class.dis_between_traffic_easy;
                    if(SceneManager.GetActiveScene().buildIndex < 11)
				{
					 dis_btn_traf = UnityEngine.Random.Range (static_class.dis_between_traffic_easy, 2 * static_class.dis_between_traffic_easy);
					so.GetComponent <traffic_straight_ai> ().dis_between_cars = static_class.dis_between_traffic_easy;
					// Speed ranges from half to twice the tier's base speed.
					so.GetComponent <traffic_straight_ai> ().m_speed = UnityEngine.Random.Range (static_class.speed_traffic_easy/2, static_class.speed_traffic_easy * 2);
				}
					else if(SceneManager.GetActiveScene().buildIndex < 20)
				{
					so.GetComponent <traffic_straight_ai> ().dis_between_cars = static_class.dis_between_traffic_medium;
					dis_btn_traf = UnityEngine.Random.Range (static_class.dis_between_traffic_medium, 2 * static_class.dis_between_traffic_medium);
					so.GetComponent <traffic_straight_ai> ().m_speed = UnityEngine.Random.Range (static_class.speed_traffic_medium/2, static_class.speed_traffic_medium * 2);
				}
					else if(SceneManager.GetActiveScene().buildIndex <= 28)
				{
					so.GetComponent <traffic_straight_ai> ().dis_between_cars = static_class.dis_between_traffic_hard;
					dis_btn_traf = UnityEngine.Random.Range (static_class.dis_between_traffic_hard, 2 * static_class.dis_between_traffic_hard);
					so.GetComponent <traffic_straight_ai> ().m_speed = UnityEngine.Random.Range (static_class.speed_traffic_hard/2, static_class.speed_traffic_hard * 2);
				}
				// Acceleration from 1 to 6 times acceleration_range, look distance from 1 to 2
				// times range_to_look.
				so.GetComponent <traffic_straight_ai> ().acceleration = UnityEngine.Random.Range (acceleration_range, acceleration_range * 6);
				so.GetComponent <traffic_straight_ai> ().range_to_look = UnityEngine.Random.Range (range_to_look, range_to_look * 2);
				so.GetComponent <traffic_straight_ai> ().no_distance = no_distance;
				so.GetComponent <traffic_straight_ai> ().index_of_child = index_of_child;

				so.GetComponent <traffic_straight_ai> ().row_number = i;
				BoxCollider[] boxes = so.GetComponents<BoxCollider> ();
				boxes[index_of_child].enabled = true;
				traffic_list.Add (so);
				// Only where a level_manager has destroy_traffic_scene set. Range(0,1000) gives 0
				// to 999, and above 500 holds for 499 of those, so just under half the cars are
				// destroyable.
				if (GameObject.Find("level_manager") != null && GameObject.Find ("level_manager").GetComponent<destruction_race_ui_manager>().destroy_traffic_scene) {
					if (UnityEngine.Random.Range (0, 1000) > 500) {
						so.GetComponent <traffic_straight_ai> ().destroyable = true;
					} else {
						so.GetComponent <traffic_straight_ai> ().destroyable = false;
					}
				}
				// Shows the child matching the enabled collider.
				so.transform.GetChild (index_of_child).gameObject.SetActive (true);
				// The next car goes dis_btn_traf further along the lane.
				z += dis_btn_traf;	
			}
			// The next lane is 4.5 units over; with initial_x -11, two lanes sit at -11 and -6.5.
			x += 4.5f;
		}



		float z_environment = 0;

		// Patches start at z 0 and repeat every distance_between_road_patches units, keeping the
		// prefab's rotation and height.
		for (int i = 0; i < no_of_road_patches; i++) {
			GameObject patch = Instantiate (road_patch, new Vector3 (0, road_patch.transform.position.y, z_environment), road_patch.transform.rotation);

			// Tree sets are stored at their own child index, so the first four children of the
			// trees holder are expected to be the tagged sets; exactly one of the four is left
			// active.
			GameObject[] trees_forest = new GameObject[4];
			GameObject trees = patch.transform.GetChild (0).gameObject;
			for (int j = 0; j < trees.transform.childCount; j++) {
				
				if (trees.transform.GetChild(j).tag == "forest_obj_trees") {
					trees_forest [j] = trees.transform.GetChild (j).gameObject;
				}
			} 
			int shown_forest = UnityEngine.Random.Range(0,trees_forest.Length);
			for(int j=0;j< trees_forest.Length;j++)
			{
				if (j != shown_forest) {
					trees_forest [j].SetActive (false);
				} else {
					trees_forest [j].SetActive (true);
				}
			}
			environment.Add (patch);
			z_environment += distance_between_road_patches;

		}

		// Where the next reused patch goes; with 10 patches 67.5 apart that is 675.
		last_road_patch_z = z_environment;
	}
	public void disable_environment()
	{
		for (int i = 0; i < environment.Count; i++) {
			if (!disable) {
				environment [i].SetActive (false);
			} else {
				environment [i].SetActive (true);
			}
		}
		// Toggles visibility. The first call hides everything, the second shows it again.
		disable = !disable;
	}
	private float last_road_patch_z;
	/// <summary>
	/// Moves the patch to the end of the row at x and y 0 and advances the end by one spacing, so
	/// repeated calls keep stacking patches further along z. Two seconds later repos clears the
	/// patch's repos flag.
	/// </summary>
	public void repos_road_patch(GameObject g,road_patch_movement r)
	{
		g.transform.position = Vector3.forward * last_road_patch_z;
		last_road_patch_z += distance_between_road_patches;

		// Started by name, which Unity resolves to the repos coroutine below.
		StartCoroutine ("repos",r);
	}
	IEnumerator repos(road_patch_movement r)
	{
		yield return new WaitForSeconds (2f);
		r.repos = false;
	}

	/// <summary>
	/// Same toggle as disable_environment, applied to the cars spawned in Start.
	/// </summary>
	public void disable_traffic()
	{
		for (int i = 0; i < traffic_list.Count; i++) {
			if (!traffic_disable) {
				traffic_list [i].SetActive (false);
			} else {
				traffic_list [i].SetActive (true);
			}
		}
		traffic_disable = !traffic_disable;
	}

	public GameObject Ai;
	public void spawn_Ai()
	{
		// Spawns at the prefab's own position and rotation.
		Instantiate(Ai, Ai.transform.position, Ai.transform.rotation);
	}

	public void inc_cam_height()
	{
        // Each camera step looks up the camera by name on every call and moves by 0.1.
        GameObject.Find("Main Camera").GetComponent<movie_chaser_cam>().cam_y += 0.1f;
	}
	public void dec_cam_height()
	{
        GameObject.Find("Main Camera").GetComponent<movie_chaser_cam>().cam_y -= 0.1f;
	}
	public void inc_cam_dis()
	{
        // Changes cam_x, the camera's offset along the target's forward, which is negative behind it.
        GameObject.Find("Main Camera").GetComponent<movie_chaser_cam>().cam_x -= 0.1f;
	}
	public void dec_cam_dis()
	{
        GameObject.Find("Main Camera").GetComponent<movie_chaser_cam>().cam_x += 0.1f;
	}

	private int index_of_car;
	public GameObject[] cars;
	public GameObject settings_panel;
	private bool shown_settings;
	/// <summary>
	/// Cycles through cars and wraps to index 0 after the last one. The scene gives the cars.
	/// </summary>
	public void change_car()
	{
		// index_of_car starts at 0, so the first call hides cars[0] and shows cars[1]; with a
		// single car it is hidden and shown again.
		cars [index_of_car].gameObject.SetActive (false);
		index_of_car++;
		if (index_of_car > cars.Length - 1) {
			index_of_car = 0;
		}
		cars [index_of_car].gameObject.SetActive (true);
	}
	public void show_settings()
	{
		if (!shown_settings) {
			settings_panel.gameObject.SetActive (true);
		} else {
			settings_panel.gameObject.SetActive (false);
		}
		shown_settings = !shown_settings;
	}

	public void increase_camera_clipping()
	{
		// The far plane moves 10 per call, capped at 1000; from 995 one call gives 1000.
		float f = Camera.main.GetComponent <Camera> ().farClipPlane;
		f += 10;
		f = Mathf.Clamp (f, 0, 1000);
		Camera.main.GetComponent <Camera> ().farClipPlane = f;
	}

	public void decrease_camera_clipping()
	{
		float f = Camera.main.GetComponent <Camera> ().farClipPlane;
		f -= 10;
		// Lower bound 0.02 keeps the far plane above zero.
		f = Mathf.Clamp (f, 0.02f, 1000);
		Camera.main.GetComponent <Camera> ().farClipPlane = f;
	}
	public void increase_camera_n_clipping()
	{
		float f = Camera.main.GetComponent <Camera> ().nearClipPlane;
		// The near plane moves 0.1 per call and, going down, stops at 0.01.
		f += 0.1f;
		f = Mathf.Clamp (f, 0, 1000);
		Camera.main.GetComponent <Camera> ().nearClipPlane = f;
	}

	public void decrease_camera_n_clipping()
	{
		float f = Camera.main.GetComponent <Camera> ().nearClipPlane;
		f -= 0.1f;
		f = Mathf.Clamp (f, 0.01f, 1000);
		Camera.main.GetComponent <Camera> ().nearClipPlane = f;
	}

	/// <summary>
	/// Spawns destroyable traffic at pos; when g is given, its child named runner follows g.
	/// </summary>
	private void create_destroyable_traffic(Vector3 pos,GameObject g)
	{
		GameObject k = Instantiate (destroyable_traffic, pos, Quaternion.identity);
			if (g != null) {
				k.transform.Find ("runner").GetComponent<destroyable_traffic_ai> ().traffic_car_to_follow = g;
			}	
		}

	}
