/*
 * Finds the CodingRule to apply to a request. The department lookup first searches business-mode
 * assignments on the department or any department on its ID path. When that yields nothing, it
 * falls back to module-mode assignments on the entity's namespace prefixes, and it throws
 * CodingException when neither search gives a rule. The code lookup takes the first rule whose
 * Coding matches. In each path the query row supplies only a CodingRuleId, and the full rule is
 * then loaded through ICodingRuleService.GetEntity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using VALRELIO.Org.Entities;
using VALRELIO.Org.Services;
using VALRELIO.Runtime.Biz.Query;
using VALRELIO.Runtime.Biz.Service;
using VALRELIO.Services.Coding.Biz;
using VALRELIO.Services.Coding.Entities;
using VALRELIO.Services.Coding.Services;

namespace VALRELIO.Services.Coding.Engine.Management
{
    public class RuleRetrieval
    {
        /// <summary>
        /// 根据部门ID检索编码规则
        /// </summary>
        /// <param name="deptID"></param>
        /// <param name="entityName"></param>
        /// <returns></returns>
        public static CodingRule RetrieveCodingRule(long deptID, string entityName)
        {
            // Business assignments take precedence; the module lookup runs only when the business
            // lookup gives null, which includes the case of an unknown deptID.
            CodingRule rule = RetrieveFromBiz(deptID,entityName);
            if (rule == null)
            {
                rule = RetrieveFromModule(entityName);
            }

            //从业务模块检索和从系统模块中检索均空抛出异常
            if (rule == null)
            {
                throw new CodingException("000003$CAN_FIND_CODING_RULE");
            }
            return rule;
        }

        /// <summary>
        /// 根据编码规则代号检索编码规则
        /// </summary>
        /// <param name="ruleCoding"></param>
        /// <returns></returns>
        public static CodingRule RetrieveByCoding(string ruleCoding)
        {
            ICodingRuleService service = ServiceFactory.GetService<ICodingRuleService>();

            Criteria criteria = new Criteria();
            // The match is on the rule's Coding value; if several rules share a code, only the
            // first returned row is used.
            Filter filter = Filter.Equal("Coding", ruleCoding);
            criteria.SetFilter(filter);

            IList<CodingRule> codingRules = service.GetEntityList(criteria);

            if(codingRules.Count==0)
            {
                throw new CodingException("000003$CAN_FIND_CODING_RULE");
            }

            // The list row supplies only the ID; the rule returned to the caller is loaded again
            // by that ID.
            return service.GetEntity(codingRules[0].CodingRuleId);
        }

        /// <summary>
        /// 从业务模块检索编码规则
        /// </summary>
        /// <param name="deptID"></param>
        /// <param name="entityName"></param>
        /// <returns></returns>
        static CodingRule RetrieveFromBiz(long deptID, string entityName)
        {
            // Null when the department is not found, otherwise the matching assignments in the
            // order set by GetRulesFromBiz.
            IList rules = GetRulesFromBiz(deptID, entityName);

            if (rules == null || rules.Count == 0)
            {
                return null;
            }

            //取得编码规则编号
            ApplyRuleQuery applyRuleQuery = null;

            // Picks the first row flagged IsPrior; when no row is flagged, the loop ends on the
            // last row. Example: rows [a, b (IsPrior), c] give b, and rows [a, b, c] with no flag
            // give c.
            foreach (ApplyRuleQuery query in rules)
            {
                applyRuleQuery = query;

                if (query.IsPrior)
                {
                    break;
                }
            }

            if (applyRuleQuery == null)
            {
                return null;
            }

            long codingRuleID = applyRuleQuery.CodingRuleId;

            //根据编码规则编号
            ICodingRuleService codingService = ServiceFactory.GetService<ICodingRuleService>();
            return codingService.GetEntity(codingRuleID);

        }

        /// <summary>
        /// 从系统模块中检索编码规则
        /// </summary>
        /// <param name="entityName"></param>
        /// <returns></returns>
        static CodingRule RetrieveFromModule(string entityName)
        {
            IList rules = GetRulesFromModule(entityName);

            if (rules.Count == 0)
            {
                return null;
            }

            ApplyModuleRuleQuery applyRule = null;

            // Same choice as RetrieveFromBiz, using IsModulePrior: the first flagged row wins,
            // otherwise the last row does.
            foreach (ApplyModuleRuleQuery query in rules)
            {
                applyRule = query;

                if (query.IsModulePrior)
                {
                    break;
                }
            }

            if (applyRule == null)
            {
                return null;
            }

            //根据编码规则编号
            long codingRuleID = applyRule.CodingRuleId;

            ICodingRuleService codingService = ServiceFactory.GetService<ICodingRuleService>();
            return codingService.GetEntity(codingRuleID);

        }

        /// <summary>
        /// 从业务模块获取符合条件的编码规则列表，按优先级高低顺序
        /// </summary>
        /// <param name="deptID"></param>
        /// <param name="entityName"></param>
        /// <returns></returns>
        private static IList GetRulesFromBiz(long deptID, string entityName)
        {
            //取组织机构
            IDeptService deptService = ServiceFactory.GetService<IDeptService>();
            // When GetEntity gives null, the null return makes RetrieveCodingRule move on to
            // module rules.
            Dept dept = deptService.GetEntity(deptID);

            if (dept == null)
            {
                return null;
            }

            //取得部门ID路径
            string[] deptIDList = dept.FullDeptId.Split('/');

            //拼接部门过滤条件
            Filter deptFilter = Filter.IsNull("ApplyDept_DeptId");
            // FullDeptId is split on '/', and each segment becomes an OR alternative; rules with
            // no department match as well. Example: path "1/5/12" gives ApplyDept_DeptId is null
            // OR =1 OR =5 OR =12, so a rule set on any department in the path applies.
            foreach (string OneDeptID in deptIDList)
            {
                if (deptFilter == null)
                {
                    deptFilter = Filter.Equal("ApplyDept_DeptId", OneDeptID);
                }
                else
                {
                    deptFilter = deptFilter | Filter.Equal("ApplyDept_DeptId", OneDeptID);
                }
            }

            //取编码规则
            IQueryService ruleService = ServiceFactory.GetQueryService("VALRELIO.Services.Coding.ApplyRuleQuery");
            Criteria criteria = new Criteria();
            // Only valid business-mode assignments count, and the whole department alternative is
            // joined to them with AND.
            Filter commonFilter = Filter.Equal("ApplyMode", ApplyMode.Biz) & Filter.Equal("IsValid", true) & deptFilter;
            // A null entityName selects only rules whose EntityName is null; it does not match
            // every entity.
            if (entityName == null)
            {
                commonFilter = commonFilter & Filter.IsNull("EntityName");
            }
            else
            {
                commonFilter = commonFilter & Filter.Equal("EntityName", entityName);
            }

            criteria.SetFilter(commonFilter);
            // Rows are ordered by ApplyDept_NodeLevel. RetrieveFromBiz depends on this order when
            // no row is IsPrior, because it then takes the last row.
            criteria.AddSort("ApplyDept_NodeLevel", false);

            return ruleService.GetEntityList(criteria);
        }

        /// <summary>
        /// 从系统模块中获取符合条件的编码规则列表，按优先级高低顺序
        /// </summary>
        /// <param name="entityName"></param>
        /// <returns></returns>
        private static IList GetRulesFromModule(string entityName)
        {
            List<string> entityNameList = new List<string>();

            string queryTypeName = entityName;
            int dotPosition;

            // Collects every proper namespace prefix of entityName, longest first, by cutting at
            // the last dot in each round; the full name itself is not added. Example: "A.B.C"
            // gives "A.B" and then "A". entityName must be non-null, since LastIndexOf is called
            // on it.
            while ((dotPosition = queryTypeName.LastIndexOf('.')) > -1)
            {
                // Cutting entityName instead of queryTypeName gives the same result, because
                // queryTypeName is always a prefix of entityName and so has the dot at the same
                // position.
                queryTypeName = entityName.Remove(dotPosition);
                entityNameList.Add(queryTypeName);
            }

            //拼接实体过滤条件
            Filter entityFilter = Filter.IsNull("MTU_FullCode");

            // Rules with no MTU_FullCode match every entity; all other rules must equal one of the
            // collected prefixes.
            foreach (string curTypeName in entityNameList)
            {
                if (entityFilter == null)
                {
                    entityFilter = Filter.Equal("MTU_FullCode", curTypeName);

                }
                else
                {
                    entityFilter = entityFilter | Filter.Equal("MTU_FullCode", curTypeName);
                }
            }

            //取编码规则
            IQueryService ruleService =
                ServiceFactory.GetQueryService("VALRELIO.Services.Coding.ApplyModuleRuleQuery");

            Criteria criteria = new Criteria();
            // Only valid module-mode assignments are considered.
            Filter filter = Filter.Equal("ApplyMode", ApplyMode.Module) & Filter.Equal("IsValid", true) & entityFilter;

            criteria.SetFilter(filter);
            // Ordered by MTU_Level; with no IsModulePrior row, RetrieveFromModule takes the last
            // row in this order.
            criteria.AddSort("MTU_Level", false);

            return ruleService.GetEntityList(criteria);
        }
    }
}
