/*
 * Every frame, moves g onto this object's position and tints img with the color of the pixel in t
 * found at g's position.
 */
using UnityEngine;
using UnityEngine.UI;

public class color_gradient : MonoBehaviour {
	public Image img;
	public GameObject g;
	public Texture2D t;
	public float multiplier = 1;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		g.transform.position = this.transform.position;
		// Only x is scaled by multiplier, and both coordinates are truncated to ints. With
		// multiplier 2 and position (10.7, 5.9), pixel (21, 5) is read. The three-argument Color
		// leaves alpha at 1.
		img.color = new Color(t.GetPixel((int)(g.GetComponent<RectTransform>().position.x * multiplier), (int)g.GetComponent<RectTransform>().position.y).r,t.GetPixel((int)(g.GetComponent<RectTransform>().position.x * multiplier), (int)g.GetComponent<RectTransform>().position.y).g,t.GetPixel((int)(g.GetComponent<RectTransform>().position.x * multiplier), (int)g.GetComponent<RectTransform>().position.y).b);

	}
}
