/*
 * Plain property bag for one daily task, holding reward, limit, type, text and progress counters.
 */
using UnityEngine;

public class DailyTask 
{
    public int ID { get; set; }
    public int Reward { get; set; }
    public int LimitTimes { get; set; }
    public string Description { get; set; }
    public string Detail { get; set; }
    public int TaskType { get; set; }
    public int GotRewardTimes { get; set; }
    public int HasFinished { get; set; }
}
