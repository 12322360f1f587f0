// Stand-in for the RVP vehicle asset: its input and follow-AI components as
// plain fields that the game's scripts write.
using UnityEngine;

namespace RVP
{
    public class BasicInput : MonoBehaviour
    {
        public float value, brake_value, acceleration_value;
    }

    public class FollowAI : MonoBehaviour
    {
        public Transform target;
    }
}
