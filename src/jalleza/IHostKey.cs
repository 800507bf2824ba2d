/*
 * Describes a key object built on Rebex SSH types: it reports its SshHostKeyAlgorithm, a
 * Certificate, an SshFingerprint, an int and a bool, and returns byte arrays from byte, string or
 * no input.
 */
using Rebex.Net;
using Rebex.Security.Certificates;

namespace jalleza
{
	internal interface IHostKey
	{
		byte[] jubft(byte[] p0, string p1, bool p2);

		byte[] hkeoa();

		SshHostKeyAlgorithm pcfhp
		{
			 
			get;
			 
		}

		int nduec
		{
			 
			get;
			 
		}

		Rebex.Security.Certificates.Certificate bsite
		{
			 
			get;
			 
		}

		SshFingerprint awqbe
		{
			 
			get;
			 
		}

		byte[] tyzsd(string p0);

		bool yygao
		{
			 
			get;
			 
		}
	}
}
