/*
 * Single DisposeAsync method returning a Task, inherited by jghxm, khlbj and eimhb.
 */
using System.Threading.Tasks;

namespace jalleza
{
	internal interface jkwqb
	{
		Task DisposeAsync();
	}
}
