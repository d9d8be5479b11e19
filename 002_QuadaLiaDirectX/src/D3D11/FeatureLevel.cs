namespace QuadaLia.DirectX.D3D11
{
    /// <summary>
    /// Describes the set of features targeted by a Direct3D device.
    /// </summary>
    public enum FeatureLevel : int
    {
        /// <summary>
        /// Each value holds the major version in the high nibble of the second byte and the minor
        /// version below it, so 0xa100 is 10.1.
        /// </summary>
        _11_0 = 0xb000, // Features supported by Direct3D 11.0.
        _10_1 = 0xa100, // Features supported by Direct3D 10.1.
        _10_0 = 0xa000, // Features supported by Direct3D 10.0.
        _9_3 = 0x9300, // Features supported by feature level 9.3.
        _9_2 = 0x9200, // Features supported by feature level 9.2.
        _9_1 = 0x9100, // Features supported by feature level 9.1.
    }
}
