/*
 * Saves screenshots two ways: on K or TakeHiResShot() to a timestamped file in the data folder's
 * screenshots directory, and every time_to_take seconds during the first total_time seconds as
 * numbered files.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class screen_shots : MonoBehaviour
{
    public int resWidth = 640;
    public int resHeight = 360;
    public float total_time = 5;
    bool takeHiResShot;

    float time;

    public float time_to_take;

    float time_t;

    int no;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public static string ScreenShotName(int width, int height)
    {
        // resWidth and resHeight only name the file; the timestamp has one-second resolution, so
        // two shots in the same second get the same name.
        return string.Format("{0}/screenshots/screen_{1}x{2}_{3}.png",
                             Application.dataPath,
                             width, height,
                             System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
    }

    public void TakeHiResShot()
    {
        takeHiResShot = true;
    }

    // Update is called once per frame
    void Update()
    {
        takeHiResShot |= Input.GetKeyDown("k");
        if (takeHiResShot)
        {
            ScreenCapture.CaptureScreenshot(ScreenShotName(resWidth, resHeight));
            takeHiResShot = false;
        }

        time += Time.deltaTime;
        time_t += Time.deltaTime;

        // With time_to_take at 0 this captures every frame until total_time has passed.
        if(time >= time_to_take && time_t < total_time)
        {
            ScreenCapture.CaptureScreenshot(no.ToString() + ".png");
            no++;
            time = 0;
        }
    }
}
