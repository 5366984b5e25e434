/*
 * Wraps Json.NET to write objects as indented JSON with camel-case property names and ISO dates.
 * It also reads JSON back into typed objects, lists or anonymous-type shapes.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

internal sealed class JsonHelper {
       public static string SerializeJson(object value) {
        JsonSerializerSettings settings = new JsonSerializerSettings();
        settings.DateFormatHandling = DateFormatHandling.IsoDateFormat;
        settings.ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver();
        return JsonConvert.SerializeObject(value, Formatting.Indented, settings);
    }
       /// <summary>
       /// Reading uses default settings, but Json.NET matches property names regardless of case by
       /// default, so camel-case output still binds. The as cast yields null when the result is not
       /// a T.
       /// </summary>
       public static T DeserializeJson<T>(string json) where T : class{
        var serializer = new JsonSerializer();
        var reader = new StringReader(json);
        return serializer.Deserialize(new JsonTextReader(reader), typeof (T)) as T;
    }
       public static List<T> DeserializeJsonList<T>(string json) where T : class{
        var serializer = new JsonSerializer();
        var reader = new StringReader(json);
        return serializer.Deserialize(new JsonTextReader(reader), typeof (List<T>)) as List<T>;
    }
       public static T DeserializeAnonymous<T>(string json, T anonymousObject) {
        return JsonConvert.DeserializeAnonymousType(json, anonymousObject);
    }
}
