/*
 * Parses a single-function expression, GetExtension("name") or GetAttribute("name"), into a
 * handler and its quoted argument, then applies that handler to an entity. The static table maps
 * each whole-expression regex to a Tool method. The constructor picks the matching handler, and
 * GetExpressionValue calls it or throws when no pattern matched.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using VALRELIO.Runtime.DataObject.Entity;
using VALRELIO.Services.Coding.Biz;

namespace VALRELIO.Services.Coding.Engine.Utils
{
    class ExpressionEvaluator
    {
        /// <summary>
        /// 表达式单值类型的代理
        /// </summary>
        /// <param name="param"></param>
        /// <param name="entityInstance"></param>
        /// <returns></returns>
        private delegate object ExpressionSingleParamHandler(string param, BaseEntity entityInstance);

        /// <summary>
        /// 编码段表达式
        /// </summary>
        string expression;

        /// <summary>
        /// 表达式参数
        /// </summary>
        string firstParam;

        /// <summary>
        /// 表达式处理函数
        /// </summary>
        ExpressionSingleParamHandler handler;

        /// <summary>
        /// 表达式类型
        /// </summary>
        static Dictionary<string, ExpressionSingleParamHandler> handlers = new Dictionary<string, ExpressionSingleParamHandler>();

        /// <summary>
        /// 增加所有函数
        /// </summary>
        static ExpressionEvaluator()
        {
            //处理实体类扩展字段 格式GetExtension("属性代码") 例如 FREE_FIELD01
            handlers.Add("^GetExtension\\(\"\\w+\"\\)$", Tool.GetEntityExtension);

            //处理实体类属性路径格式      
            handlers.Add("^GetAttribute\\(\"\\w+\"\\)$", Tool.GetAttributeValue);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="expression"></param>
        public ExpressionEvaluator(string expression)
        {
            this.expression = expression;

            //找到表达式类型
            foreach (KeyValuePair<string, ExpressionSingleParamHandler> pair in handlers)
            {
                // Both patterns are anchored and begin with different names, so at most one can
                // match. \w+ limits the argument to letters, digits and underscores, with no dots.
                Regex valueRegex = new Regex(pair.Key);
                Match valueMatch = valueRegex.Match(expression);

                if (valueMatch.Success)
                {
                    handler = pair.Value;
                    // Keeps the text between the first and last quote. Example:
                    // GetAttribute("Code") gives Code.
                    firstParam = expression.Remove(expression.LastIndexOf("\"")).Remove(0, expression.IndexOf("\"") + 1);
                    break;
                }            
            }
        }

        /// <summary>
        /// 取表达式的值
        /// </summary>
        /// <param name="entityInstance"></param>
        /// <returns></returns>
        public string GetExpressionValue(BaseEntity entityInstance)
        {
            // Raised on use, not in the constructor, so an invalid expression fails only when a
            // code is generated.
            if (handler == null)
            {
                throw new CodingException("000006$ExpressionInvalid", new object[] { expression });
            }

            object value = handler(firstParam, entityInstance);
            if (value != null)
            {
                return value.ToString();
            }
            // A null handler result becomes an empty string, not null.
            return string.Empty;
        }
    }
}
