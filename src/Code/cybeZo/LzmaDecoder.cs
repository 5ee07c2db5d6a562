using System;

namespace SevenZip.Compression.RangeCoder
{
	class Decoder
	{
	}

	struct BitDecoder
	{
		public void Init()
		{
			throw new NotImplementedException("[lzma]");
		}

		public uint Decode(Decoder rangeDecoder)
		{
			throw new NotImplementedException("[lzma]");
		}
	}
}

namespace SevenZip.Compression.LZMA
{
	public class Decoder
	{
		public void SetDecoderProperties(byte[] properties)
		{
			throw new NotImplementedException("[lzma]");
		}

		public void Code(System.IO.Stream inStream, System.IO.Stream outStream, Int64 inSize, Int64 outSize, object progress)
		{
			throw new NotImplementedException("[lzma]");
		}
	}
}
