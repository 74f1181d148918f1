/*
 * Holds one part of a code and the date format it may use. The tests read FixValue, DateFormat,
 * AttributeFullPath with AttributeFormat, Expression, or the length, start, step and padding
 * fields, depending on the type.
 */
using VALRELIO.Runtime.DataObject.Entity;

namespace VALRELIO.Services.Coding.Entities
{
    /// <summary>
    /// 编码段; which of its settings count depends on its SectionType.
    /// </summary>
    public class Section : BaseEntity
    {
        public long SectionId { get; set; }

        /// <summary>
        /// The tests' Rule helper replaces 0 with the section's 1-based position.
        /// </summary>
        public int SectionNum { get; set; }

        public SectionType SectionType { get; set; }

        /// <summary>
        /// Appended after this section's value; null adds nothing, so "SO" with "-" then "X" gives
        /// "SO-X".
        /// </summary>
        public string Separator { get; set; }

        public string FixValue { get; set; }

        public DateFormat DateFormat { get; set; }

        public SystemValue SystemValue { get; set; }

        public string AttributeFullPath { get; set; }

        /// <summary>
        /// Applied to the attribute's value, so "yyyyMM" on 9 March 2025 gives "202503".
        /// </summary>
        public string AttributeFormat { get; set; }

        public string Expression { get; set; }

        public SequenceType SequenceType { get; set; }

        public string SequenceAttributeFullPath { get; set; }

        public int Length { get; set; }

        public long MinValue { get; set; }

        public int StepValue { get; set; }

        public string Placeholder { get; set; }

        public PlaceholderType PlaceholderType { get; set; }

        public ClearType ClearType { get; set; }
    }

    /// <summary>
    /// 日期格式, e.g. "yyyyMMdd".
    /// </summary>
    public class DateFormat
    {
        public string Value { get; set; }
    }
}
