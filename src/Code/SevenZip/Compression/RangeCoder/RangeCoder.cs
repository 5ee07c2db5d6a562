using System;

namespace SevenZip.Compression.RangeCoder
{
	class Decoder
	{
		public const uint kTopValue = (1 << 24);
		public uint Range;
		public uint Code;
		public System.IO.Stream Stream;

		public void Init(System.IO.Stream stream)
		{
			Stream = stream;
			Code = 0;
			Range = 0xFFFFFFFF;
			// Five bytes enter the 32-bit Code, so the first one is shifted out completely.
			for (int i = 0; i < 5; i++)
				Code = (Code << 8) | ReadByte();
		}

		/// 流提前结束即数据错误
		uint ReadByte()
		{
			int b = Stream.ReadByte();
			if (b < 0)
				throw new DataErrorException();
			return (uint)b;
		}

		public void Normalize()
		{
			if (Range < kTopValue)
			{
				Code = (Code << 8) | ReadByte();
				Range <<= 8;
			}
		}

		public uint DecodeDirectBits(int numTotalBits)
		{
			uint result = 0;
			for (int i = numTotalBits; i > 0; i--)
			{
				// Each direct bit has even odds, so Range is halved.
				Range >>= 1;
				uint bit = 0;
				if (Code >= Range)
				{
					Code -= Range;
					bit = 1;
				}
				result = (result << 1) | bit;
				Normalize();
			}
			return result;
		}
	}

	struct BitDecoder
	{
		public const int kNumBitModelTotalBits = 11;
		public const uint kBitModelTotal = (1 << kNumBitModelTotalBits);
		const int kNumMoveBits = 5;

		uint Prob;

		public void Init() { Prob = kBitModelTotal >> 1; }

		public uint Decode(Decoder rangeDecoder)
		{
			// Prob is the chance of a 0 in 2048ths, starting at 1024; each bit moves it 1/32 of
			// the way toward that outcome.
			uint newBound = (rangeDecoder.Range >> kNumBitModelTotalBits) * Prob;
			uint bit;
			if (rangeDecoder.Code < newBound)
			{
				rangeDecoder.Range = newBound;
				Prob += (kBitModelTotal - Prob) >> kNumMoveBits;
				bit = 0;
			}
			else
			{
				rangeDecoder.Range -= newBound;
				rangeDecoder.Code -= newBound;
				Prob -= Prob >> kNumMoveBits;
				bit = 1;
			}
			rangeDecoder.Normalize();
			return bit;
		}
	}
}
