/*
 * Deactivates this object when deactive_p is called.
 */
using UnityEngine;

public class deactive_parent : MonoBehaviour
{
    public void deactive_p()
    {
        gameObject.SetActive(false);
    }
}
