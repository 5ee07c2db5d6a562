using System;
using System.IO;
using System.Text;
using cybeZo;
using SevenZip;
using SharpCompress.Compressors.LZMA;
using Xunit;

namespace Game.Tests
{
    public class LzmaTests
    {
        // Packed as FS.unc7 reads it: the 5 property bytes, a 4-byte little-endian length, the raw LZMA stream.
        internal static byte[] Pack(byte[] plain)
        {
            MemoryStream body = new MemoryStream();
            byte[] props;
            using (LzmaStream lz = new LzmaStream(new LzmaEncoderProperties(false, 0x400000), false, body))
            {
                lz.Write(plain, 0, plain.Length);
                props = lz.Properties;
            }
            MemoryStream packed = new MemoryStream();
            packed.Write(props, 0, props.Length);
            packed.Write(BitConverter.GetBytes(plain.Length), 0, 4);
            byte[] raw = body.ToArray();
            packed.Write(raw, 0, raw.Length);
            return packed.ToArray();
        }

        static byte[] LongText()
        {
            MemoryStream ms = new MemoryStream();
            for (int b = 0; b < 256; b++)
                ms.WriteByte((byte)b);
            Random rnd = new Random(5);
            string[] words = { "纷争之始", "逝者之灰", "the ", "line ", "choice", "\n", "{\"Id\":", "等待", "0x" };
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < 20000; i++)
                sb.Append(words[rnd.Next(words.Length)]).Append(rnd.Next(1000));
            byte[] text = Encoding.UTF8.GetBytes(sb.ToString());
            ms.Write(text, 0, text.Length);
            ms.Write(new byte[5000], 0, 5000);
            ms.Write(text, 0, text.Length);
            byte[] noise = new byte[3000];
            rnd.NextBytes(noise);
            ms.Write(noise, 0, noise.Length);
            ms.Write(text, 1000, 40000);
            return ms.ToArray();
        }

        [Fact]
        public void Unc7DecodesPackedDataExactlyAndPassesPlainDataThrough()
        {
            byte[] plain = LongText();
            byte[] packed = Pack(plain);
            Assert.True(FS.is7Z(packed));
            Assert.True(packed.Length < plain.Length / 4);
            Assert.Equal(plain, FS.unc7(packed));

            Assert.Same(plain, FS.unc7(plain));
        }

        [Fact]
        public void StreamCutShortRaisesDataError()
        {
            byte[] packed = Pack(LongText());
            Assert.Throws<DataErrorException>(() => FS.unc7(packed[..(packed.Length - 1)]));
            Assert.Throws<DataErrorException>(() => FS.unc7(packed[..(packed.Length / 2)]));
        }
    }
}
