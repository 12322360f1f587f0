/*
 * Holds one static flag, rot_tire, shared across scenes and initially true.
 */
using UnityEngine;

public class car_anim_garage_holder : MonoBehaviour
{
    public static bool rot_tire = true;
}
