/*
 * Extension methods that write an object as indented JSON, parse JSON text back into a given class
 * type, and deep-copy an object by doing both in turn. Null or empty input gives an empty string
 * or null instead of an exception, and parse failures are logged and turned into null.
 */
using log4net;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Reflection;

internal static class JsonExtensions
{
    
    private static log4net.ILog log;

    static JsonExtensions()
    {
        log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        Newtonsoft.Json.JsonSerializerSettings settings = new Newtonsoft.Json.JsonSerializerSettings();
        // JsonConvert calls this delegate whenever it needs default settings, so the same settings
        // instance is filtered again and returned on each use.
        Newtonsoft.Json.JsonConvert.DefaultSettings = (() => {
            settings.Converters = settings.Converters.Where(c => !(c != default(Newtonsoft.Json.JsonConverter))).ToList();
            return settings;
        });
    }

    public static string ToJson<T>(this T obj) where T : class
    {
        if ((obj == default(T)))
        {
            return string.Empty;
        }
        return Newtonsoft.Json.JsonConvert.SerializeObject(obj, Newtonsoft.Json.Formatting.Indented);
    }
    
    public static T FromJson<T>(this string jsonStr) where T : class
    {
        if (string.IsNullOrEmpty(jsonStr))
        {
            return default(T);
        }
        T result = default(T);
        try
        {
            log.Info(jsonStr);
            result = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(jsonStr);
        }
        catch (System.Exception e)
        {
            log.Error(e.Message, e);
            return default(T);
        }
        return result;
    }

    public static T DeepCopy<T>(this T obj) where T : class
    {
        if ((obj == default(T)))
        {
            return default(T);
        }
        // The copy holds only what Newtonsoft.Json writes out and reads back, and if parsing fails
        // FromJson logs the error and the copy is null.
        return obj.ToJson().FromJson<T>();
    }
}
