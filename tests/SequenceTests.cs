/*
 * Tests that codes drawn from a one-section rule named "S" follow the section's settings: stepping
 * with wrap-around, resetting by clear type, one counter per attribute value, Chinese numerals and
 * placeholder padding. Each test builds a section, registers it with Rule, then checks the strings
 * that Code returns.
 */
using System;
using Shop.Sales;
using VALRELIO.Runtime.Biz.Service;
using VALRELIO.Services.Coding.Entities;
using VALRELIO.Services.Coding.Services;
using Xunit;

namespace VALRELIO.Services.Coding.Engine.Tests
{
    public class SequenceTests : PlatformTest
    {
        [Fact]
        public void StepsAndGoesBackToMinValuePastLengthDigits()
        {
            Section section = Sequence(1, 5);
            section.StepValue = 3;
            Rule("S", section);
            // With a start of 5 and a step of 3, the codes are 5 and then 8. The next value, 11,
            // needs two digits, so the expected third code is 5 again.
            Assert.Equal(new[] { "5", "8", "5" }, new[] { Code("S"), Code("S"), Code("S") });
        }

        [Theory]
        [InlineData(ClearType.day, "1")]
        [InlineData(ClearType.none, "7")]
        public void ResetsACounterCreatedOnAnEarlierDay(ClearType clearType, string expected)
        {
            Section section = Sequence(1, 1);
            section.ClearType = clearType;
            Rule("S", section);
            // A stored counter with next value 7, created yesterday, is expected to give 7 when
            // the clear type is none and to restart at 1 when it is day.
            ServiceFactory.GetService<ISequenceInstanceService>().InsertEntity(new SequenceInstance
            {
                RelSectionId = section.SectionId, EntityName = typeof(Order).FullName, NextValue = 7, CreateTime = DateTime.Now.AddDays(-1)
            });
            Assert.Equal(expected, Code("S"));
        }

        [Fact]
        public void KeepsACounterPerAttributeValue()
        {
            Section section = Sequence(1, 1);
            section.SequenceAttributeFullPath = "Region";
            Rule("S", section);
            // The same order is used twice, so region A gives 1 and then 2, while region B starts
            // its own counter at 1.
            Order a = new Order { Region = "A" };
            Assert.Equal(new[] { "1", "1", "2" }, new[] { Code("S", a), Code("S", new Order { Region = "B" }), Code("S", a) });
        }

        [Theory]
        [InlineData(SequenceType.uppercase, "一零二四")]
        [InlineData(SequenceType.financecase, "壹零贰肆")]
        public void WritesChineseDigits(SequenceType sequenceType, string expected)
        {
            // Each digit of 1024 becomes one character, and the two sequence types use different
            // numeral sets.
            Section section = Sequence(4, 1024);
            section.SequenceType = sequenceType;
            Rule("S", section);
            Assert.Equal(expected, Code("S"));
        }

        [Theory]
        [InlineData(PlaceholderType.left, "**42")]
        [InlineData(PlaceholderType.right, "42**")]
        public void PadsWithThePlaceholder(PlaceholderType placeholderType, string expected)
        {
            // Because 42 has two digits, two placeholder characters fill the width of four on the
            // chosen side.
            Section section = Sequence(4, 42);
            section.Placeholder = "*";
            section.PlaceholderType = placeholderType;
            Rule("S", section);
            Assert.Equal(expected, Code("S"));
        }
    }
}
