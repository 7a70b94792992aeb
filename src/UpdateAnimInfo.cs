/*
 * Dog info update data; its name string is UpdateDogInfo, and AtHome is a string.
 */
using UnityEngine;

public class UpdateAnimInfo
{
    public string MessageName = "UpdateDogInfo";
    public int DogID { get; set; }
    public string Nickname { get; set; }
    public string Gender { get; set; }
    public string AtHome { get; set; }
}
