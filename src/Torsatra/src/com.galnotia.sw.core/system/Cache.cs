using System;
using System.Collections.Concurrent;

namespace com.galnotia.sw.core.system
{
    public static class Cache
    {
        // One value per type: a second Add of the same type replaces the first
        public static class Keys
        {
            static readonly ConcurrentDictionary<Type, object> Values = new ConcurrentDictionary<Type, object>();

            public static void Add(object Value)
            {
                Values[Value.GetType()] = Value;
            }

            public static T Get<T>()
            {
                return Values.TryGetValue(typeof(T), out var Value) ? (T)Value : default(T);
            }
        }
    }
}
