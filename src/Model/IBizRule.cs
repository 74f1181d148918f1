using VALRELIO.Services.Coding.Entities;
using VALRELIO.Runtime.DataObject.Entity;
using VALRELIO.Runtime.Common.Context;

namespace VALRELIO.Services.Coding.Engine.Model
{
	/// <summary>
	/// 业务规则接口
	/// </summary>
	internal interface IBizRule
	{
		/// <summary>
		/// 填充业务规则实体类
		/// </summary>
		/// <param name="rule">未填充值的业务规则实体</param>
		/// <param name="entityInstance">实体实例</param>
		/// <param name="context">上下文</param>
		void FillData(CodingRule rule, BaseEntity entityInstance, SessionContext context);

		/// <summary>
		/// 获取业务对象编码值
		/// </summary>
		/// <returns>生成的业务对象编码</returns>
		string GetCoding();
	}
}
