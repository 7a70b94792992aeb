/*
 * Message data holding one dog ID, named by a static string shared by the class.
 */
using UnityEngine;

public class AnimEvolve
{
    public int DogID { get; set; }

    public static string MessageName = "AnimEvolve";
}
