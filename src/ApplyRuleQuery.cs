using VALRELIO.Runtime.DataObject.Entity;
using VALRELIO.Services.Coding.Entities;

namespace VALRELIO.Services.Coding
{
    /// <summary>
    /// A rule applied to an entity type in a department; a null ApplyDept_DeptId applies it to all.
    /// </summary>
    public class ApplyRuleQuery : BaseEntity
    {
        public long CodingRuleId { get; set; }

        public ApplyMode ApplyMode { get; set; }

        public bool IsValid { get; set; }

        public string EntityName { get; set; }

        public long? ApplyDept_DeptId { get; set; }

        public int ApplyDept_NodeLevel { get; set; }

        public bool IsPrior { get; set; }
    }

    /// <summary>
    /// A rule applied to a module, the namespace MTU_FullCode; a null one applies it to all.
    /// </summary>
    public class ApplyModuleRuleQuery : BaseEntity
    {
        public long CodingRuleId { get; set; }

        public ApplyMode ApplyMode { get; set; }

        public bool IsValid { get; set; }

        public string MTU_FullCode { get; set; }

        public int MTU_Level { get; set; }

        public bool IsModulePrior { get; set; }
    }
}
