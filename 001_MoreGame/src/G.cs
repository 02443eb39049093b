using System;
using UnityEngine;

/// <summary>
/// Shared constants of the module: a reusable one-second wait and today's date as a day key.
/// </summary>
public static class G
{
    public static readonly WaitForSeconds OneSecond = new WaitForSeconds(1f);

    public static string GetDateString()
    {
        return DateTime.Now.ToString("yyyy-MM-dd");
    }
}
