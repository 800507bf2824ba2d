/*
 * Int enum in three runs, 1 to 23, 101 to 105, and 200 to 201; zero is unnamed.
 */
namespace jalleza
{
	internal enum gmgnm
	{
		cydbn = 1,
		rftrw,
		qcchm,
		tpact,
		dhwje,
		oshtk,
		cnxhu,
		pmtre,
		flqir,
		qyilc,
		akfrw,
		qtasi,
		dsywc,
		ckcwk,
		zdkmm,
		nryre,
		kqokw,
		bmosz,
		gqahf,
		ddcyd,
		kfsnh,
		zpblh,
		kvdxx,
		xntkz = 101,
		jkkmk,
		bocar,
		ydmcn,
		lrvtp,
		egovx = 200,
		wmzqo
	}
}
