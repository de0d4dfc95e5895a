using System;
using System.Linq.Expressions;
using System.Reflection;

namespace EventsPlus
{
	public enum InfoType
	{
		Field,
		Property,
		Method
	}
	
	public static class Utility
	{
		/// <summary>
		/// Reads the member string a RawRequest keeps in _targetMethod. Its plain form is
		/// "kind:name" or "kind:name:type,type,...":
		///   kind  - field, property or method;
		///   name  - the member's name on the target;
		///   types - a method's parameter types in order, by full name (System.Int32, System.Single,
		///           UnityEngine.Vector3), found in the loaded assemblies. Left out for fields,
		///           properties and methods without parameters.
		/// For example "method:Move:System.Int32,System.Single", "field:score", "property:Label".
		/// Returns false when the string is empty, the kind is not one of the three, the name is
		/// missing or a type is not found.
		/// </summary>
		public static bool ReadReflectionData (string tData, out InfoType tInfoType, out string tName, out Type[] tParameterTypes)
		{
			tInfoType = InfoType.Field;
			tName = null;
			tParameterTypes = null;
			
			var lParts = string.IsNullOrEmpty (tData) ? null : tData.Split (':');
			if (lParts == null || lParts.Length < 2 || lParts.Length > 3 || lParts [1].Length == 0) {
				return false;
			}
			
			switch (lParts [0]) {
			case "field":
				tInfoType = InfoType.Field;
				break;
			case "property":
				tInfoType = InfoType.Property;
				break;
			case "method":
				tInfoType = InfoType.Method;
				break;
			default:
				return false;
			}
			
			var lTypeNames = lParts.Length == 3 && lParts [2].Length > 0 ? lParts [2].Split (',') : new string[0];
			var lTypes = new Type[lTypeNames.Length];
			
			for (int i = 0; i < lTypeNames.Length; ++i) {
				lTypes [i] = FindType (lTypeNames [i].Trim ());
				
				if (lTypes [i] == null) {
					return false;
				}
			}
			
			tName = lParts [1];
			tParameterTypes = lTypes;
			return true;
		}
		
		private static Type FindType (string tName)
		{
			var lType = Type.GetType (tName);
			var lAssemblies = AppDomain.CurrentDomain.GetAssemblies ();
			
			for (int i = 0; lType == null && i < lAssemblies.Length; ++i) {
				lType = lAssemblies [i].GetType (tName);
			}
			
			return lType;
		}
		
		/// <summary>
		/// An Action&lt;field type&gt; that sets the field on tTarget; null without a field.
		/// </summary>
		public static Delegate CreateDelegate (object tTarget, FieldInfo tFieldInfo)
		{
			if (tFieldInfo == null || tFieldInfo.IsLiteral) {
				return null;
			}
			
			var lValue = Expression.Parameter (tFieldInfo.FieldType);
			var lField = Expression.Field (tFieldInfo.IsStatic ? null : Expression.Constant (tTarget), tFieldInfo);
			
			return Expression.Lambda (Expression.GetActionType (tFieldInfo.FieldType), Expression.Assign (lField, lValue), lValue).Compile ();
		}
		
		/// <summary>
		/// An Action&lt;property type&gt; that calls the property's setter on tTarget; null without a
		/// property or a public setter.
		/// </summary>
		public static Delegate CreateDelegate (object tTarget, PropertyInfo tPropertyInfo)
		{
			var lSetter = tPropertyInfo == null ? null : tPropertyInfo.GetSetMethod ();
			
			return lSetter == null ? null : CreateActionDelegate (tTarget, lSetter, new Type[] { tPropertyInfo.PropertyType });
		}
		
		/// <summary>
		/// Binds the method with tCreateAction when it returns nothing and with tCreateFunc when it
		/// returns a value; either way the result is an Action over tParameterTypes. Null without a
		/// method.
		/// </summary>
		public static Delegate CreateDelegate (object tTarget, MethodInfo tMethodInfo, Type[] tParameterTypes, Func<object, MethodInfo, Type[], Delegate> tCreateAction, Func<object, MethodInfo, Type[], Delegate> tCreateFunc)
		{
			if (tMethodInfo == null) {
				return null;
			}
			
			return tMethodInfo.ReturnType == typeof (void) ? tCreateAction (tTarget, tMethodInfo, tParameterTypes) : tCreateFunc (tTarget, tMethodInfo, tParameterTypes);
		}
		
		public static Delegate CreateActionDelegate (object tTarget, MethodInfo tMethodInfo, Type[] tParameterTypes)
		{
			return Delegate.CreateDelegate (Expression.GetActionType (tParameterTypes ?? new Type[0]), tMethodInfo.IsStatic ? null : tTarget, tMethodInfo, false);
		}
		
		/// <summary>
		/// Wraps a method that returns a value in an Action that calls it and drops the result.
		/// </summary>
		public static Delegate CreateFuncDelegate (object tTarget, MethodInfo tMethodInfo, Type[] tParameterTypes)
		{
			var lTypes = tParameterTypes ?? new Type[0];
			var lParameters = new ParameterExpression[lTypes.Length];
			
			for (int i = 0; i < lTypes.Length; ++i) {
				lParameters [i] = Expression.Parameter (lTypes [i]);
			}
			
			var lCall = Expression.Call (tMethodInfo.IsStatic ? null : Expression.Constant (tTarget), tMethodInfo, lParameters);
			
			return Expression.Lambda (Expression.GetActionType (lTypes), lCall, lParameters).Compile ();
		}
	}
}
