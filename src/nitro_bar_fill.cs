using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Added by destruction_race_ui_manager to "nitro_bar". Fills the bar's Slider, the same one that
/// player_nitor_and_speed_limit spends, so current_value always reads what is left.
/// </summary>
public class nitro_bar_fill : MonoBehaviour
{
    public float current_value
    {
        get { return GetComponent<Slider>().value; }
    }

    public void set_value(float value)
    {
        GetComponent<Slider>().value = value;
    }
}
