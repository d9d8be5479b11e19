namespace QuadaLia.DirectX.D3D11
{
    /// <summary>
    /// Wraps an ID3D11ClassInstance, one HLSL class instance used for dynamic shader linkage.
    /// </summary>
    public unsafe class ClassInstance : DeviceChild
    {
        /// <summary>
        /// Gets a pointer to the native COM interface.
        /// </summary>
        internal new ID3D11ClassInstance* Native
        {
            get
            {
                return (ID3D11ClassInstance*) ((ComObject) this).Native;
            }
        }

        /// <summary>
        /// The pointer passed in is stored without an added reference.
        /// </summary>
        internal ClassInstance(ID3D11ClassInstance* native)
            : base((ID3D11DeviceChild*) native)
        {
        }
    }
}
