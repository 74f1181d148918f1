/*
 * Declares the entity types the tests code. It also provides a base class whose constructor
 * empties the process-wide store and logs user "bob" in to department 123. Because the test
 * framework builds a new instance for each test, every test starts from that state. The helpers
 * insert rules for Order with numbered sections, build common sections, add department apply rows,
 * and ask CodingProducer for a code by rule code.
 */
using System;
using VALRELIO.Org.Entities;
using VALRELIO.Org.Services;
using VALRELIO.Runtime.Biz.Service;
using VALRELIO.Runtime.Common.Context;
using VALRELIO.Runtime.DataObject.Entity;
using VALRELIO.Services.Coding.Entities;
using VALRELIO.Services.Coding.Services;
using Xunit;

// The store and the session are the process's own, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Shop.Sales
{
    public class Customer : BaseEntity
    {
        public string Code { get; set; }
    }

    /// <summary>
    /// Its namespace, Shop.Sales, gives the module tests the candidates "Shop.Sales" and "Shop".
    /// </summary>
    public class Order : BaseEntity
    {
        public string Code { get; set; }

        public string Region { get; set; }

        public DateTime OrderDate { get; set; }

        public Customer Customer { get; set; }
    }
}

namespace VALRELIO.Services.Coding.Engine.Tests
{
    /// <summary>
    /// Each test starts on an empty store, with user "bob" logged in to department 123 ("1/12/123").
    /// </summary>
    public abstract class PlatformTest
    {
        /// <summary>
        /// Counts section ids from 1 within each test instance, so sections of different rules in
        /// one test never share an id.
        /// </summary>
        long sectionId;

        protected PlatformTest()
        {
            // Cleared first, so the department below and each test's own rows are the only ones
            // stored.
            MemoryStore.Clear();
            DataContextDictionary org = new DataContextDictionary();
            // Matches the Dept 123 inserted below, whose path "1/12/123" is what department apply
            // rows are matched along.
            org.SetValue("DeptID", 123L);
            DataContextManager.SessionContext = new SessionContext { UserID = "bob" };
            DataContextManager.SessionContext.SetValue("OrgContext", org);
            ServiceFactory.GetService<IDeptService>().InsertEntity(new Dept { DeptId = 123, FullDeptId = "1/12/123" });
        }

        /// <summary>
        /// A SectionNum of 0 becomes the 1-based position, so Rule("R", a, b) numbers a and b 1 and
        /// 2, while a set number is kept. Returns the new rule's id.
        /// </summary>
        protected long Rule(string coding, params Section[] sections)
        {
            for (int i = 0; i < sections.Length; i++)
            {
                sections[i].SectionId = ++sectionId;
                sections[i].SectionNum = sections[i].SectionNum == 0 ? i + 1 : sections[i].SectionNum;
            }
            return ServiceFactory.GetService<ICodingRuleService>().InsertEntity(
                new CodingRule { Coding = coding, EntityName = typeof(Shop.Sales.Order).FullName, Sections = sections });
        }

        /// <summary>
        /// With the default null separator, nothing follows the value.
        /// </summary>
        protected static Section Fixed(string value, string separator = null)
        {
            return new Section { SectionType = SectionType.fixvalue, FixValue = value, Separator = separator };
        }

        protected static Section Sequence(int length, long minValue)
        {
            return new Section { SectionType = SectionType.sequence, Length = length, MinValue = minValue, StepValue = 1 };
        }

        /// <summary>
        /// entityName defaults to Order's full name. prior sets IsPrior.
        /// </summary>
        protected static void ApplyToDept(long rule, long? deptId, int level, bool prior = false, string entityName = "Shop.Sales.Order")
        {
            new EntityService<ApplyRuleQuery>().InsertEntity(new ApplyRuleQuery
            {
                CodingRuleId = rule, ApplyMode = ApplyMode.Biz, IsValid = true, EntityName = entityName,
                ApplyDept_DeptId = deptId, ApplyDept_NodeLevel = level, IsPrior = prior
            });
        }

        /// <summary>
        /// A null order becomes an empty Order, so tests that read no attributes can leave it out.
        /// Passing null to the producer needs a direct call, as ErrorCodes does.
        /// </summary>
        protected static string Code(string ruleCoding, Shop.Sales.Order order = null)
        {
            return CodingProducer.GetEntityCoding(ruleCoding, order ?? new Shop.Sales.Order());
        }
    }
}
