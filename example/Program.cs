/*
 * Fills the platform's session, department, rule and metadata stores, then prints three codes for
 * one sales order. Customer and SalesOrder are the types being coded. Main must fill those shared
 * stores before calling CodingProducer, because the producer reads from them rather than taking
 * them as arguments. The first two calls pick a rule by department 12. The third names the rule
 * "SO-CUSTOMER" directly.
 */
using System;
using System.Collections.Generic;
using VALRELIO.Org.Entities;
using VALRELIO.Org.Services;
using VALRELIO.Runtime.Biz.Service;
using VALRELIO.Runtime.Common.Context;
using VALRELIO.Runtime.DataObject.Entity;
using VALRELIO.Runtime.Metadata.Engine;
using VALRELIO.Runtime.Metadata.Model.Entity;
using VALRELIO.Services.Coding;
using VALRELIO.Services.Coding.Engine;
using VALRELIO.Services.Coding.Entities;
using VALRELIO.Services.Coding.Services;

namespace Demo.Sales
{
    /// <summary>
    /// Reached from SalesOrder through the attribute path "Customer.Code".
    /// </summary>
    public class Customer : BaseEntity
    {
        public string Code { get; set; }
    }

    public class SalesOrder : BaseEntity
    {
        public string Code { get; set; }

        public Customer Customer { get; set; }
    }

    /// <summary>
    /// Does the platform's part (session, data, metadata), then asks the engine for three codes.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // The full type name links the rules, the department apply row and the metadata entry
            // to SalesOrder.
            string orderType = typeof(SalesOrder).FullName;

            // The session: user "alice", logged in to department 12.
            DataContextDictionary org = new DataContextDictionary();
            // The department the session is logged in to, stored as a long under "DeptID" in the
            // dictionary that is set as "OrgContext".
            org.SetValue("DeptID", 12L);
            SessionContext session = new SessionContext { UserID = "alice" };
            session.SetValue("OrgContext", org);
            // This is a single static slot, so the session holds for every call below.
            DataContextManager.SessionContext = session;

            IDeptService depts = ServiceFactory.GetService<IDeptService>();
            // FullDeptId lists the ids from the root down, so department 12 sits under department
            // 1 on the path "1/12".
            depts.InsertEntity(new Dept { DeptId = 1, FullDeptId = "1" });
            depts.InsertEntity(new Dept { DeptId = 12, FullDeptId = "1/12" });

            ICodingRuleService rules = ServiceFactory.GetService<ICodingRuleService>();
            // InsertEntity returns the id given to the rule (a key of 0 gets the next free id),
            // which the apply row below needs. Sections join in SectionNum order, each followed by
            // its Separator. The sequence is padded on the left with "0" to 4 digits, so a day's
            // first code reads "SO-", the date as yyyyMMdd, then "-0001".
            long deptRule = rules.InsertEntity(new CodingRule { Coding = "SO", EntityName = orderType, Sections = new List<Section>
            {
                new Section { SectionId = 1, SectionNum = 1, SectionType = SectionType.fixvalue, FixValue = "SO", Separator = "-" },
                new Section { SectionId = 2, SectionNum = 2, SectionType = SectionType.systemdate, DateFormat = new DateFormat { Value = "yyyyMMdd" }, Separator = "-" },
                new Section { SectionId = 3, SectionNum = 3, SectionType = SectionType.sequence, Length = 4, MinValue = 1, StepValue = 1, Placeholder = "0", PlaceholderType = PlaceholderType.left, ClearType = ClearType.day }
            } });
            // The module rule is taken for the types of Demo.Sales that no department rule covers.
            long moduleRule = rules.InsertEntity(new CodingRule { Coding = "SALES", Sections = new List<Section>
            {
                new Section { SectionId = 4, SectionNum = 1, SectionType = SectionType.fixvalue, FixValue = "SALES", Separator = "-" },
                new Section { SectionId = 5, SectionNum = 2, SectionType = SectionType.sequence, Length = 6, MinValue = 1, StepValue = 1, Placeholder = "0", PlaceholderType = PlaceholderType.left }
            } });
            // This rule has no apply row, so it is reached only by its Coding, as in the third
            // call below.
            rules.InsertEntity(new CodingRule { Coding = "SO-CUSTOMER", EntityName = orderType, Sections = new List<Section>
            {
                new Section { SectionId = 6, SectionNum = 1, SectionType = SectionType.expression, Expression = "GetExtension(\"PREFIX\")", Separator = "/" },
                new Section { SectionId = 7, SectionNum = 2, SectionType = SectionType.attribute, AttributeFullPath = "Customer.Code", Separator = "/" },
                new Section { SectionId = 8, SectionNum = 3, SectionType = SectionType.systemvalue, SystemValue = SystemValue.userid }
            } });

            // Links deptRule to SalesOrder at department 12, whose NodeLevel 2 is its depth in
            // "1/12".
            new EntityService<ApplyRuleQuery>().InsertEntity(new ApplyRuleQuery
            {
                CodingRuleId = deptRule, ApplyMode = ApplyMode.Biz, IsValid = true, EntityName = orderType, ApplyDept_DeptId = 12, ApplyDept_NodeLevel = 2
            });
            // MTU_Level 2 counts the two parts of the namespace "Demo.Sales".
            new EntityService<ApplyModuleRuleQuery>().InsertEntity(new ApplyModuleRuleQuery
            {
                CodingRuleId = moduleRule, ApplyMode = ApplyMode.Module, IsValid = true, MTU_FullCode = "Demo.Sales", MTU_Level = 2
            });

            // The GetExtension("PREFIX") expression reads this entity metadata, looked up by the
            // type's full name.
            EntityInfo orderInfo = new EntityInfo();
            orderInfo.ExtData.SetValue("PREFIX", "ORD");
            MetadataEngineFactory.Engine.AddObject(orderType, orderInfo);

            // The order's own Code "A-1" is read by none of the rules.
            SalesOrder order = new SalesOrder { Code = "A-1", Customer = new Customer { Code = "C001" } };
            // Called twice with the same order, so the second code carries the next counter value,
            // as the tests check with 0001 then 0002.
            Console.WriteLine(CodingProducer.GetEntityCoding(12, order));
            Console.WriteLine(CodingProducer.GetEntityCoding(12, order));
            // Expected "ORD/C001/alice": the PREFIX extension, then the customer's code, then the
            // session's user id, joined by "/".
            Console.WriteLine(CodingProducer.GetEntityCoding("SO-CUSTOMER", order));
        }
    }
}
