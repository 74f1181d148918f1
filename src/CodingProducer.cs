/*
 * Produces a code string for an entity instance. One overload looks up the coding rule by
 * department and entity type, and the other looks it up by the rule's own code. Both hand the rule
 * to GetCoding, which builds a fresh BizRule for the call, fills its sections from the rule, the
 * instance and the current session context, and joins their output. Each request gets a new Guid
 * so that its start, rule-ID and end trace lines can be matched in the shared log.
 */
using System;
using VALRELIO.Runtime.Common.Logging;
using VALRELIO.Runtime.DataObject.Entity;
using VALRELIO.Services.Coding.Biz;
using VALRELIO.Services.Coding.Entities;
using VALRELIO.Services.Coding.Engine.Management;
using VALRELIO.Services.Coding.Engine.Model;
using VALRELIO.Runtime.Common.Context;
using VALRELIO.Services.Coding.Engine.Utils;
using VALRELIO.Runtime.Biz.Service;
using VALRELIO.Runtime.Biz.Query;
using VALRELIO.Services.Coding.Services;
using VALRELIO.Org.Services;
using VALRELIO.Org.Entities;


namespace VALRELIO.Services.Coding.Engine
{
    /// <summary>
    /// 编码生成器，即编码引擎
    /// </summary>
    public static class CodingProducer
    {
        /// <summary>
        /// Static and shared by every call, so trace lines from concurrent requests are told apart
        /// only by their Guid.
        /// </summary>
        private static IGTPLog logger = VALRELIOLogManager.GetLogger("CodingProducer");

        /// <summary>
        /// 根据实体类型、当前用户所在部门获取实体编码
        /// </summary>
        /// <param name="deptID"></param>
        /// <param name="instance">参于取编码的对象实例</param>
        /// <returns></returns>
        public static string GetEntityCoding(long deptID, BaseEntity instance)
        {
            // Only this overload rejects a null instance up front; the rule-code overload passes
            // the instance straight on to GetCoding.
            if (instance == null)
            {
                throw new CodingException("000004$CREATE_RULE_PARAMS_NULL");
            }

            //获取用户的实际部门
            long actualDeptID = Tool.GetCurrentDeptID();

            //获取实体类型
            string entityName = instance.GetTypeName();

            //生成此请求的唯一标识
            Guid logID = Guid.NewGuid();

            // The session's department is only logged here; the rule lookup below uses the deptID
            // argument, so the logged actual department and the lookup department can differ.
            string logMessage = string.Format("{4}用户{0}，部门{1},实际部门{2}请求实体{3}"
                , Tool.GetCurrentUserID(), deptID, actualDeptID, entityName, LogMsg.Start(logID));

            logger.WriteTraceLog(LogLevel.Information, logMessage);

            //根据部门typeName检索编码规则
            CodingRule rule = RuleRetrieval.RetrieveCodingRule(deptID, entityName);

            // RetrieveCodingRule throws CodingException instead of returning null, so rule is
            // never null at this point.
            logMessage = string.Format("{0}使用规则ID：{1}", LogMsg.Processing(logID), rule.CodingRuleId);
            logger.WriteTraceLog(LogLevel.Information, logMessage);

            //根据编码规则获取编码
            string resultCoding = GetCoding(rule, instance);

            // The end line carries the finished code, so the log pairs each request Guid with its
            // result.
            logMessage = LogMsg.End(logID, resultCoding);

            logger.WriteTraceLog(LogLevel.Information, logMessage);

            return resultCoding;
        }

        /// <summary>
        /// 根据编码规则代号获取编码
        /// </summary>
        /// <param name="ruleCoding"></param>
        /// <param name="instance"></param>
        /// <returns></returns>
        public static string GetEntityCoding(string ruleCoding, BaseEntity instance)
        {
            //生成此请求的唯一标识
            Guid logID = Guid.NewGuid();

            string logMessage = string.Format("{3}用户{0}，部门{1}请求编码规则{2}"
                , Tool.GetCurrentUserID(), Tool.GetCurrentDeptID(), ruleCoding, LogMsg.Start(logID));

            logger.WriteTraceLog(LogLevel.Information, logMessage);

            //根据编码规则代号获取编码规则
            CodingRule rule = RuleRetrieval.RetrieveByCoding(ruleCoding);

            // RetrieveByCoding throws when no rule has this code, so rule is never null here.
            logMessage = string.Format("{0}使用规则ID：{1}", LogMsg.Processing(logID), rule.CodingRuleId);
            logger.WriteTraceLog(LogLevel.Information, logMessage);

            //根据编码规则获取编码
            string resultCoding = GetCoding(rule, instance);

            logMessage = LogMsg.End(logID, resultCoding);

            logger.WriteTraceLog(LogLevel.Information, logMessage);

            return resultCoding;
        }

        /// <summary>
        /// 根据编码规则获取编码实现
        /// </summary>
        /// <param name="ruleEntity"></param>
        /// <returns></returns>
        private static string GetCoding(CodingRule ruleEntity, BaseEntity instance)
        {
            // The session context is read at call time and passed to each section through
            // BizRule.FillData.
            SessionContext context = DataContextManager.SessionContext;
            IBizRule bizRule = new BizRule();
            // FillData must run before GetCoding: it creates and fills one section object per rule
            // section, and GetCoding only joins what FillData built.
            bizRule.FillData(ruleEntity, instance, context);
            return bizRule.GetCoding();
        }

    }
}
