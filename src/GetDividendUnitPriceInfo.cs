/*
 * Four message types named by static strings: two queries with no arguments, a grade-rights config
 * lookup by Grade, and an integral log query paged by Offset and Count.
 */
using UnityEngine;

public class GetDividendUnitPriceInfo
{
    public static string MessageName = "GetDividendUnitPriceInfo";
}

public class GetGradeRightsInfo
{
    public static string MessageName = "GetGradeRightsInfo";
}

public class GetGradeRightsConfigByGrade
{
    public static string MessageName = "GetGradeRightsConfigByGrade";
    public int Grade;
}

public class GetIntegralLog
{
    public static string MessageName = "GetIntegralLog";
    public int Offset;
    public int Count;
}
