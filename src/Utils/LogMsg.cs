/*
 * Formats the start, in-progress and end trace lines of a coding request, each tagged with the
 * request's Guid; the end line also carries the result.
 */
using System;

namespace VALRELIO.Services.Coding.Engine.Utils
{
    public class LogMsg
    {
        public static string Start(Guid logID)
        {
            return string.Format("编码服务请求{0}开始==>", logID);
        }

        public static string End(Guid logID, string coding)
        {
            return string.Format("编码服务请求{0}结束==>{1}", logID, coding);
        }

        public static string Processing(Guid logID)
        {
            return string.Format("编码服务请求{0}进行中==>", logID);
        }
    }
}
