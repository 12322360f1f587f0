/*
 * Spawns traffic cars on a tile-based road network and hands each car its driving settings. Start
 * seeds the random generator and places 30 cars, and each Space press adds one more. Each spawn
 * rebuilds the list of linked tiles that have a sensor over a block, picks one such sensor at
 * random, and places the car facing against it, shifted sideways by dis_placement. The linked
 * tiles come from a path_finder when traffic_creator is set. create_traffic places a car beside a
 * given tile and sensor instead, and create_ped drops a pedestrian on a random linked tile.
 */
using System.Collections.Generic;
using UnityEngine;

public class traffic : MonoBehaviour {
	public GameObject ped;
	public GameObject traffic_creator = null;
	public GameObject traffic_car;
	/// <summary>
	/// Results of cast_ray's three downward probes: f for the front centre, rf and rl for the two
	/// front corners. Each is true only when its probe hits a collider tagged road.
	/// </summary>
	private bool f;
	private bool rf;
	private bool rl;
	/// <summary>
	/// Spawn settings handed to every car. The radii go out shifted by dis_placement, so with the
	/// defaults a car gets 1.5989202 and -0.4786685.
	/// </summary>
	public float Srotation = 30, Mrotation = 10, speed = 5, large_radius = 0.5989202f, small_radius = 0.5213315f, dis_placement = 1.0f;
	public float closeness = 0.0f;
	public GameObject ray_indic;
	/// <summary>
	/// When traffic_creator is set, get_terminations replaces this with the path_finder's own list
	/// object, so later changes to that list show up here.
	/// </summary>
	List<GameObject> links = new List<GameObject> ();
	/// <summary>
	/// Tiles with at least one sensor over a block, rebuilt on every spawn.
	/// </summary>
	List<GameObject> terminations = new List<GameObject> ();
	// Use this for initialization
	void Start () {
		// Seeds from the whole number of seconds since the game started, so runs that reach this
		// Start in the same second draw the same cars.
		UnityEngine.Random.InitState((int)Time.time);
		f = false;
		rf = false;
		rl = false;
		// Places 30 cars at once; each call rescans the tiles first.
		for(int i=0;i<30;i++)
			get_random_direction ();
	}

	/// <summary>
	/// A linked tile qualifies when any child tagged sensors has a block directly below it. The
	/// flag t stops a tile with several such sensors from being added more than once.
	/// </summary>
	void get_terminations(){
		terminations.Clear ();
		if (traffic_creator != null)
			links = traffic_creator.GetComponent <path_finder> ().already_connected_obj;
		for (int i = 0; i < links.Count; i++) {
			bool t = false;
			for (int j = 0; j < links [i].transform.childCount; j++) {
				if (links [i].transform.GetChild (j).transform.tag == "sensors") {
					Ray r = new Ray (links [i].transform.GetChild (j).transform.position, Vector3.down);
					RaycastHit res;
					if (Physics.Raycast (r, out res)) {
						if (res.transform.tag == "block" && !t) {
							terminations.Add (links [i].gameObject);
							t = true;
						}
					}
				}
			}
		}
	}



	// Update is called once per frame
	void Update () {

		// Each press spawns one more car through the same path as Start.
		if (Input.GetKeyDown (KeyCode.Space)) {

			get_random_direction ();
		}
	}

	/// <summary>
	/// Places a pedestrian on a random linked tile, then moves it onto one of that tile's children
	/// tagged sensor and faces it by what the sensor's forward ray hits. With no such child it
	/// stays at the tile's centre with identity rotation.
	/// </summary>
	void create_ped()
	{
		if (links.Count > 0) {

			int t = UnityEngine.Random.Range (0, links.Count);
			GameObject x = Instantiate (ped, links [t].transform.position, Quaternion.identity);

			GameObject l = links [t];
			List<GameObject> lok = new List<GameObject> ();
			for (int j = 0; j < l.transform.childCount; j++) {
				if (l.transform.GetChild (j).tag == "sensor") {
					lok.Add (l.transform.GetChild (j).gameObject);
				}
			}
			if (lok.Count > 0) {
				
				int j_new = UnityEngine.Random.Range (0, lok.Count);

				Ray ransen = new Ray (lok [j_new].transform.position, lok [j_new].transform.forward);

				// Keeps the prefab's height and takes only x and z from the sensor.
				x.transform.position = new Vector3 (lok [j_new].transform.position.x, ped.transform.position.y, lok [j_new].transform.position.z);


				RaycastHit ray_hit;
				if (Physics.Raycast (ransen, out ray_hit)) {
					// The hit's tag picks a world axis: forward faces +x, back -x, left -z, right
					// +z. Looking at a point 10000 units out along the axis approximates that
					// heading from anywhere near the origin. Any other tag leaves the rotation as
					// spawned.
					if(ray_hit.transform.tag == "forward")
						x.transform.LookAt(Vector3.right*10000f);
					else if(ray_hit.transform.tag == "back")
						x.transform.LookAt(-Vector3.right*10000f);
					else if(ray_hit.transform.tag == "left")
						x.transform.LookAt(-Vector3.forward*10000f);
					else if(ray_hit.transform.tag == "right")
						x.transform.LookAt(Vector3.forward*10000f);
				}
			}
		}
	}


