using QuadaLia;

namespace QuadaLia.DirectX.D3D11
{
	/// <summary>
	/// Defines how to feed vertex data that is laid out in memory into the
	/// input-assembler stage.
	/// </summary>
	public class InputLayout : DeviceChild
	{
		#region Constructors

		/// <summary>
		/// The native pointer is handed to DeviceChild, which takes ownership of it.
		/// </summary>
		internal unsafe InputLayout(ID3D11InputLayout* native)
			: base((ID3D11DeviceChild*)native)
		{
		}

		#endregion

		#region Properties

		internal new unsafe ID3D11InputLayout* Native
		{
			// The base pointer is cast back to the derived interface type, and this only holds
			// because the constructor accepted an ID3D11InputLayout.
			get { return (ID3D11InputLayout*)((ComObject)this).Native; }
		}

		#endregion
	}
}
