/*
 * Mutable struct grouping a name with key, IV and MAC key byte arrays. Copies of the struct share
 * the same arrays.
 */
namespace scuxq
{
    internal struct KeyMaterial
    {
        public string Name;

        public byte[] Key;

        public byte[] IV;

        public byte[] MacKey;
    }
}
