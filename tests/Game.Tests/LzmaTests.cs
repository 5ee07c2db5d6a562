/*
 * Checks the LZMA unpacking in FS.unc7 against data packed here with SharpCompress. A shipped
 * scenario, packed into a temporary assets folder, must load into the same dialogues as the
 * unpacked one. A long mixed buffer must round-trip byte for byte. Input unc7 does not take as
 * packed must come back unchanged, and a cut-short stream must raise DataErrorException.
 */
using System;
using System.IO;
using System.Text;
using Assets.Scripts_Chapter_One.Data.Info.Info;
using cybeZo;
using selneRo.JsonFx;
using SevenZip;
using SharpCompress.Compressors.LZMA;
using Xunit;

namespace Game.Tests
{
    public class LzmaTests
    {
        // Packed as FS.unc7 reads it: the 5 property bytes, a 4-byte little-endian length, the raw LZMA stream.
        static byte[] Pack(byte[] plain)
        {
            MemoryStream body = new MemoryStream();
            byte[] props;
            // The first argument false writes no end marker, so the decoder has to stop on the
            // stored length; 0x400000 is the dictionary size.
            using (LzmaStream lz = new LzmaStream(new LzmaEncoderProperties(false, 0x400000), false, body))
            {
                lz.Write(plain, 0, plain.Length);
                // Properties are read inside the block, but disposing the encoder flushes its last
                // bytes into body, so body.ToArray must come after the using block.
                props = lz.Properties;
            }
            MemoryStream packed = new MemoryStream();
            packed.Write(props, 0, props.Length);
            // The unpacked length as four bytes in the host's byte order. For a 3-byte input these
            // are 3, 0, 0, 0 on a little-endian machine.
            packed.Write(BitConverter.GetBytes(plain.Length), 0, 4);
            byte[] raw = body.ToArray();
            packed.Write(raw, 0, raw.Length);
            return packed.ToArray();
        }

        [Fact]
        public void PackedScenarioLoadsToTheSameDialogues()
        {
            // A fresh persistent folder per run, so nothing saved by an earlier run is read.
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "lzma-" + Guid.NewGuid().ToString("N")));
            GameTool.InitDir();
            SystemConfigManager.Instance.Init();
            Assert.True(SystemConfigManager.Instance.IsChapterOne());

            InfoMgr.Instance.LoadInfo();
            string plain = JsonWriter.Serialize(InfoMgr.Instance.Dialogues);
            Assert.Contains("第一章：纷争之始", plain);

            string assets = Path.Combine(Path.GetTempPath(), "lzma-" + Guid.NewGuid().ToString("N"));
            string dir = Path.Combine(assets, "Resources", "Info", "C1Info");
            Directory.CreateDirectory(dir);
            // The shipped scenario's bytes are packed and written where a Resources load under the
            // temporary data path will look for them.
            byte[] packed = Pack(FS.LoadCC_AB(null, "Info/C1Info/Scenario_1"));
            File.WriteAllBytes(Path.Combine(dir, "Scenario_1.bytes"), packed);
            Environment.SetEnvironmentVariable("UNITY_DATA_PATH", assets);
            try
            {
                // Cleared so LoadInfo loads again instead of keeping the dialogues it already
                // holds.
                InfoMgr.Instance.Dialogues = null;
                InfoMgr.Instance.LoadInfo();
                Assert.Equal(plain, JsonWriter.Serialize(InfoMgr.Instance.Dialogues));
            }
            finally
            {
                Environment.SetEnvironmentVariable("UNITY_DATA_PATH", null);
                Directory.Delete(assets, true);
            }
        }

        static byte[] LongText()
        {
            MemoryStream ms = new MemoryStream();
            // All 256 byte values come first, then seeded random text, a run of zeros, a repeat of
            // the text for long-distance matches, random noise, and a 40000-byte slice from offset
            // 1000. The seed 5 keeps the content identical on every run.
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
            Assert.Equal(plain, FS.unc7(packed));

            // Assert.Same shows that data not taken as packed comes back as the very same array,
            // not a copy.
            Assert.Same(plain, FS.unc7(plain));
        }

        [Fact]
        public void StreamCutShortRaisesDataError()
        {
            byte[] packed = Pack(LongText());
            // Both ranges build new, shorter arrays: one lacks only the last byte, the other half
            // the stream.
            Assert.Throws<DataErrorException>(() => FS.unc7(packed[..(packed.Length - 1)]));
            Assert.Throws<DataErrorException>(() => FS.unc7(packed[..(packed.Length / 2)]));
        }
    }
}
