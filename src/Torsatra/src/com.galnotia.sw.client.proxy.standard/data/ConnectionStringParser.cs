/*
 * Reads one value from a semicolon-separated key=value string, and returns an empty string when
 * the input is blank, the key is absent or the lookup throws.
 */
using com.galnotia.sw.model.core.data;
using System;
using System.Linq;

namespace com.galnotia.sw.client.proxy.standard.data
{
    public static class ConnectionStringParser
    {
        public static string GetValue(string ConnectionString, string Key)
        {
            string Result = string.Empty;
            try
            {
                if (String.IsNullOrWhiteSpace(ConnectionString) || String.IsNullOrWhiteSpace(Key))
                    throw new ArgumentException("Connection string or key are empty.");

                var Data = ConnectionString.Split(';');
                // Matching is a case-sensitive prefix test, so the key "Port" also matches
                // "PortAlt=1". If two entries match, SingleOrDefault throws and the result is
                // empty.
                var Available = from x in Data where x.StartsWith(Key, StringComparison.InvariantCulture) select x;

                if (Available == null || !Available.Any())
                    throw new ArgumentException($"Connection string doesn't contain a {Key} property.");

                var Entry = Data.SingleOrDefault(x => x.StartsWith(Key, StringComparison.InvariantCulture));
                // Takes the text after the first '='. For "Server=host;Port=443" and the key
                // "Port", the entry "Port=443" yields "443".
                Result = Entry.Split('=')[1];
            }
            catch (Exception ex)
            {
                Result = String.Empty;
            }
            finally { }
            return Result;
        }
    }
}
