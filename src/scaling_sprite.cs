/*
 * Keeps a child named indicator sized by its distance to the object named player, and pinned near
 * the far clip edge when the z gap exceeds the camera's view range.
 */
using UnityEngine;

public class scaling_sprite : MonoBehaviour
{

    GameObject player;
    GameObject s;
    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.Find("player");
        s = gameObject.transform.Find("indicator").gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        if (player != null && s != null)
        {
            // Scale is a tenth of the distance, clamped to 1..25 per axis: 5 units gives 0.5 then
            // 1, 100 gives 10, 400 gives 40 then 25.
            s.transform.localScale = Vector3.one * (transform.position - player.transform.position).magnitude * 0.1f;
            Vector3 scale = s.transform.localScale;
            scale = new Vector3(Mathf.Clamp(scale.x, 1, 25), Mathf.Clamp(scale.y, 1, 25), Mathf.Clamp(scale.z, 1, 25));
            s.transform.localScale = scale;


            if (Camera.main != null)
            {

                if (Mathf.Abs(transform.position.z - player.transform.position.z) < Camera.main.farClipPlane)
                {
                    // Lifting by half its height keeps a centered indicator's bottom at y = 2 as
                    // it grows.
                    s.transform.position = new Vector3(transform.position.x, 2 + s.transform.localScale.y / 2, transform.position.z);
                }
                else if (transform.position.z < player.transform.position.z)
                {
                    // Beyond the far clip gap, z is held 10 units inside the clip range behind the
                    // player, or ahead in the branch below, and the indicator keeps its current x.
                    s.transform.position = new Vector3(s.transform.position.x, 2 + s.transform.localScale.y / 2, player.transform.position.z - Camera.main.farClipPlane + 10);
                }
                else
                {
                    s.transform.position = new Vector3(s.transform.position.x, 2 + s.transform.localScale.y / 2, player.transform.position.z + Camera.main.farClipPlane - 10);
                }
            }
        }
    }
}
