/*
 * Produces the running-number part of a code. Counters live in SequenceInstance rows keyed by
 * section ID and entity type. When the section names an attribute path, the instance's attribute
 * value is also part of the key, so each distinct value counts separately. GetCoding finds or
 * creates the row, resets it when its clear period has passed, and takes NextValue and stores the
 * advanced value. All of this runs under one lock shared by every SequenceSection in the process.
 * The number is then written as digits or Chinese characters and padded to the set length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VALRELIO.Services.Coding.Entities;
using VALRELIO.Runtime.DataObject.Entity;
using VALRELIO.Services.Coding.Engine.Model;
using VALRELIO.Runtime.Common.Context;
using VALRELIO.Runtime.Biz.Query;
using VALRELIO.Services.Coding.Biz;
using VALRELIO.Runtime.Biz.Service;
using VALRELIO.Services.Coding.Services;

namespace VALRELIO.Services.Coding.Engine.Model
{
    /// <summary>
    /// 流水号编码段
    /// </summary>
    class SequenceSection: BizSection
    {
        /// <summary>
        /// 序列大小写
        /// </summary>
        SequenceType sequenceType;

        /// <summary>
        /// 序列依据属性路径
        /// </summary>
        string sequenceAttributeFullPath;

        /// <summary>
        /// 位数
        /// </summary>
        int length;

        /// <summary>
        /// 最小值
        /// </summary>
        long minValue;

        /// <summary>
        /// 自增步长
        /// </summary>
        int stepValue;

        /// <summary>
        /// 占位类型
        /// </summary>
        PlaceholderType placeholderType;

        /// <summary>
        /// 占位符
        /// </summary>
        string placeholder;

        /// <summary>
        /// 清零类型
        /// </summary>
        ClearType clearType;

        /// <summary>
        /// 是否存在属性
        /// </summary>
        bool hasAttribute;

        /// <summary>
        /// 服务对象
        /// </summary>
        ISequenceInstanceService service;

        /// <summary>
        /// Settings are copied once per fill; hasAttribute is derived from the path, so the row
        /// lookup and any new row use the same key shape.
        /// </summary>
        protected override void FillData()
        {
            sequenceType = section.SequenceType;
            sequenceAttributeFullPath = section.SequenceAttributeFullPath;
            length = section.Length;
            minValue = section.MinValue;
            stepValue = section.StepValue;
            placeholder = section.Placeholder;
            placeholderType = section.PlaceholderType;
            clearType = section.ClearType;
            hasAttribute = !string.IsNullOrEmpty(section.SequenceAttributeFullPath);
            // This one service instance serves every lookup, insert and save below.
            service = ServiceFactory.GetService<ISequenceInstanceService>();
        }

        /// <summary>
        /// 获取编码段的具体编码
        /// </summary>
        /// <returns></returns>
        public override string GetCoding()
        {
            object value = null;
            if (hasAttribute)
            {
                value = Utils.Tool.GetAttributeValue(sequenceAttributeFullPath, entityInstance);
            }

            // A null attribute value stays null and is matched as AttributeValue IS NULL, so all
            // entities lacking the value share one counter.
            string stringValue = value == null ? null : value.ToString();

            // The lock covers the lookup, any reset and the advance together; only the conversion
            // to text runs outside it.
            long sequenceValue = 0;

            //锁
            lock (sequenceLock)
            {
                //从数据库中获取子序列实例
                SequenceInstance instance = SelectInstance(section.SectionId, stringValue);

                //从数据库中获取子序列当前值
                sequenceValue = GetSequenceValue(instance);
            }

            //根据子序列当前值获取编码
            return GetSequenceCoding(sequenceValue);
        }

        /// <summary>
        /// Both branches filter on section, HasAttribute and entity type; only the attribute branch
        /// also keys on AttributeValue.
        /// </summary>
        private SequenceInstance SelectInstance(long sectionId, string attributeValue)
        {
            SequenceInstance instance = null;
            Filter filter = null;

            Criteria criteria = new Criteria();
            if (hasAttribute)
            {
                filter = Filter.Equal("RelSectionId", sectionId)
                            & Filter.Equal("HasAttribute", hasAttribute)
                            & Filter.Equal("EntityName", entityInstance.GetTypeName());

                if (attributeValue == null)
                {
                    filter = filter & Filter.IsNull("AttributeValue");
                }
                else
                {
                    filter = filter & Filter.Equal("AttributeValue", attributeValue);
                }
            }
            else
            {
                filter = Filter.Equal("RelSectionId", sectionId) 
                            & Filter.Equal("HasAttribute", hasAttribute)
                            & Filter.Equal("EntityName", entityInstance.GetTypeName());
            }

            criteria.SetFilter(filter);
            // If several rows match, the first one returned is used.
            IList<SequenceInstance> instances = service.GetEntityList(criteria);

            //如果存在 
            if (instances != null && instances.Count > 0)
            {
                // An existing row is checked for a period reset before its value is taken.
                instance = instances[0];

                //检查并清零
                CheckClearInstance(instance);
            }
            //如果不存在 增加新的实例
            else
            {
                // A new row starts at minValue with CreateTime set to now, so it needs no reset
                // check.
                instance = AddInstance(attributeValue);
            }
            return instance;
        }

        /// <summary>
        /// 增加新的实例
        /// </summary>
        /// <returns></returns>
        private SequenceInstance AddInstance(string attributeValue)
        {
            // The row is inserted, and the method returns it loaded again by the ID that
            // InsertEntity gives back.
            SequenceInstance instance = new SequenceInstance();
            instance.AttributeValue = attributeValue;
            instance.CreateTime = DateTime.Now;
            //创建时间
            instance.HasAttribute = hasAttribute;//赋值标志
            instance.NextValue = minValue;//下一个值
            instance.RelSectionId = section.SectionId;//对应编码段ID
            instance.EntityName = entityInstance.GetTypeName();            
            long instanceID = service.InsertEntity(instance);
            instance = service.GetEntity(instanceID);

            return instance;
        }

        /// <summary>
        /// 检查并执行清零操作
        /// </summary>
        /// <param name="instance"></param>
        private void CheckClearInstance(SequenceInstance instance)
        {
            bool isClear = false;

            // CreateTime marks the start of the current period. day compares year and day of year,
            // month compares year and month, and year compares year only; any other ClearType
            // never resets. Example: monthly, created in month 3, now in month 4, gives a reset.
            DateTime createTime = instance.CreateTime;
            DateTime currTime = DateTime.Now;
            if (clearType == ClearType.day)
            {
                isClear = (createTime.Year != currTime.Year || createTime.DayOfYear != currTime.DayOfYear);
            }
            else if (clearType == ClearType.month)
            {
                isClear = (createTime.Year != currTime.Year || createTime.Month != currTime.Month);
            }
            else if (clearType == ClearType.year)
            {
                isClear = (createTime.Year != currTime.Year);
            }

            if (!isClear) return;

            //清零并保存
            instance.NextValue = minValue;
            // CreateTime moves to now, so the next period is measured from this reset.
            instance.CreateTime = currTime;
            instance.ModifyTime = currTime;
            // Saved at once; GetSequenceValue then advances the row and saves it again.
            service.SaveChanges(instance);
        }

        /// <summary>
        /// 根据序列号实例获取当前值
        /// </summary>
        /// <param name="instance"></param>
        /// <returns></returns>
        private long GetSequenceValue(SequenceInstance instance)
        {
            //编码中使用的值
            long result =  instance.NextValue;

            //用于计算下个值
            long nextTemp = result + stepValue;

            //如果下个值超过最大位数
            if (nextTemp.ToString().Length > length)
            {
                // The caller gets the current NextValue. The stored value moves on by stepValue
                // unless the result would need more than length characters, in which case it wraps
                // to minValue. Example: length 3, step 1, min 1 and NextValue 999 returns 999;
                // 1000 has 4 digits, so NextValue becomes 1.
                instance.NextValue = minValue;
            }
            else
            {
                instance.NextValue = nextTemp;
            }

            //重新保存
            instance.ModifyTime = DateTime.Now;
            service.SaveChanges(instance);
            return result;

        }


        /// <summary>
        /// 获取编码
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private string GetSequenceCoding(long value)
        {
            // Conversion comes before padding, so padding counts the characters of the converted
            // text.
            StringBuilder sb = ConvertDigit(value);

            //处理Placeholder
            return DealPlaceholder(sb);
        }

        /// <summary>
        /// 数值转换
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private StringBuilder ConvertDigit(long value)
        {
            StringBuilder sb = new StringBuilder();

            // lowercase writes plain decimal digits. Any other SequenceType maps each digit to one
            // character: financecase uses the second table and the rest use the first. Example:
            // 105 becomes three characters, one per digit.
            if (sequenceType == SequenceType.lowercase)
            {
                sb = new StringBuilder(value.ToString());
            }
            else
            {
                bool changeToFinance = (sequenceType == SequenceType.financecase);
                char[] chineseDigits = { '零', '一', '二', '三', '四', '五', '六', '七', '八', '九' };
                char[] financeDigits = { '零', '壹', '贰', '叁', '肆', '伍', '陆', '柒', '捌', '玖' };

                char[] chars = value.ToString().ToCharArray();
                char[] workingChars = changeToFinance ? financeDigits : chineseDigits;

                for (int i = 0; i <= chars.Length - 1; i++)
                {
                    //0的ASCII是48 所以减48
                    sb.Append(workingChars[chars[i] - 48]);
                }
            }
            return sb;
        }

        /// <summary>
        /// Pads only when the text is shorter than length and the placeholder is exactly one
        /// character; longer text is never cut. Example: "42" with length 5 and placeholder "0"
        /// gives "00042" on the left and "42000" on the right; other PlaceholderType values leave
        /// the text unchanged.
        /// </summary>
        private string DealPlaceholder(StringBuilder sb)
        {
            //位数不够的情况
            if (sb.Length < length && placeholder != null && placeholder.Length == 1)
            {
                //右边填充
                if (placeholderType == PlaceholderType.right)
                {
                    sb.Append(placeholder[0], length - sb.Length);
                }
                //左边填充
                else if (placeholderType == PlaceholderType.left)
                {
                    sb.Insert(0, placeholder[0].ToString(), length - sb.Length);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Static, so one lock object serves every SequenceSection instance and every rule in the
        /// process.
        /// </summary>
        static object sequenceLock = new object();
    }
}
