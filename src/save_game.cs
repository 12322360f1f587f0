/*
 * Serializable record of coins, car choices, stage progress, stars and ad and rating counters,
 * written and read whole by Serializer.
 */
using UnityEngine;

[System.Serializable]
public class save_game
{

    public int coins;
    public int car_selected;
    public bool[] unlocked_cars;
    public bool[] purchased_cars;

    public bool[,] unlocked_stages;
    public int[,] stars_taken;
    public int played_without_ad;
    public bool one_time_ad;
    public bool rated;
    public int played_with_out_rating;
}
