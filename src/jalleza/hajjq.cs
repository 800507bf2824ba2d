/*
 * Disposable holder of a wylfr and two holxl<byte> values, with ubsfi returning an SshBuffer.
 */
using System;

namespace jalleza
{
	internal interface hajjq : IDisposable
	{
		wylfr zmgky
		{
			 
			get;
			 
		}

		SshBuffer ubsfi();

		holxl<byte> brmcd
		{
			 
			get;
			 
		}

		holxl<byte> yycaq
		{
			 
			get;
			 
		}
	}
}
