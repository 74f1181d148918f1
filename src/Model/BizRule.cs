/*
 * Turns a CodingRule into an ordered list of section objects and joins their output into the final
 * code. FillData creates one BizSection per rule section through SectionFactory, in SectionNum
 * order, and passes each the rule, the instance and the context. GetCoding then concatenates every
 * section's code and separator.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using VALRELIO.Runtime.Common.Context;
using VALRELIO.Runtime.DataObject.Entity;
using VALRELIO.Services.Coding.Entities;
using VALRELIO.Services.Coding.Engine.Model;
using VALRELIO.Services.Coding.Engine.Utils;

namespace VALRELIO.Services.Coding.Engine.Model
{
    /// <summary>
    /// 编码规则
    /// </summary>
    public class BizRule : IBizRule
    {
        /// <summary>
        /// 业务读取后的编码段集合
        /// </summary>
        private List<BizSection> bizSections;

        /// <summary>
        /// 初始化
        /// </summary>
        public BizRule()
        {
            bizSections = new List<BizSection>();
        }

        /// <summary>
        /// 填充规则编码段
        /// </summary>
        /// <param name="rule">编码规则</param>
        /// <param name="entityInstance">编码的实体类型</param>
        /// <param name="context">会话环境</param>
        public void FillData(CodingRule rule, BaseEntity entityInstance,SessionContext context)
        {
            // Select is lazy, but AddRange enumerates it at once, so every section is created and
            // filled inside FillData; a second call appends another set.
            IEnumerable<BizSection> sections = rule.Sections.OrderBy(section => section.SectionNum).Select(section =>
            {
                BizSection bizSection = SectionFactory.GetInstance(section.SectionType);
                bizSection.FillCommonData(rule, entityInstance, context, section);
                return bizSection;
            });
            bizSections.AddRange(sections);      
        }

        /// <summary>
        /// 获取编码
        /// </summary>
        /// <returns>返回具体的编码</returns>
        public string GetCoding()
        {
            StringBuilder sb = new StringBuilder();
            foreach(BizSection section in bizSections)
            {
                // Every separator follows its own section's code, including the last section's
                // separator; a null code leaves just the separator. Example: "AB" with "-", then
                // "001" with none, gives "AB-001".
                sb.Append(section.GetCoding() + section.GetSeparator());
            }
            return sb.ToString();
        }
    }
}
