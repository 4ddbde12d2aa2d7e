using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Calls a generic method whose type arguments are known only at run time, as "Type, Assembly"
    /// names. The method is found by name on declaringType, public or not. A static method takes
    /// all the given arguments; an instance method is called on the first one and takes the rest.
    /// An exception thrown by the method is rethrown as it is, not wrapped.
    /// </summary>
    public static class MethodHelper
    {
        public static TResult CallDynamicFunc<T1, T2, T3, TResult>(string typeName, Type declaringType, string methodName, T1 arg1, T2 arg2, T3 arg3)
        {
            return (TResult)Call(new[] { typeName }, declaringType, methodName,
                new[] { typeof(T1), typeof(T2), typeof(T3) }, new object[] { arg1, arg2, arg3 });
        }

        public static TResult CallDynamicFunc<T1, T2, T3, T4, TResult>(string typeName, Type declaringType, string methodName, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
        {
            return (TResult)Call(new[] { typeName }, declaringType, methodName,
                new[] { typeof(T1), typeof(T2), typeof(T3), typeof(T4) }, new object[] { arg1, arg2, arg3, arg4 });
        }

        public static TResult CallDynamicFunc<T1, T2, T3, T4, TResult>(string typeName1, string typeName2, Type declaringType, string methodName, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
        {
            return (TResult)Call(new[] { typeName1, typeName2 }, declaringType, methodName,
                new[] { typeof(T1), typeof(T2), typeof(T3), typeof(T4) }, new object[] { arg1, arg2, arg3, arg4 });
        }

        public static void CallDynamicAction<T1, T2>(string typeName, Type declaringType, string methodName, T1 arg1, T2 arg2)
        {
            Call(new[] { typeName }, declaringType, methodName,
                new[] { typeof(T1), typeof(T2) }, new object[] { arg1, arg2 });
        }

        public static void CallDynamicAction<T1, T2, T3>(string typeName1, string typeName2, Type declaringType, string methodName, T1 arg1, T2 arg2, T3 arg3)
        {
            Call(new[] { typeName1, typeName2 }, declaringType, methodName,
                new[] { typeof(T1), typeof(T2), typeof(T3) }, new object[] { arg1, arg2, arg3 });
        }

        /// <summary>
        /// An empty ObservableList of the row type, as an IList.
        /// </summary>
        public static IList CreateObservableListSource(Type rowType)
        {
            return (IList)TypeHelper.CreateGenericList(typeof(ObservableList<>), rowType);
        }

        private static object Call(string[] typeNames, Type declaringType, string methodName, Type[] argTypes, object[] args)
        {
            Type[] typeArguments = typeNames.Select(TypeHelper.GetType).ToArray();

            var candidates = declaringType
                .GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance)
                .Where(m => m.Name == methodName && m.IsGenericMethodDefinition && m.GetGenericArguments().Length == typeArguments.Length)
                .ToList();

            // A static method taking every argument wins over an instance method called on the
            // first one.
            MethodInfo method = candidates.FirstOrDefault(m => m.IsStatic && Matches(m, argTypes));
            object target = null;
            object[] callArgs = args;

            if (method == null)
            {
                Type[] restTypes = argTypes.Skip(1).ToArray();
                method = candidates.FirstOrDefault(m => !m.IsStatic && Matches(m, restTypes));
                target = args[0];
                callArgs = args.Skip(1).ToArray();
            }

            if (method == null)
            {
                throw new MissingMethodException(declaringType.FullName, methodName);
            }

            try
            {
                return method.MakeGenericMethod(typeArguments).Invoke(target, callArgs);
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        private static bool Matches(MethodInfo method, Type[] argTypes)
        {
            ParameterInfo[] parameters = method.GetParameters();
            if (parameters.Length != argTypes.Length)
            {
                return false;
            }

            for (int i = 0; i < parameters.Length; i++)
            {
                Type parameterType = parameters[i].ParameterType;
                if (parameterType.ContainsGenericParameters)
                {
                    continue;
                }
                if (!parameterType.IsAssignableFrom(argTypes[i]))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
