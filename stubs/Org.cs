// Stand-in for the organisation module: departments in the platform's store.
using VALRELIO.Org.Entities;
using VALRELIO.Runtime.Biz.Service;
using VALRELIO.Runtime.DataObject.Entity;

namespace VALRELIO.Org.Entities
{
    public class Dept : BaseEntity
    {
        public long DeptId { get; set; }

        /// <summary>
        /// The ids from the root down to this department, e.g. "1/12/123".
        /// </summary>
        public string FullDeptId { get; set; }
    }
}

namespace VALRELIO.Org.Services
{
    public interface IDeptService : IEntityService<Dept>
    {
    }

    public class DeptService : EntityService<Dept>, IDeptService
    {
    }
}
