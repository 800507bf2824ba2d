using System;
using System.Reflection;
using System.Linq.Expressions;
using System.Security;

namespace jalleza
{
	/// <summary>
	/// Rethrows exceptions with their stack trace kept and reads HResult by binding to runtime
	/// members through reflection. Any member that is not found falls back to a no-op or a default.
	/// </summary>
	internal static class pfrsd
	{
		private static readonly MethodInfo hresultGetter;
		private static readonly MethodInfo isImmutableAgileExceptionMethod;
		private static readonly MethodInfo prepareForRethrowMethod;
		private static readonly Func<Exception, int> getHResult;
		private static readonly ParameterExpression exceptionParameter;
		private static readonly Func<Exception, bool> isImmutableAgile;
		private static readonly Action<Exception> prepareForRethrow;

		static pfrsd()
		{
			// Tries non-public first, then public, since the getter's visibility differs between
			// runtime versions.
			MethodInfo getter = GetPropertyGetter("HResult", BindingFlags.NonPublic | BindingFlags.Instance);
			if (getter == null)
				getter = GetPropertyGetter("HResult", BindingFlags.Public | BindingFlags.Instance);
			hresultGetter = getter;

			isImmutableAgileExceptionMethod = GetExceptionMethod("IsImmutableAgileException", BindingFlags.NonPublic | BindingFlags.Static);

			// The static PrepareForForeignExceptionRaise is preferred, and the instance
			// PrepForRemoting is the fallback.
			MethodInfo prepare = GetExceptionMethod("PrepareForForeignExceptionRaise", BindingFlags.NonPublic | BindingFlags.Static);
			if (prepare == null)
				prepare = GetExceptionMethod("PrepForRemoting", BindingFlags.NonPublic | BindingFlags.Instance);
			prepareForRethrowMethod = prepare;

			exceptionParameter = Expression.Parameter(typeof(Exception), "exception");

			// With dzwip.ujyfi set, members are called through MethodInfo.Invoke instead of
			// compiled expression delegates.
			if (dzwip.ujyfi)
			{
				// A missing getter yields 0 for every exception.
				getHResult = ((hresultGetter == null)
					? new Func<Exception, int>(e => 0)
					: new Func<Exception, int>(e => (int)hresultGetter.Invoke(e, new object[0])));
				// A missing check yields false, so preparation is always attempted.
				isImmutableAgile = ((isImmutableAgileExceptionMethod == null)
					? new Func<Exception, bool>(e => false)
					: new Func<Exception, bool>(e => (bool)isImmutableAgileExceptionMethod.Invoke(null, new object[] { e })));
			}
			else
			{
				getHResult = ((hresultGetter == null)
					? new Func<Exception, int>(e => 0)
					: Expression.Lambda<Func<Exception, int>>(Expression.Call(exceptionParameter, hresultGetter), new ParameterExpression[] { exceptionParameter }).Compile());
				isImmutableAgile = ((isImmutableAgileExceptionMethod == null)
					? new Func<Exception, bool>(e => false)
					: (isImmutableAgileExceptionMethod.IsStatic
						? Expression.Lambda<Func<Exception, bool>>(Expression.Call(isImmutableAgileExceptionMethod, exceptionParameter), new ParameterExpression[] { exceptionParameter }).Compile()
						: Expression.Lambda<Func<Exception, bool>>(Expression.Call(exceptionParameter, isImmutableAgileExceptionMethod), new ParameterExpression[] { exceptionParameter }).Compile()));
			}

			if (dzwip.ujyfi)
			{
				prepareForRethrow = ((prepareForRethrowMethod == null)
					? new Action<Exception>(e => { })
					: new Action<Exception>(e => prepareForRethrowMethod.Invoke(null, null)));
			}
			else
			{
				// A static prepare method takes no arguments; the exception parameter exists only
				// to fit Action<Exception>.
				prepareForRethrow = ((prepareForRethrowMethod == null)
					? new Action<Exception>(e => { })
					: (prepareForRethrowMethod.IsStatic
						? Expression.Lambda<Action<Exception>>(Expression.Call(prepareForRethrowMethod, new Expression[0]), new ParameterExpression[] { exceptionParameter }).Compile()
						: Expression.Lambda<Action<Exception>>(Expression.Call(exceptionParameter, prepareForRethrowMethod), new ParameterExpression[] { exceptionParameter }).Compile()));
			}
		}

		/// <summary>
		/// Never returns normally; it always throws p0.
		/// </summary>
		public static void ubmax(this Exception p0)
		{
			Rethrow(p0);
		}

		public static int ibedl(this Exception p0)
		{
			return GetHResult(p0);
		}

		[SecuritySafeCritical]
		private static void Rethrow(Exception exception)
		{
			// Preparing lets the throw below keep the existing stack trace instead of replacing
			// it. Immutable agile exceptions are thrown unmodified.
			if (!IsImmutableAgile(exception))
				PrepareForRethrow(exception);
			throw exception;
		}

		private static MethodInfo GetPropertyGetter(string name, BindingFlags flags)
		{
			try
			{
				var property = typeof(Exception).GetProperty(name, flags);
				if (property == null)
					return null;

				var getter = property.GetGetMethod(false);
				if (getter == null)
					getter = property.GetGetMethod(true);

				return getter;
			}
			catch
			{
				// Reflection errors count as not found.
				return null;
			}
		}

		private static MethodInfo GetExceptionMethod(string name, BindingFlags flags)
		{
			try
			{
				return typeof(Exception).GetMethod(name, flags);
			}
			catch
			{
				return null;
			}
		}

		private static int GetHResult(Exception exception)
		{
			return getHResult.Invoke(exception);
		}

		private static bool IsImmutableAgile(Exception exception)
		{
			return isImmutableAgile.Invoke(exception);
		}

		private static void PrepareForRethrow(Exception exception)
		{
			try
			{
				// Failures are swallowed so the original exception is still thrown.
				prepareForRethrow.Invoke(exception);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Always throws. p0 is the parameter name and p1 the actual value, which also feeds the
		/// message.
		/// </summary>
		public static void hlcvo(string p0, object p1, string p2)
		{
			throw new ArgumentOutOfRangeException(p0, p1, apdrl.kmceu(p2, p1));
		}
	}
}
