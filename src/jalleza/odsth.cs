/*
 * Runs NTLM authentication through NTLM flag and message types that are loaded by reflection at
 * run time, not referenced at compile time. ncsgf loads them from the Mono.Security assembly, and
 * jzodd takes them from the caller. Create then picks one of two subclasses, depending on which
 * Type3Message constructor is present. The base constructor normalizes the credentials. hmjwr is
 * the public step method; it wraps the subclass's whbvx, and the subclass uses the protected
 * helpers to construct objects and to get and set properties by name.
 */
using System;
using System.Reflection;
using Rebex;

namespace jalleza
{
	internal abstract class odsth : IDisposable
	{
		private Type flagsType;

		private Type type1MessageType;

		private Type type2MessageType;

		private Type type3MessageType;

		private string userName;

		private string userDomain;

		private string password;

		protected Type npayi { get => flagsType; private set => flagsType = value; }

		protected Type booev { get => type1MessageType; private set => type1MessageType = value; }

		protected Type wzhbz { get => type2MessageType; private set => type2MessageType = value; }

		protected Type qyeat { get => type3MessageType; private set => type3MessageType = value; }

		protected string zuyui { get => userName; private set => userName = value; }

		protected string orjnv { get => userDomain; private set => userDomain = value; }

		protected string nnjam { get => password; private set => password = value; }

		public static odsth jzodd(Type[] types, string userName, string password, string userDomain)
		{
			// The array must hold at least four types, in the order flags, Type1, Type2, Type3.
			return Create(userName, password, userDomain, types[0], types[1], types[2], types[3]);
		}

		public static odsth ncsgf(string userName, string password, string userDomain)
		{
			Type type;
			Type type2;
			Type type3;
			Type type4;
			// Any failure while loading the assembly yields null. GetType returns null for a name
			// it cannot find, and Create also turns that into null.
			try
			{
				Assembly assembly = Assembly.Load(new AssemblyName("Mono.Security, Version=2.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756"));
				type = assembly.GetType("Mono.Security.Protocol.Ntlm.NtlmFlags");
				type2 = assembly.GetType("Mono.Security.Protocol.Ntlm.Type1Message");
				type3 = assembly.GetType("Mono.Security.Protocol.Ntlm.Type2Message");
				type4 = assembly.GetType("Mono.Security.Protocol.Ntlm.Type3Message");
			}
			catch
			{
				return null;
			}
			return Create(userName, password, userDomain, type, type2, type3, type4);
		}

		private static odsth Create(string userName, string password, string userDomain, Type flagsType, Type type1MessageType, Type type2MessageType, Type type3MessageType)
		{
			if (flagsType == null || type1MessageType == null || type2MessageType == null || type3MessageType == null)
			{
				return null;
			}
			// GetConstructor searches only public instance constructors here, so aejef is chosen
			// only when Type3Message has a public constructor taking exactly one Type2Message;
			// otherwise zabsl is used.
			if (type3MessageType.GetConstructor(new Type[1] { type2MessageType }) != null)
			{
				return new aejef(userName, password, userDomain, flagsType, type1MessageType, type2MessageType, type3MessageType);
			}
			return new zabsl(userName, password, userDomain, flagsType, type1MessageType, type2MessageType, type3MessageType);
		}

		public odsth(string userName, string password, string userDomain, Type flagsType, Type type1MessageType, Type type2MessageType, Type type3MessageType)
		{
			npayi = flagsType;
			booev = type1MessageType;
			wzhbz = type2MessageType;
			qyeat = type3MessageType;
			// userName must not be null. A backslash is searched for first, and a forward slash
			// only if there is none. For example, "CORP\alice" gives domain "CORP" and user
			// "alice", replacing any userDomain argument.
			int num = userName.IndexOf('\\');
			if (num < 0)
			{
				num = userName.IndexOf('/');
			}
			if (num >= 0)
			{
				userDomain = userName.Substring(0, num);
				userName = userName.Substring(num + 1);
			}
			// A null or empty password and a null domain become "", so the subclasses never see
			// null for either.
			if (password == null || password.Length == 0)
			{
				password = "";
			}
			if (userDomain == null)
			{
				userDomain = "";
			}
			zuyui = userName;
			orjnv = userDomain;
			nnjam = password;
		}

		public byte[] hmjwr(byte[] data, out bool finished)
		{
			try
			{
				// Methods invoked through reflection wrap their exceptions in
				// TargetInvocationException. These are turned into NotSupportedException, and the
				// original is kept as the inner exception.
				return whbvx(data, out finished);
			}
			catch (TargetInvocationException ex)
			{
				throw new NotSupportedException("Unable to perform NTLM authentication on this platform.", ex);
			}
		}

		protected abstract byte[] whbvx(byte[] data, out bool finished);

		protected object rfzva(Type type, params object[] args)
		{
			// An empty argument list is passed as null, so Activator uses the parameterless
			// constructor.
			if (args == null || args.Length == 0)
			{
				args = null;
			}
			return Activator.CreateInstance(type, args);
		}

		protected void vyhud(object target, string propertyName, object value)
		{
			// The setter finds public and non-public instance properties, but oylos below finds
			// public properties only. A missing property raises NotSupportedException in both
			// cases.
			PropertyInfo property = target.GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (property == null)
			{
				throw new NotSupportedException("Unable to perform NTLM authentication on this platform.");
			}
			property.SetValue(target, value, null);
		}

		protected object oylos(object target, string propertyName)
		{
			PropertyInfo property = target.GetType().GetProperty(propertyName);
			if (property == null)
			{
				throw new NotSupportedException("Unable to perform NTLM authentication on this platform.");
			}
			return property.GetValue(target, null);
		}

		public void Dispose()
		{
		}
	}
}
