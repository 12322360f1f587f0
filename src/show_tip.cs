/*
 * Hides the first child one real-time second after start, unaffected by time scale; show_tip_
 * shows it for seconds of scaled time and only runs when started as a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class show_tip : MonoBehaviour
{
    public float seconds = 1;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine("deactive");
    }

    public  IEnumerator show_tip_()
    {
        transform.GetChild(0).gameObject.SetActive(true);
        Debug.Log("activated");
        yield return new WaitForSeconds(seconds);
        Debug.Log("deactivated");
        transform.GetChild(0).gameObject.SetActive(false);
    }

    IEnumerator deactive()
    {
        yield return new WaitForSecondsRealtime(1f);
        transform.GetChild(0).gameObject.SetActive(false);
    }
}
