/*
 * Exercises the DirectX wrappers without a device: DataStream over unmanaged memory, a Texture2D
 * wrapper around a native object made by QuadaLia.DirectX.Native.New, and Exception.Check on
 * return codes. The class is unsafe because the texture test works with raw native pointers.
 */
using System;
using System.IO;
using QuadaLia.DirectX;
using QuadaLia.DirectX.D3D11;
using QuadaLia.DirectX.DXGI;
using Xunit;

namespace Tests
{
    public unsafe class DirectXTests
    {
        [Fact]
        public void DataStreamWritesTypedDataAndReadsItBack()
        {
            using (DataStream stream = new DataStream(12))
            {
                // Three ints fill all 12 bytes, so one more write throws rather than growing the
                // stream.
                stream.WriteRange(new[] { 1, 2, 3 });
                Assert.Equal(12, stream.Position);
                Assert.Throws<EndOfStreamException>(() => stream.WriteRange(new[] { 4 }));

                stream.Position = 4;
                byte[] bytes = new byte[16];
                // From position 4 only 8 of the 16 requested bytes remain, so Read returns 8.
                Assert.Equal(8, stream.Read(bytes, 0, 16));
                Assert.Equal(2, BitConverter.ToInt32(bytes, 0));
                Assert.Equal(3, BitConverter.ToInt32(bytes, 4));

                stream.Position = 0;
                // Writes one element from index 1, the 8, at position 0.
                stream.WriteRange(new[] { 7, 8, 9 }, 1, 1);
                stream.Position = 0;
                stream.Read(bytes, 0, 4);
                Assert.Equal(8, BitConverter.ToInt32(bytes, 0));
            }
        }

        [Fact]
        public void DataStreamKeepsItsBoundsAndAccess()
        {
            DataStream stream = new DataStream(100);
            // From the end of 100 bytes, -10 gives 90.
            Assert.Equal(90, stream.Seek(-10, SeekOrigin.End));
            // Seeks past the length, or before 0 as 90 - 91 = -1, throw and leave the position at
            // 90.
            Assert.Throws<InvalidOperationException>(() => stream.Seek(101, SeekOrigin.Begin));
            Assert.Throws<InvalidOperationException>(() => stream.Seek(-91, SeekOrigin.Current));
            Assert.Equal(90, stream.Position);
            stream.Dispose();
            // Dispose clears DataPointer, and later reads throw ObjectDisposedException.
            Assert.Equal(IntPtr.Zero, stream.DataPointer);
            Assert.Throws<ObjectDisposedException>(() => stream.Read(new byte[1], 0, 1));

            using (DataStream writeOnly = new DataStream(4, false, true))
            using (DataStream readOnly = new DataStream(writeOnly.DataPointer, 4, true, false))
            {
                writeOnly.Write(new byte[] { 5, 6 }, 0, 2);
                Assert.Throws<NotSupportedException>(() => writeOnly.Read(new byte[1], 0, 1));
                Assert.Throws<NotSupportedException>(() => readOnly.Write(new byte[1], 0, 1));
                byte[] read = new byte[2];
                readOnly.Read(read, 0, 2);
                Assert.Equal(new byte[] { 5, 6 }, read);
            }
        }

        [Fact]
        public void DisposingAWrapperReleasesItsNativeObjectOnce()
        {
            ID3D11Texture2D* native = QuadaLia.DirectX.Native.New<ID3D11Texture2D>();
            native->Desc.Width = 640;
            native->Desc.Height = 480;
            native->Desc.MipLevels = 1;
            native->Desc.ArraySize = 2;
            native->Desc.Format = Format.R8G8B8A8_UNorm;
            native->Desc.SampleCount = 4;
            native->Desc.Usage = Usage.Dynamic;
            native->Desc.BindFlags = (uint) BindFlags.ShaderResource;
            ((IUnknown*) native)->AddRef();

            Texture2D texture = new Texture2D(native);
            Assert.Equal(640, texture.Width);
            Assert.Equal(480, texture.Height);
            Assert.Equal(2, texture.ArraySize);
            Assert.Equal(Format.R8G8B8A8_UNorm, texture.Format);
            Assert.Equal(4, texture.SampleDescription.Count);
            Assert.Equal(Usage.Dynamic, texture.Usage);
            Assert.Equal(BindFlags.ShaderResource, texture.BindFlags);

            texture.Dispose();
            texture.Dispose();
            Assert.Equal(0u, ((IUnknown*) native)->Release());
        }

        [Fact]
        public void CheckThrowsWithFunctionAndDescriptionAndPassesSuccessCodes()
        {
            // 0 and 1 are success codes and pass without throwing.
            QuadaLia.DirectX.Exception.Check(0, "Present");
            QuadaLia.DirectX.Exception.Check(1, "Present");
            var error = Assert.Throws<QuadaLia.DirectX.Exception>(
                () => QuadaLia.DirectX.Exception.Check(unchecked((int) 0x887A0002), "EnumAdapters1"));
            // The message joins the function name and the code's description text.
            Assert.Equal("EnumAdapters1 failed: The object was not found.", error.Message);
        }
    }
}