	/// <summary>
	/// Needs at least one termination and, on the chosen tile, at least one sensor over a block; an
	/// empty list makes the index lookup throw.
	/// </summary>
	void get_random_direction()
	{

		get_terminations ();
		int index = UnityEngine.Random.Range (0, terminations.Count);
		GameObject term = terminations [index];
		List<GameObject> items_with_roads = new List<GameObject> ();
		items_with_roads.Clear ();
		// Same sensor test as get_terminations, repeated to collect the usable sensors of the
		// chosen tile.
		for (int i = 0; i < term.transform.childCount; i++) {
			if (term.transform.GetChild(i).transform.tag == "sensors")
			{

				Ray ray1 = new Ray (term.transform.GetChild (i).transform.position, Vector3.down);
				RaycastHit ray_outhit;
				if (Physics.Raycast (ray1, out ray_outhit)) {
					if (ray_outhit.transform.tag == "block") {
						items_with_roads.Add (term.transform.GetChild (i).gameObject);

					}
				}
			}
		}
		int index_ok = UnityEngine.Random.Range (0,items_with_roads.Count);
		items_with_roads [index_ok].GetComponent <MeshRenderer> ().enabled = true;
		// Starts closeness units behind the sensor along its forward, then takes the prefab's
		// height.
		GameObject tr_car = Instantiate (traffic_car, items_with_roads[index_ok].transform.position - items_with_roads[index_ok].transform.forward * closeness, Quaternion.identity);
		tr_car.transform.position = new Vector3 (tr_car.transform.position.x, this.traffic_car.transform.position.y, tr_car.transform.position.z);
		int child_number = UnityEngine.Random.Range(0,tr_car.transform.childCount);
		tr_car.transform.GetChild(child_number).gameObject.SetActive(true);
		// Float Range, so speed falls anywhere from speed to 2*speed; with 5 that is 5 to 10.
		tr_car.GetComponent <traffic_car>().speed = UnityEngine.Random.Range(speed, 2*speed);
		// Setting creater below keeps traffic_car.Start from shifting these radii a second time.
		tr_car.GetComponent <traffic_car> ().large_radius = large_radius + dis_placement;
		tr_car.GetComponent <traffic_car> ().small_radius = small_radius - dis_placement;
		tr_car.GetComponent <traffic_car> ().dis_placement = dis_placement;
		tr_car.GetComponent<traffic_car>().child_number = child_number;
		tr_car.GetComponent <traffic_car> ().creater = this.gameObject;
		tr_car.GetComponent <traffic_car> ().ray_indicator = ray_indic;




		// Faces the car against the sensor's forward, then the branches move it dis_placement by
		// heading: facing +z moves it -x, -z moves +x, -x moves +z, +x moves -z. A heading
		// matching none of these leaves it unshifted.
		tr_car.transform.LookAt (-items_with_roads [index_ok].transform.forward * 10000f);
		if (check_approx (tr_car.transform.forward, Vector3.forward)) {
			tr_car.transform.position = tr_car.transform.position - Vector3.right * dis_placement;
		} else if (check_approx (tr_car.transform.forward, -Vector3.forward)) {
			tr_car.transform.position = tr_car.transform.position + Vector3.right * dis_placement;
		} else if (check_approx (tr_car.transform.forward, -Vector3.right)) {
			tr_car.transform.position = tr_car.transform.position + Vector3.forward * dis_placement;
		} else if (check_approx (tr_car.transform.forward, Vector3.right)) {
			tr_car.transform.position = tr_car.transform.position - Vector3.forward * dis_placement;
		}


	}


