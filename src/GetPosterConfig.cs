/*
 * Message type with no arguments, named only by its static string.
 */
using UnityEngine;

public class GetPosterConfig
{
    public static string MessageName = "GetPosterConfig";
}
