/*
 * Has only a private constructor, so no code outside this class can create one.
 */
namespace QuadaLia.DirectX.D3D11
{
    public class Shader
    {
        private Shader()
        {
        }
    }
}
