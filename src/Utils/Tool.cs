/*
 * Static helpers for the coding engine: they read a value along a dotted attribute path of an
 * entity, read an extension value from the entity's metadata, and read the current department and
 * user from the session context read at call time.
 */
using System;
using VALRELIO.Runtime.DataObject.Entity;
using VALRELIO.Runtime.DataObject;
using VALRELIO.Runtime.Common.Context;
using VALRELIO.Services.Coding.Entities;
using VALRELIO.Runtime.Metadata.Engine;
using VALRELIO.Runtime.Metadata.Model.Entity;
using VALRELIO.Runtime.Metadata.Model;
using System.Linq.Expressions;

using VALRELIO.Services.Coding.Biz;
using VALRELIO.Runtime.Biz;
using VALRELIO.Org.Entities;

namespace VALRELIO.Services.Coding.Engine.Utils
{
	/// <summary>
	/// 编码引擎辅助类
	/// </summary>
	public static class Tool
	{
		/// <summary>
		/// 获取属性值，包括关联属性值
		/// </summary>
		/// <param name="attributeFullPath">属性全称路径，例如“Customer.CredtType”</param>
		/// <param name="entityInstance">实体实例</param>
		/// <returns>属性值</returns>
		public static object GetAttributeValue(string attributeFullPath, BaseEntity entityInstance)
		{
			if (entityInstance == null)
			{
				return null;
			}

			// For "Customer.CredtType", the loop casts entityInstance["Customer"] to BaseEntity
			// and returns that entity's "CredtType" value; a path without dots reads one attribute
			// directly.
			string[] allattributes = attributeFullPath.Split('.');

			BaseEntity tempEntity = entityInstance;
			object result = null;
			for (int i = 0; i < allattributes.Length; i++)
			{
				if (i < allattributes.Length - 1)
				{
					// Every segment except the last must resolve to a BaseEntity, because the next
					// step indexes into it.
					tempEntity = (BaseEntity)tempEntity[allattributes[i]];
				}
				else
				{
					result = tempEntity[allattributes[i]];
				}
			}

			return result;
		}

		/// <summary>
		/// 获取实体类扩展属性
		/// </summary>
		/// <param name="name">名称</param>
		/// <param name="entityInstance">实体类</param>
		/// <returns>扩展属性</returns>
		public static object GetEntityExtension(string name, BaseEntity entityInstance)
		{
			// Stays empty when the metadata has no extension data under this name.
			string result = string.Empty;
			//获取实体类型
			IEntityInfo entity = MetadataEngineFactory.Engine.TryGetObject<IEntityInfo>(entityInstance.GetTypeName());
			if (entity.ExtData.HasExtendData(name))
			{
				result = entity.ExtData.GetValue(name);
			}

			return result;
		}

		/// <summary>
		/// 获取当前登录的部门ID
		/// </summary>
		/// <returns>当前登录的部门ID</returns>
		public static long GetCurrentDeptID()
		{
			// 获取当前登录部门
			SessionContext context = DataContextManager.SessionContext;
			// Department data sits in a nested dictionary under "OrgContext"; if it is absent, a
			// CodingException is thrown instead of returning a default ID.
			DataContextDictionary orgContext = ((DataContextDictionary)context).GetValue("OrgContext") as DataContextDictionary;
			if (orgContext == null)
			{
				throw new CodingException("000005$LOGIN_NO_DEPT");
			}

			return Convert.ToInt64(orgContext.GetValue("DeptID"));
		}

		/// <summary>
		/// 获取当前用户Id(编码)
		/// </summary>
		/// <returns>当前登录用户ID(编码)</returns>
		public static string GetCurrentUserID()
		{
			return DataContextManager.SessionContext.UserID;
		}
	}
}
