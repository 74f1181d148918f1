namespace VALRELIO.Services.Coding.Entities
{
    public enum SectionType
    {
        attribute,
        sequence,
        fixvalue,
        systemdate,
        systemvalue,
        expression
    }

    /// <summary>
    /// lowercase: 123; uppercase: 一二三; financecase: 壹贰叁.
    /// </summary>
    public enum SequenceType
    {
        lowercase,
        uppercase,
        financecase
    }

    public enum PlaceholderType
    {
        left,
        right
    }

    /// <summary>
    /// When the counter goes back to its MinValue; none never.
    /// </summary>
    public enum ClearType
    {
        none,
        day,
        month,
        year
    }

    public enum SystemValue
    {
        deptid,
        userid
    }

    /// <summary>
    /// Biz: a rule applied to departments; Module: a rule applied to a module (namespace).
    /// </summary>
    public enum ApplyMode
    {
        Biz,
        Module
    }
}
