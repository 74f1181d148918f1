/*
 * Section that outputs the rule's fixed value unchanged on every call; a null value leaves only
 * the separator in the final code.
 */
using VALRELIO.Services.Coding.Entities;
using VALRELIO.Runtime.DataObject.Entity;

namespace VALRELIO.Services.Coding.Engine.Model
{
    /// <summary>
    /// 固定赋值变量编码段
    /// </summary>
    class FixedValueSection: BizSection
    {
        string fixValue;

        protected override void FillData()
        {
            fixValue = section.FixValue;
        }


        public override string GetCoding()
        {
            return fixValue;
        }
    }
}
