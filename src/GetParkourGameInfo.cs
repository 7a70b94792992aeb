/*
 * Parkour game message types with static names. ParkourGameStart carries no fields.
 * ParkourGameOver identifies a game by GameID, and CheckParkourGameData names a GameID plus a
 * BarrierID. The weekly top lists page with Offset and Count, and the prize query takes no
 * arguments.
 */
using UnityEngine;

public class GetParkourGameInfo
{
    public static string MessageName = "GetParkourGameInfo";
}

public class ParkourGameStart
{
    public static string MessageName = "ParkourGameStart";
}

public class ParkourGameOver
{
    public static string MessageName = "ParkourGameOver";
    public int GameID;
}

public class GetThisWeekParkourTopInfo
{
    public static string MessageName = "GetThisWeekParkourTopInfo";
    public int Offset;
    public int Count;
}

public class GetLastWeekParkourTopInfo
{
    public static string MessageName = "GetLastWeekParkourTopInfo";
    public int Offset;
    public int Count;
}

public class GetLastWeekParkourTopPrize
{
    public static string MessageName = "GetLastWeekParkourTopPrize";
}

public class CheckParkourGameData
{
    public static string MessageName = "CheckParkourGameData";
    public int GameID;
    public int BarrierID;
}
