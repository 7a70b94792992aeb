/*
 * Message data carrying one RefCode string under the per-instance name UseRefCode.
 */
using UnityEngine;

public class UseRefCode
{
    public string MessageName = "UseRefCode";
    public string RefCode { get; set; }
}
