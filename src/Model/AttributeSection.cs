/*
 * Section whose code is a value read from the entity instance by an attribute path, written with
 * ToString or with a composite format string.
 */
using VALRELIO.Services.Coding.Engine.Model;
using VALRELIO.Services.Coding.Entities;
using VALRELIO.Runtime.DataObject.Entity;
using VALRELIO.Runtime.Common.Context;
using VALRELIO.Runtime.Common;
using VALRELIO.Services.Coding.Engine.Utils;

namespace VALRELIO.Services.Coding.Engine.Model
{
    /// <summary>
    /// 实体属性编码段
    /// </summary>
    class AttributeSection: BizSection
    {

        /// <summary>
        /// 实体属性的全路径
        /// </summary>
        string attributeFullPath;

        /// <summary>
        /// 实体名
        /// </summary>
        string entityName;

        /// <summary>
        /// 属性格式 ** 用于日期格式化
        /// </summary>
        string attributeFormat;

        /// <summary>
        /// 填充实体属性编码段
        /// </summary>
        protected override void FillData()
        {
            // Settings are copied once, when BizRule fills its sections.
            attributeFormat = section.AttributeFormat;
            attributeFullPath = section.AttributeFullPath;
            entityName = rule.EntityName;
        }

        /// <summary>
        /// 获取实体属性编码段的具体编码
        /// </summary>
        /// <returns></returns>
        public override string GetCoding()
        {
            string coding= null;            
            // Tool.GetAttributeValue resolves the path against entityInstance. A null result, an
            // empty format and a set format are the three cases below; for example, format "D5"
            // with the integer 42 gives "00042".
            object obj  = Tool.GetAttributeValue(attributeFullPath, entityInstance);

            // A missing value gives a null code, and BizRule then appends only this section's
            // separator.
            if (obj == null)
            {
                coding = null;
            }
            else
            if (string.IsNullOrEmpty(attributeFormat))
            {
                coding = obj.ToString();
            }
            else
            {
                //格式化日期并返回
                coding = string.Format("{0:" + attributeFormat + "}", obj);
            }
            return coding;
        }
    }
}
