using QuadaLia;
using QuadaLia.DirectX.DXGI;

namespace QuadaLia.DirectX.D3D11
{
    /// <summary>
    /// Describes a single element for the input-assembler stage.
    /// </summary>
    public struct InputElement
    {
        /// <summary>
        /// The fields are laid out in the same order as the constructor parameters, and each one is
        /// a plain value with no validation applied.
        /// </summary>
        private string m_semanticName;
        private int m_semanticIndex;
        private Format m_format;
        private int m_inputSlot;
        private int m_alignedByteOffset;
        private InputClassification m_inputSlotClass;
        private int m_instanceDataStepRate;

        /// <summary>
        /// Initializes a new instance of <see cref="InputElement" />.
        /// </summary>
        /// <param name="semanticName">
        /// The HLSL semantic associated with this element in a shader input-signature.
        /// </param>
        /// <param name="semanticIndex">
        /// The semantic index for the element. A semantic index modifies a semantic,
        /// with an integer index number. A semantic index is only needed in a case where
        /// there is more than one element with the same semantic. For example, a 4x4
        /// matrix would have four components each with the semantic POSITION, but each
        /// has a semantic index incremented by 1; 0 through 3.
        /// </param>
        /// <param name="format">
        /// The data type of the element data.
        /// </param>
        /// <param name="inputSlot">
        /// An integer value that identifies the input-assembler.
        /// </param>
        /// <param name="alignedByteOffset">
        /// Optional. Offset (in bytes) between each element.
        /// </param>
        /// <param name="inputSlotClass">
        /// Identifies the input data class for a single input slot.
        /// </param>
        /// <param name="instanceDataStepRate">
        /// The number of instances to draw using the same per-instance data before advancing
        /// in the buffer by one element. This value must be 0 for an element that contains
        /// per-vertex data (the slot class is set to
        /// <see cref="QuadaLia.DirectX.D3D11.InputClassification.PerVertexData" />).
        /// </param>
        public InputElement(string semanticName, int semanticIndex, Format format,
            int inputSlot, int alignedByteOffset, InputClassification inputSlotClass,
            int instanceDataStepRate)
        {
            // All seven fields have to be assigned here because a struct constructor must set
            // every field before it returns.
            m_semanticName = semanticName;
            m_semanticIndex = semanticIndex;
            m_format = format;
            m_inputSlot = inputSlot;
            m_alignedByteOffset = alignedByteOffset;
            m_inputSlotClass = inputSlotClass;
            // The step rate is stored exactly as given, so a nonzero value passed with
            // PerVertexData is kept and not corrected.
            m_instanceDataStepRate = instanceDataStepRate;
        }

        /// <summary>
        /// Initializes a new instance of <see cref="QuadaLia.DirectX.D3D11.InputElement" />.
        /// </summary>
        /// <param name="semanticName">
        /// The HLSL semantic associated with this element in a shader input-signature.
        /// </param>
        /// <param name="semanticIndex">
        /// The semantic index for the element. A semantic index modifies a semantic,
        /// with an integer index number. A semantic index is only needed in a case where
        /// there is more than one element with the same semantic. For example, a 4x4
        /// matrix would have four components each with the semantic POSITION, but each
        /// has a semantic index incremented by 1; 0 through 3.
        /// </param>
        /// <param name="format">
        /// The data type of the element data.
        /// </param>
        /// <param name="inputSlot">
        /// An integer value that identifies the input-assembler.
        /// </param>
        /// <param name="alignedByteOffset">
        /// Optional. Offset (in bytes) between each element.
        /// </param>
        public InputElement(string semanticName, int semanticIndex, Format format,
            int inputSlot, int alignedByteOffset)
        {
            // This overload describes a per-vertex element, so the slot class and the step rate
            // take fixed values.
            m_semanticName = semanticName;
            m_semanticIndex = semanticIndex;
            m_format = format;
            m_inputSlot = inputSlot;
            m_alignedByteOffset = alignedByteOffset;
            // PerVertexData is 0, which is the same value that default(InputElement) carries.
            m_inputSlotClass = InputClassification.PerVertexData;
            // The step rate must be 0 for per-vertex data, and that matches the rule in the
            // documentation for the longer constructor.
            m_instanceDataStepRate = 0;
        }

        /// <summary>
        /// Gets or sets the HLSL semantic associated with this element in a shader input-signature.
        /// </summary>
        public string SemanticName
        {
            // A null or empty semantic name is stored without any check.
            get { return m_semanticName; }
            set { m_semanticName = value; }
        }

        /// <summary>
        /// Gets or sets the semantic index for the element when there are more than one
        /// element with the same semantic.
        /// </summary>
        public int SemanticIndex
        {
            // Different elements that share one semantic name are told apart only by this index,
            // for example POSITION 0 through 3.
            get { return m_semanticIndex; }
            set { m_semanticIndex = value; }
        }

        /// <summary>
        /// Gets or sets the data type of the element data.
        /// </summary>
        public Format Format
        {
            get { return m_format; }
            set { m_format = value; }
        }

        /// <summary>
        /// Gets or sets the integer value that identifies the input-assembler.
        /// </summary>
        public int InputSlot
        {
            get { return m_inputSlot; }
            set { m_inputSlot = value; }
        }

        /// <summary>
        /// Gets or sets the offset (in bytes) between each elements.
        /// </summary>
        public int AlignedByteOffset
        {
            // A negative or misaligned offset is accepted here without any check.
            get { return m_alignedByteOffset; }
            set { m_alignedByteOffset = value; }
        }

        /// <summary>
        /// Gets or sets a value that identifies the input data class for a single
        /// input slot.
        /// </summary>
        public InputClassification InputSlotClass
        {
            get { return m_inputSlotClass; }
            set { m_inputSlotClass = value; }
        }

        /// <summary>
        /// Gets or sets the number of instances to draw using the same per-instance
        /// data before advancing in the buffer by one element.
        /// </summary>
        public int InstanceDataStepRate
        {
            // This value only has meaning when InputSlotClass is PerInstanceData, and a value of 2
            // reuses each instance element for two instances.
            get { return m_instanceDataStepRate; }
            set { m_instanceDataStepRate = value; }
        }
    }
}
