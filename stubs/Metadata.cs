// Stand-in for the platform's metadata engine: it holds the entity metadata that the host adds.
using System.Collections.Generic;
using VALRELIO.Runtime.Metadata.Model;

namespace VALRELIO.Runtime.Metadata.Model
{
    public class ExtendData
    {
        readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public bool HasExtendData(string name)
        {
            return values.ContainsKey(name);
        }

        public string GetValue(string name)
        {
            return values[name];
        }

        public void SetValue(string name, string value)
        {
            values[name] = value;
        }
    }
}

namespace VALRELIO.Runtime.Metadata.Model.Entity
{
    public interface IEntityInfo
    {
        ExtendData ExtData { get; }
    }

    public class EntityInfo : IEntityInfo
    {
        public ExtendData ExtData { get; } = new ExtendData();
    }
}

namespace VALRELIO.Runtime.Metadata.Engine
{
    public class MetadataEngine
    {
        readonly Dictionary<string, object> objects = new Dictionary<string, object>();

        /// <summary>
        /// The object added under this name, or null when there is none of type T.
        /// </summary>
        public T TryGetObject<T>(string name) where T : class
        {
            object value;
            return objects.TryGetValue(name, out value) ? value as T : null;
        }

        public void AddObject(string name, object value)
        {
            objects[name] = value;
        }
    }

    public static class MetadataEngineFactory
    {
        public static MetadataEngine Engine { get; } = new MetadataEngine();
    }
}
