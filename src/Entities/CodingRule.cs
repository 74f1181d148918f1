/*
 * Describes a coding rule: the code it is looked up by, the entity type it is for, and its
 * sections.
 */
using System.Collections.Generic;
using VALRELIO.Runtime.DataObject.Entity;

namespace VALRELIO.Services.Coding.Entities
{
    /// <summary>
    /// 编码规则
    /// </summary>
    public class CodingRule : BaseEntity
    {
        public long CodingRuleId { get; set; }

        /// <summary>
        /// 编码规则代号
        /// </summary>
        public string Coding { get; set; }

        public string EntityName { get; set; }

        /// <summary>
        /// Sections join in SectionNum order, not list order.
        /// </summary>
        public IList<Section> Sections { get; set; }
    }
}
