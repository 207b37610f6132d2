/*
 * Keeps one settings object per type in a static cache. Get loads the object on first use from the
 * type's full name plus .dat in the program folder, using BinaryFormatter, or creates a new one
 * when no file exists. Save writes the cached object back to that file. Changes to the object Get
 * returns reach the file only through Save, and the type must be serializable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Common.Utils
{
    /// <summary>
    /// 设置的读取与保存，每个类型一个实例，存于程序目录
    /// </summary>
    public static class SerializeUtils
    {
        private static Dictionary<Type, object> _instances = new Dictionary<Type, object>();

        private static string FilePath(Type type)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, type.FullName + ".dat");
        }

        public static T Get<T>() where T : new()
        {
            if (!_instances.TryGetValue(typeof(T), out object instance))
            {
                instance = new T();
                if (File.Exists(FilePath(typeof(T))))
                {
                    using (var stream = File.OpenRead(FilePath(typeof(T))))
                    {
                        // The file's object replaces the fresh one, so a file holding another type
                        // makes the cast below throw.
                        instance = new BinaryFormatter().Deserialize(stream);
                    }
                }
                _instances[typeof(T)] = instance;
            }
            return (T)instance;
        }

        public static void Save<T>() where T : new()
        {
            using (var stream = File.Create(FilePath(typeof(T))))
            {
                // Save goes through Get, so saving a type never read first loads the file or
                // writes a new default object.
                new BinaryFormatter().Serialize(stream, Get<T>());
            }
        }
    }
}
