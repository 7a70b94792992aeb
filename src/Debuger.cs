/*
 * Routes error messages to Unity's console through Debug.LogError.
 */
using UnityEngine;

/// <summary>
/// 日志输出
/// </summary>
public static class Debuger
{
    public static void LogError(string message)
    {
        Debug.LogError(message);
    }
}
