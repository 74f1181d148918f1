/*
 * Checks how CodingProducer picks a rule for department 123. It looks among the apply rows on the
 * department's path first, and falls back to module rules for the type's namespaces. It also
 * checks the error codes for no rule, a null entity, and a session without a department.
 */
using Shop.Sales;
using VALRELIO.Runtime.Biz.Service;
using VALRELIO.Runtime.Common.Context;
using VALRELIO.Services.Coding.Biz;
using VALRELIO.Services.Coding.Entities;
using Xunit;

namespace VALRELIO.Services.Coding.Engine.Tests
{
    public class RuleRetrievalTests : PlatformTest
    {
        [Theory]
        [InlineData(true, "MID")]
        [InlineData(false, "ALL")]
        public void TakesTheFirstPriorRowOnTheDepartmentPathElseTheLast(bool prior, string expected)
        {
            // Department 12 lies on the path "1/12/123".
            ApplyToDept(Rule("MID", Fixed("MID")), 12, 2, prior);
            // A null department applies to all departments.
            ApplyToDept(Rule("ALL", Fixed("ALL")), null, 0);
            // Department 99 is not on the path, so OTHER is never taken.
            ApplyToDept(Rule("OTHER", Fixed("OTHER")), 99, -1);
            // With prior set, the MID row wins. Without it, the last matching row, ALL, is taken.
            Assert.Equal(expected, CodingProducer.GetEntityCoding(123, new Order()));
        }

        [Fact]
        public void FallsBackToTheModuleRulesOfTheTypesNamespaces()
        {
            // This row is for Shop.Sales.Invoice, so Order has no department rule and falls back
            // to the module rules.
            ApplyToDept(Rule("INVOICE", Fixed("INVOICE")), 123, 3, true, "Shop.Sales.Invoice");
            // The full type name and other namespaces sort last: taken as the last row unless left out.
            foreach ((string module, int level) in new[] { ("Shop.Sales", 2), ("Shop", 1), ("Shop.Sales.Order", 0), ("Other", 0) })
            {
                new EntityService<ApplyModuleRuleQuery>().InsertEntity(new ApplyModuleRuleQuery
                {
                    CodingRuleId = Rule(module, Fixed(module)), ApplyMode = ApplyMode.Module, IsValid = true,
                    MTU_FullCode = module, MTU_Level = level
                });
            }
            // The expected "Shop" shows that, of the two namespaces of Order, the one with the
            // lower MTU_Level comes last and is taken.
            Assert.Equal("Shop", CodingProducer.GetEntityCoding(123, new Order()));
        }

        [Fact]
        public void ErrorCodes()
        {
            // The store holds no apply rows at all yet.
            Assert.Equal("000003$CAN_FIND_CODING_RULE",
                Assert.Throws<CodingException>(() => CodingProducer.GetEntityCoding(123, new Order())).Code);
            // A null entity fails with its own code.
            Assert.Equal("000004$CREATE_RULE_PARAMS_NULL",
                Assert.Throws<CodingException>(() => CodingProducer.GetEntityCoding(123, null)).Code);
            // The new session has no "OrgContext", so no DeptID can be read.
            DataContextManager.SessionContext = new SessionContext { UserID = "bob" };
            Assert.Equal("000005$LOGIN_NO_DEPT",
                Assert.Throws<CodingException>(() => CodingProducer.GetEntityCoding(123, new Order())).Code);
        }
    }
}
