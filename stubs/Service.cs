// Stand-in for the platform's services: an in-memory store in place of the database, entity and
// query services over it, and a factory that finds the one class implementing a service.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using VALRELIO.Runtime.Biz.Query;
using VALRELIO.Runtime.DataObject.Entity;

namespace VALRELIO.Runtime.Biz.Service
{
    public interface IEntityService<T> where T : BaseEntity
    {
        T GetEntity(long id);

        IList<T> GetEntityList(Criteria criteria);

        long InsertEntity(T entity);

        void SaveChanges(T entity);
    }

    /// <summary>
    /// Entities of type T, keyed by their property "{type name}Id"; a key of 0 gets the next free id.
    /// </summary>
    public class EntityService<T> : IEntityService<T> where T : BaseEntity
    {
        static readonly PropertyInfo key = typeof(T).GetProperty(typeof(T).Name + "Id");

        public T GetEntity(long id)
        {
            return (T)MemoryStore.Select(typeof(T), rows => rows.Where(row => KeyOf(row) == id)).FirstOrDefault();
        }

        public IList<T> GetEntityList(Criteria criteria)
        {
            return MemoryStore.Select(typeof(T), criteria.Apply).Cast<T>().ToList();
        }

        public long InsertEntity(T entity)
        {
            return MemoryStore.WithTable(typeof(T), table =>
            {
                if (key != null && KeyOf(entity) == 0)
                {
                    key.SetValue(entity, table.Select(KeyOf).DefaultIfEmpty().Max() + 1);
                }
                table.Add(entity.Clone());
                return KeyOf(entity);
            });
        }

        public void SaveChanges(T entity)
        {
            MemoryStore.WithTable(typeof(T), table =>
            {
                int index = table.FindIndex(row => KeyOf(row) == KeyOf(entity));
                table[index] = entity.Clone();
                return index;
            });
        }

        static long KeyOf(BaseEntity entity)
        {
            return key == null ? 0 : (long)key.GetValue(entity);
        }
    }

    /// <summary>
    /// One table of rows per entity type; what comes out is a copy, so a change counts only once saved.
    /// </summary>
    public static class MemoryStore
    {
        static readonly Dictionary<Type, List<BaseEntity>> tables = new Dictionary<Type, List<BaseEntity>>();

        public static void Clear()
        {
            lock (tables)
            {
                tables.Clear();
            }
        }

        internal static List<BaseEntity> Select(Type type, Func<IEnumerable<BaseEntity>, IEnumerable<BaseEntity>> query)
        {
            return WithTable(type, table => query(table).Select(row => row.Clone()).ToList());
        }

        internal static TResult WithTable<TResult>(Type type, Func<List<BaseEntity>, TResult> change)
        {
            lock (tables)
            {
                List<BaseEntity> table;
                if (!tables.TryGetValue(type, out table))
                {
                    tables[type] = table = new List<BaseEntity>();
                }
                return change(table);
            }
        }
    }

    class QueryService : IQueryService
    {
        readonly Type rowType;

        public QueryService(Type rowType)
        {
            this.rowType = rowType;
        }

        public IList GetEntityList(Criteria criteria)
        {
            return MemoryStore.Select(rowType, criteria.Apply);
        }
    }

    public static class ServiceFactory
    {
        /// <summary>
        /// A new instance of the one class that implements T, in the assemblies built on the platform.
        /// </summary>
        public static T GetService<T>()
        {
            Type type = PlatformTypes().FirstOrDefault(t => t.IsClass && !t.IsAbstract && typeof(T).IsAssignableFrom(t));
            if (type == null)
            {
                throw new InvalidOperationException("No class implements " + typeof(T).FullName);
            }
            return (T)Activator.CreateInstance(type);
        }

        /// <summary>
        /// The query whose rows are the stored entities of the type with this full name.
        /// </summary>
        public static IQueryService GetQueryService(string name)
        {
            Type type = PlatformTypes().FirstOrDefault(t => t.FullName == name);
            if (type == null)
            {
                throw new InvalidOperationException("No query " + name);
            }
            return new QueryService(type);
        }

        static IEnumerable<Type> PlatformTypes()
        {
            Assembly platform = typeof(ServiceFactory).Assembly;
            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a == platform || a.GetReferencedAssemblies().Any(r => r.Name == platform.GetName().Name))
                .SelectMany(a => a.GetTypes());
        }
    }
}
