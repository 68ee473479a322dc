/*
 * Adds default-value overloads for reading SerializationInfo, so a missing entry falls back
 * instead of failing the load. Each overload calls the built-in getter and, on
 * SerializationException (the entry is absent), logs the name and returns the default; other
 * exceptions still propagate.
 */
using System.Runtime.Serialization;
using GALMEZA.Logger;

namespace GALMEZA.StandardExtensions
{
    public static class SerializationInfoExtensions
    {
        public static T GetValue<T>(this SerializationInfo info, string name, T defaultValue)
        {
            try
            {
                // Resolves to SerializationInfo's own two-argument GetValue, since instance
                // methods win over extensions, so this does not recurse; a failed cast to T is not
                // caught.
                return (T) info.GetValue(name, typeof(T));
            }
            catch (SerializationException)
            {
                Log.Write($"Value {name} not found in save file");
                return defaultValue;
            }
        }

        public static int GetInt32(this SerializationInfo info, string name, int defaultValue)
        {
            try
            {
                return info.GetInt32(name);
            }
            catch (SerializationException)
            {
                Log.Write($"Value {name} not found in save file");
                return defaultValue;
            }
        }

        public static long GetInt64(this SerializationInfo info, string name, long defaultValue)
        {
            try
            {
                return info.GetInt64(name);
            }
            catch (SerializationException)
            {
                Log.Write($"Value {name} not found in save file");
                return defaultValue;
            }
        }

        public static bool GetBoolean(this SerializationInfo info, string name, bool defaultValue)
        {
            try
            {
                return info.GetBoolean(name);
            }
            catch (SerializationException)
            {
                Log.Write($"Value {name} not found in save file");
                return defaultValue;
            }
        }
    }
}
