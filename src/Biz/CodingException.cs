using System;

namespace VALRELIO.Services.Coding.Biz
{
    /// <summary>
    /// 编码异常: Code is an error code such as "000003$CAN_FIND_CODING_RULE", Arguments what it names.
    /// </summary>
    public class CodingException : Exception
    {
        public string Code { get; private set; }

        public object[] Arguments { get; private set; }

        public CodingException(string code)
            : this(code, new object[0])
        {
        }

        public CodingException(string code, object[] arguments)
            : base(arguments.Length == 0 ? code : code + ": " + string.Join(", ", arguments))
        {
            Code = code;
            Arguments = arguments;
        }
    }
}
