/*
 * Checks the codes CodingProducer builds, on the store and session that PlatformTest resets for
 * each test. Each test inserts rules through the base class helpers, then asks for a code, either
 * by department or by rule code. Together they cover the join order of every section type, the
 * stored counter, the two accepted expression forms, the trace log, and the error codes.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Shop.Sales;
using VALRELIO.Runtime.Metadata.Engine;
using VALRELIO.Runtime.Metadata.Model.Entity;
using VALRELIO.Services.Coding.Biz;
using VALRELIO.Services.Coding.Entities;
using Xunit;

namespace VALRELIO.Services.Coding.Engine.Tests
{
    public class CodingProducerTests : PlatformTest
    {
        [Fact]
        public void CodesByDepartmentAndTracesTheRequestUnderOneGuid()
        {
            // Applies the rule at department 123, level 3, which is the session's own department.
            ApplyToDept(Rule("SO", Fixed("SO", "-"), Fixed("X")), 123, 3);
            // Trace lines go to standard error, so swapping it captures them. The finally restores
            // it even when the assertion fails.
            TextWriter console = Console.Error;
            StringWriter log = new StringWriter();
            Console.SetError(log);
            try
            {
                Assert.Equal("SO-X", CodingProducer.GetEntityCoding(123, new Order()));
            }
            finally
            {
                Console.SetError(console);
            }
            // Expects exactly three trace lines. All of them hold the GUID found in the first,
            // tying them to one request.
            string[] lines = log.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(3, lines.Length);
            string guid = Regex.Match(lines[0], "[0-9a-f]{8}(-[0-9a-f]{4}){3}-[0-9a-f]{12}").Value;
            Assert.NotEmpty(guid);
            Assert.All(lines, line => Assert.Contains(guid, line));
        }

        [Fact]
        public void CodesByRuleCode()
        {
            Rule("A", Fixed("A"));
            Rule("B", Fixed("B"));
            Assert.Equal("B", Code("B"));
            // No rule has the Coding "C", which gives this error code.
            Assert.Equal("000003$CAN_FIND_CODING_RULE", Assert.Throws<CodingException>(() => Code("C")).Code);
        }

        [Fact]
        public void JoinsEachKindOfSectionInSectionNumOrder()
        {
            // Sections are given out of order, and SectionNum sets the join: F, department 123,
            // current year, user bob, customer C7, order date as yyyyMM. The last section has no
            // separator.
            Rule("SECTIONS",
                new Section { SectionNum = 3, SectionType = SectionType.systemdate, DateFormat = new DateFormat { Value = "yyyy" }, Separator = "." },
                new Section { SectionNum = 1, SectionType = SectionType.fixvalue, FixValue = "F", Separator = "." },
                new Section { SectionNum = 2, SectionType = SectionType.systemvalue, SystemValue = SystemValue.deptid, Separator = "." },
                new Section { SectionNum = 4, SectionType = SectionType.systemvalue, SystemValue = SystemValue.userid, Separator = "." },
                new Section { SectionNum = 5, SectionType = SectionType.attribute, AttributeFullPath = "Customer.Code", Separator = "." },
                new Section { SectionNum = 6, SectionType = SectionType.attribute, AttributeFullPath = "OrderDate", AttributeFormat = "yyyyMM" });
            Order order = new Order { OrderDate = new DateTime(2025, 3, 9), Customer = new Customer { Code = "C7" } };
            Assert.Equal("F.123." + DateTime.Now.Year + ".bob.C7.202503", Code("SECTIONS", order));
        }

        [Fact]
        public void SequenceGoesOnFromTheStoredCounter()
        {
            // PlaceholderType defaults to left, its first value, so 1 is padded with "0" to 0001.
            Rule("SEQ", Fixed("N"), new Section { SectionType = SectionType.sequence, Length = 4, MinValue = 1, StepValue = 1, Placeholder = "0" });
            Assert.Equal("N0001", Code("SEQ"));
            // The second call continues from the stored counter: 1 plus StepValue 1 gives 2.
            Assert.Equal("N0002", Code("SEQ"));
        }

        [Fact]
        public void ExpressionsReadAnAttributeAndTheTypesExtensionData()
        {
            EntityInfo info = new EntityInfo();
            info.ExtData.SetValue("PREFIX", "PRE");
            // Keyed by Order's full name, so GetExtension("PREFIX") finds "PRE".
            MetadataEngineFactory.Engine.AddObject(typeof(Order).FullName, info);
            Rule("EXPR",
                new Section { SectionType = SectionType.expression, Expression = "GetExtension(\"PREFIX\")", Separator = "-" },
                new Section { SectionType = SectionType.expression, Expression = "GetAttribute(\"Code\")" });
            // GetAttribute("Code") reads the order's Code "A1", and the "-" separator joins it
            // after "PRE".
            Assert.Equal("PRE-A1", Code("EXPR", new Order { Code = "A1" }));
        }

        [Fact]
        public void AnyOtherExpressionGives000006NamingIt()
        {
            // The attribute name is unquoted, unlike the form the previous test uses.
            Rule("BAD", new Section { SectionType = SectionType.expression, Expression = "GetAttribute(Code)" });
            CodingException error = Assert.Throws<CodingException>(() => Code("BAD"));
            Assert.Equal("000006$ExpressionInvalid", error.Code);
            // The exception's Arguments hold the rejected expression's text.
            Assert.Equal(new object[] { "GetAttribute(Code)" }, error.Arguments);
        }
    }
}
