/*
 * Message data naming one mail by ID; its name field is per-instance.
 */
using UnityEngine;

public class ReadMail
{
    public string MessageName = "ReadMail";
    public int ID { get; set; }
}
