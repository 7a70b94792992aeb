/*
 * Message data holding one dog ID; its name string is static, shared by the class.
 */
using UnityEngine;

public class AddGrowth
{
    public int DogID { get; set; }
    public static string MessageName = "AddGrowth";
}
