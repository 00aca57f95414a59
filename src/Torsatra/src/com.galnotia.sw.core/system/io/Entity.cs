using Newtonsoft.Json;
using System;
using System.IO;

namespace com.galnotia.sw.core.system.io
{
    public static class Entity
    {
        // Reads the JSON file Path/Name.Extension; an empty Path is the working directory, an empty Extension is ajson
        public static T Read<T>(string Name, string Path, string Extension)
        {
            try
            {
                var FileName = System.IO.Path.Combine(Path ?? string.Empty, Name + "." + (String.IsNullOrWhiteSpace(Extension) ? "ajson" : Extension));
                return JsonConvert.DeserializeObject<T>(File.ReadAllText(FileName));
            }
            catch (Exception)
            {
                return default(T);
            }
            finally { }
        }
    }
}
