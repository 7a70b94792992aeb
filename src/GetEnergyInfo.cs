/*
 * Message types for energy, forest and knowledge features, each identified by a static MessageName
 * string. The log and ranking queries page with Offset and Count. GetEnergy takes a single ID.
 * SubmitAnswer pairs an ID with an int Answer. The remaining types carry no fields beyond the
 * name.
 */
using UnityEngine;

public class GetEnergyInfo
{
    public static string MessageName = "GetEnergyInfo";
}

public class GetForestLog
{
    public static string MessageName = "GetForestLog";
    public int Offset;
    public int Count;
}

public class GetEnergyLog
{
    public static string MessageName = "GetEnergyLog";
    public int Offset;
    public int Count;
}

/// <summary>
/// The ranking query is paged the same way as the log queries: Offset first, then Count.
/// </summary>
public class GetEnergyRankTop
{
    public static string MessageName = "GetEnergyRankTop";
    public int Offset;
    public int Count;
}

public class GetEnergy
{
    public static string MessageName = "GetEnergy";
    public int ID;
}

public class GetDebrisKJ
{
    public static string MessageName = "GetDebrisKJ";
}

public class GetEnergyChangeLog
{
    public static string MessageName = "GetEnergyChangeLog";
    public int Offset;
    public int Count;
}

public class GetKnowledge
{
    public static string MessageName = "GetKnowledge";
}

public class SubmitAnswer
{
    public static string MessageName = "SubmitAnswer";
    public int ID;
    public int Answer;
}

public class GetFinishedProgress
{
    public static string MessageName = "GetFinishedProgress";
}

public class GetKnowledgeTopMember
{
    public static string MessageName = "GetKnowledgeTopMember";
    public int Offset;
    public int Count;
}
