/*
 * Section that writes the current time in the rule's date format, read afresh on each call, so
 * codes made at different moments can differ.
 */
using System;
using VALRELIO.Services.Coding.Entities;
using VALRELIO.Runtime.DataObject.Entity;

namespace VALRELIO.Services.Coding.Engine.Model
{
    /// <summary>
    /// 编码段 系统日期
    /// </summary>
    class SystemDateSection:BizSection 
    {

        /// <summary>
        /// 日期格式
        /// </summary>
        string dateFormat;

        protected override void FillData()
        {
            dateFormat = section.DateFormat.Value;
        }

        public override string GetCoding()
        {
            return DateTime.Now.ToString(dateFormat);
        }
    }
}
