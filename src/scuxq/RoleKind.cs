/*
 * Two roles, 1 and 2; the default of zero matches neither.
 */
namespace scuxq
{
    internal enum RoleKind
    {
        Role1 = 1,

        Role2
    }
}