	/// <summary>
	/// True when x and z each differ by under 0.1; y is ignored, so only the flat heading counts.
	/// </summary>
	bool check_approx(Vector3 a, Vector3 b)
	{
		if (Mathf.Abs (a.x - b.x) < 0.1f && Mathf.Abs (a.z - b.z) < 0.1f)
			return true;
		return false;
	}



	/// <summary>
	/// Places a car beyond ter's child at index ter_sensor_count: 1 plus half the prefab's z scale
	/// along that child's forward, so scale 2 puts it 2 units out, raised by the prefab's y. Its
	/// speed is exactly speed, not randomised.
	/// </summary>
	public void create_traffic(GameObject ter, int ter_sensor_count,int Child_to_appear )
	{
		GameObject tr_car = Instantiate (this.traffic_car, ter.transform.position + ter.transform.GetChild (ter_sensor_count).transform.forward*(1+ this.traffic_car.transform.localScale.z/2) + Vector3.up * this.traffic_car.transform.position.y, Quaternion.identity);
		// Adds a traffic_car only if the prefab has none, so the car runs just the one set up below.
		if (tr_car.GetComponent<traffic_car>() == null)
			tr_car.AddComponent<traffic_car> ();

		int child_number = UnityEngine.Random.Range(0,tr_car.transform.childCount);
		tr_car.transform.GetChild(child_number).gameObject.SetActive(true);
		tr_car.GetComponent <traffic_car>().speed = this.speed;
		tr_car.GetComponent <traffic_car> ().large_radius = large_radius + dis_placement;
		tr_car.GetComponent <traffic_car> ().small_radius = small_radius - dis_placement;
		tr_car.GetComponent <traffic_car> ().dis_placement = dis_placement;
		tr_car.GetComponent<traffic_car>().child_number = child_number;
		tr_car.GetComponent <traffic_car> ().creater = this.gameObject;

		// Turns the car against the sensor's forward, then shifts it by what the sensor's forward
		// ray hits: forward +x, back -x, left +z, right -z. No hit or another tag leaves it
		// unshifted.
		tr_car.transform.LookAt (-ter.transform.GetChild (ter_sensor_count).transform.forward * 10000f);
		Ray tr_ray = new Ray (ter.transform.GetChild (ter_sensor_count).transform.position, ter.transform.GetChild (ter_sensor_count).transform.forward);
		RaycastHit ray_hit;
		if (Physics.Raycast (tr_ray, out ray_hit)) {
			if(ray_hit.transform.tag == "forward")
			{
				tr_car.transform.position = tr_car.transform.position + Vector3.right * dis_placement;
			}
			else if(ray_hit.transform.tag == "back")
			{
				tr_car.transform.position =tr_car.transform.position - Vector3.right * dis_placement;
			}
			else if(ray_hit.transform.tag == "left")
			{
				tr_car.transform.position = tr_car.transform.position + Vector3.forward * dis_placement;
			}
			else if(ray_hit.transform.tag == "right")
			{
				tr_car.transform.position = tr_car.transform.position - Vector3.forward * dis_placement;
			}
		}

	}

	/// <summary>
	/// Probes downward from the front centre and front corners to look for road.
	/// </summary>
	void cast_ray()
	{
		// Probe points sit half the object's z scale ahead of its centre; the corner ones are also
		// half its x scale to either side.
		Ray ray_forward = new Ray (transform.position+transform.forward*transform.localScale.z/2, Vector3.down);
		Ray ray_right_forward = new Ray (transform.position + transform.forward * transform.localScale.z / 2+transform.right*transform.localScale.x/2, Vector3.down);
		Ray ray_right_left = new Ray (transform.position + transform.forward * transform.localScale.z / 2-transform.right*transform.localScale.x/2, Vector3.down);


		// Cleared first so a probe that misses this time reads false instead of keeping an old
		// result.
		f = false;
		rf = false;
		rl = false;
		RaycastHit ray_hit;
		if (Physics.Raycast (ray_forward, out ray_hit)) {
			if (ray_hit.transform.tag == "road") {
				f = true;
			}
		}
		RaycastHit ray_hit_r_f;
		if (Physics.Raycast (ray_right_forward, out ray_hit_r_f)) {
			if (ray_hit_r_f.transform.tag == "road") {
				rf = true;
			}
		}
		RaycastHit ray_hit_r_l;
		if (Physics.Raycast (ray_right_left, out ray_hit_r_l)) {
			if (ray_hit_r_l.transform.tag == "road") {
				rl = true;
			}
		}
	}
}
