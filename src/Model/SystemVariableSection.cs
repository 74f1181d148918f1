/*
 * Section that outputs the current session's department ID or user ID, chosen by the rule's
 * SystemValue.
 */
using VALRELIO.Services.Coding.Entities;
using VALRELIO.Runtime.DataObject.Entity;

namespace VALRELIO.Services.Coding.Engine.Model
{
    /// <summary>
    /// 编码段 系统变量
    /// </summary>
    class SystemVariableSection: BizSection
    {
        /// <summary>
        /// 系统变量类型
        /// </summary>
        SystemValue systemValue;

        protected override void FillData()
        {
            systemValue = section.SystemValue;
        }

        public override string GetCoding()
        {
            string coding = null;
            //获取系统变量的值
            if (systemValue == SystemValue.deptid)
            {
                coding = Utils.Tool.GetCurrentDeptID().ToString();
            }
            else if (systemValue == SystemValue.userid)
            {
                coding = Utils.Tool.GetCurrentUserID();
            }
            // Any other SystemValue yields null, so BizRule appends only this section's separator.
            return coding;        
        }
    }
}
