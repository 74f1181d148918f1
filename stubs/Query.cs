// Stand-in for the platform's query layer: filters and sorts evaluated on the stored entities.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using VALRELIO.Runtime.DataObject.Entity;

namespace VALRELIO.Runtime.Biz.Query
{
    public class Filter
    {
        readonly Func<BaseEntity, bool> predicate;

        Filter(Func<BaseEntity, bool> predicate)
        {
            this.predicate = predicate;
        }

        internal bool Matches(BaseEntity entity)
        {
            return predicate(entity);
        }

        /// <summary>
        /// As in SQL, nothing equals null. A stored value also matches its text, so 12 matches "12".
        /// </summary>
        public static Filter Equal(string name, object value)
        {
            return new Filter(entity =>
            {
                object stored = entity[name];
                return stored != null && value != null && (stored.Equals(value)
                    || Convert.ToString(stored, CultureInfo.InvariantCulture) == Convert.ToString(value, CultureInfo.InvariantCulture));
            });
        }

        public static Filter IsNull(string name)
        {
            return new Filter(entity => entity[name] == null);
        }

        public static Filter operator &(Filter left, Filter right)
        {
            return new Filter(entity => left.Matches(entity) && right.Matches(entity));
        }

        public static Filter operator |(Filter left, Filter right)
        {
            return new Filter(entity => left.Matches(entity) || right.Matches(entity));
        }
    }

    public class Criteria
    {
        Filter filter;

        readonly List<KeyValuePair<string, bool>> sorts = new List<KeyValuePair<string, bool>>();

        public void SetFilter(Filter filter)
        {
            this.filter = filter;
        }

        public void AddSort(string name, bool ascending)
        {
            sorts.Add(new KeyValuePair<string, bool>(name, ascending));
        }

        internal IEnumerable<BaseEntity> Apply(IEnumerable<BaseEntity> entities)
        {
            IEnumerable<BaseEntity> result = filter == null ? entities : entities.Where(filter.Matches);
            // Stable sorts applied from the last key to the first give the first key precedence.
            for (int i = sorts.Count - 1; i >= 0; i--)
            {
                string name = sorts[i].Key;
                result = sorts[i].Value
                    ? result.OrderBy(entity => entity[name], Comparer<object>.Create(Comparer.Default.Compare))
                    : result.OrderByDescending(entity => entity[name], Comparer<object>.Create(Comparer.Default.Compare));
            }
            return result;
        }
    }

    public interface IQueryService
    {
        IList GetEntityList(Criteria criteria);
    }
}
