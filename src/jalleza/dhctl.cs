/*
 * Host context for shell programs: reads ShellParameter values as type T, exposes int and bool
 * settings, supplies an IPathFileSystem and an Encoding, runs a command line through nnqfc, and
 * takes errors and formatted log messages.
 */
using System;
using Rebex.Net;
using Rebex.Net.Tls13;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;

namespace jalleza
{
	internal interface dhctl
	{
		T vpzif<T>(Rebex.Net.Servers.ShellParameter p0, T p1);

		int rjmfq { get; }

		int cmssj { get; }

		int wangf { get; }

		int hqjpg { get; }

		int vsywd { get; }

		bool iyfww { get; }

		IPathFileSystem qwsrf();

		string gmgms();

		object bzltb { get; }

		string vjdli { get; }

		/// <summary>
		/// Both out values must be assigned by any implementation before it returns, even when the
		/// result is false.
		/// </summary>
		bool nnqfc(ShellContext p0, IShellProgramConsole p1, string p2, CommandLine p3, out int p4, out mguqm p5);

		System.Text.Encoding nhdrp();

		void paeeq(mcoqb p0, Exception p1);
        void edlpt(Rebex.LogLevel p0, string p1, params object[] p2);
	}
}
