/*
 * Extends mptav; for a StandardCipherSuite and a jajxj it returns iufal or nuecu objects, each
 * kind with and without an extra lnmqt.
 */
using System;
using Rebex.Net.Tls13;

namespace jalleza
{
	internal interface hirot : mptav, IDisposable
	{
		iufal hafgv(StandardCipherSuite p0, jajxj p1, lnmqt p2);

		iufal ohwcv(StandardCipherSuite p0, jajxj p1);

		nuecu shinz(StandardCipherSuite p0, jajxj p1, lnmqt p2);

		nuecu ykoqt(StandardCipherSuite p0, jajxj p1);
	}
}
