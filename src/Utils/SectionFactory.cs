/*
 * Maps a section's SectionType to a new BizSection subclass instance, one object per call, so each
 * rule fill gets its own section objects and field state.
 */
using VALRELIO.Services.Coding.Entities;
using VALRELIO.Services.Coding.Engine.Model;
using VALRELIO.Services.Coding.Engine.Utils;

namespace VALRELIO.Services.Coding.Engine.Utils
{
    /// <summary>
    /// 编码段工厂
    /// </summary>
    static class SectionFactory
    {
        /// <summary>
        /// 取编码段对应的Biz对象
        /// </summary>
        /// <param name="sectionType"></param>
        /// <returns></returns>
        public static BizSection GetInstance(SectionType sectionType)
        {
            BizSection instance = null;
            if (sectionType == SectionType.attribute)
            {
                instance = new AttributeSection();
            }
            else if (sectionType == SectionType.sequence)
            {
                // Each call gives a new SequenceSection, but all of them share one static lock.
                instance = new SequenceSection();
            }
            else if (sectionType == SectionType.fixvalue)
            {
                instance = new FixedValueSection();
            }
            else if (sectionType == SectionType.systemdate)
            {
                instance = new SystemDateSection();
            }
            else if (sectionType == SectionType.systemvalue)
            {
                instance = new SystemVariableSection();
            }
            else if (sectionType == SectionType.expression)
            {
                instance = new ExpressionSection();
            }
            // Any other SectionType leaves instance null, and BizRule.FillData calls
            // FillCommonData on the result without checking it.
            return instance;
        }
    }
}
