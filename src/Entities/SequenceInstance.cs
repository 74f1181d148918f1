using System;
using VALRELIO.Runtime.DataObject.Entity;

namespace VALRELIO.Services.Coding.Entities
{
    /// <summary>
    /// 流水号实例: the stored counter of one sequence section, entity type and attribute value.
    /// </summary>
    public class SequenceInstance : BaseEntity
    {
        public long SequenceInstanceId { get; set; }

        public long RelSectionId { get; set; }

        public string EntityName { get; set; }

        public bool HasAttribute { get; set; }

        public string AttributeValue { get; set; }

        public long NextValue { get; set; }

        public DateTime CreateTime { get; set; }

        public DateTime ModifyTime { get; set; }
    }
}
