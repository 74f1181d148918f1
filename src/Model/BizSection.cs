using VALRELIO.Services.Coding.Entities;
using VALRELIO.Runtime.DataObject.Entity;
using VALRELIO.Runtime.Common.Context;
using VALRELIO.Runtime.Common;
using VALRELIO.Services.Coding.Biz;

namespace VALRELIO.Services.Coding.Engine.Model
{
    /// <summary>
    /// 业务处理：补充编码段数据
    /// </summary>
    abstract class BizSection
    {
        /// <summary>
        /// 当前使用的编码规则
        /// </summary>
        protected CodingRule rule;
   
        /// <summary>
        /// 需按规则编码的业务实体名称
        /// </summary>
        protected BaseEntity entityInstance;

        /// <summary>
        /// 会话上下文对象
        /// </summary>
        protected SessionContext context;

        /// <summary>
        /// 规则编码段数据
        /// </summary>
        protected Section section;

        /// <summary>
        /// 通过DataContext获取相关对象数据
        /// </summary>
        protected abstract void FillData();

        /// <summary>
        /// 获取编码段具体的编码
        /// </summary>
        /// <returns></returns>
        public abstract string GetCoding();

        /// <summary>
        /// 补充数据
        /// </summary>
        /// <param name="rule">编码规则</param>
        /// <param name="entityInstance">编码的实体</param>
        /// <param name="context">会话上下文对象</param>
        /// <param name="section">编码段</param>
        public void FillCommonData(CodingRule rule, BaseEntity entityInstance, SessionContext context, Section section)
        {
            // All four fields must be set before FillData runs, since subclasses read them there.
            this.rule = rule;
            this.entityInstance = entityInstance;
            this.context = context;
            this.section = section;
            FillData();
        }

        /// <summary>
        /// 取编码段分隔符
        /// </summary>
        /// <returns></returns>
        public string GetSeparator()
        {
            // A missing separator becomes empty, so GetCoding can always concatenate.
            if (section.Separator != null)
            {
                return section.Separator;
            }
            return string.Empty;
        }
    }
}
