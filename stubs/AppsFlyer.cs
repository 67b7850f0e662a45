// Stand-in for the AppsFlyer SDK: keeps the key, app id and callback object; events are printed as "AppsFlyer: <event> key=value ...".
using System;
using System.Collections.Generic;

public static class AppsFlyer
{
    public static string appsFlyerKey { get; private set; }
    public static string appID { get; private set; }
    public static string callbackObject { get; private set; }

    public static void setAppsFlyerKey(string key)
    {
        appsFlyerKey = key;
    }

    public static void setAppID(string appleAppId)
    {
        appID = appleAppId;
    }

    public static void init(string devKey, string callbackObjectName)
    {
        appsFlyerKey = devKey;
        callbackObject = callbackObjectName;
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        string line = "AppsFlyer: " + eventName;
        foreach (KeyValuePair<string, string> pair in eventValues)
        {
            line += " " + pair.Key + "=" + pair.Value;
        }
        Console.WriteLine(line);
    }
}
