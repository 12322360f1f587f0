using UnityEngine;

/// <summary>
/// Lives of a RearWheelDrive car, shown by the icons under its life_bar.
/// </summary>
public class life_bar_and_score : MonoBehaviour
{
    /// <summary>
    /// Hides the last icon still showing, so the icons go one by one from the end, as in
    /// destruction_race_ui_manager. With none left it does nothing.
    /// </summary>
    public void reduce_health()
    {
        GameObject life_bar = GetComponent<RearWheelDrive>().life_bar;
        for (int i = life_bar.transform.childCount - 1; i >= 0; i--)
        {
            if (life_bar.transform.GetChild(i).gameObject.activeSelf)
            {
                life_bar.transform.GetChild(i).gameObject.SetActive(false);
                return;
            }
        }
    }
}
