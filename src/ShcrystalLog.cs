/*
 * Plain record of one balance change: signed amount, description and time text.
 */
using UnityEngine;

public class ShcrystalLog 
{
    public int ChangeVal { get; set; }
    public string Description { get; set; }
    public string CreateTime { get; set; }
}
