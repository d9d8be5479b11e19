/*
 * A base type between Resource and specific textures; both of its constructors only forward to
 * Resource.
 */
namespace QuadaLia.DirectX.D3D11
{
    public unsafe class Texture : Resource
    {
        protected Texture()
        {
        }

        internal Texture(ID3D11Resource* native)
            : base(native)
        {
        }
    }
}
