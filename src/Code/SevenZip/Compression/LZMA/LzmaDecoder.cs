using System;

namespace SevenZip.Compression.LZMA
{
	using RangeCoder;

	public class Decoder
	{
		const int kNumStates = 12;
		const int kNumPosStatesBitsMax = 4;
		const int kNumLenToPosStates = 4;
		const int kNumAlignBits = 4;
		const uint kStartPosModelIndex = 4;
		const uint kEndPosModelIndex = 14;
		const uint kNumFullDistances = 1 << 7;
		const uint kMatchMinLen = 2;

		/// 长度解码: 2-9, 10-17, 18-273
		class LenDecoder
		{
			BitDecoder m_Choice;
			BitDecoder m_Choice2;
			BitTreeDecoder[] m_LowCoder = new BitTreeDecoder[1 << kNumPosStatesBitsMax];
			BitTreeDecoder[] m_MidCoder = new BitTreeDecoder[1 << kNumPosStatesBitsMax];
			BitTreeDecoder m_HighCoder = new BitTreeDecoder(8);

			public LenDecoder()
			{
				for (int posState = 0; posState < m_LowCoder.Length; posState++)
				{
					m_LowCoder[posState] = new BitTreeDecoder(3);
					m_MidCoder[posState] = new BitTreeDecoder(3);
				}
			}

			public void Init()
			{
				m_Choice.Init();
				m_Choice2.Init();
				for (int posState = 0; posState < m_LowCoder.Length; posState++)
				{
					m_LowCoder[posState].Init();
					m_MidCoder[posState].Init();
				}
				m_HighCoder.Init();
			}

			public uint Decode(RangeCoder.Decoder rangeDecoder, uint posState)
			{
				if (m_Choice.Decode(rangeDecoder) == 0)
					return m_LowCoder[posState].Decode(rangeDecoder);
				if (m_Choice2.Decode(rangeDecoder) == 0)
					return 8 + m_MidCoder[posState].Decode(rangeDecoder);
				return 16 + m_HighCoder.Decode(rangeDecoder);
			}
		}

		BitDecoder[] m_IsMatchDecoders = new BitDecoder[kNumStates << kNumPosStatesBitsMax];
		BitDecoder[] m_IsRepDecoders = new BitDecoder[kNumStates];
		BitDecoder[] m_IsRepG0Decoders = new BitDecoder[kNumStates];
		BitDecoder[] m_IsRepG1Decoders = new BitDecoder[kNumStates];
		BitDecoder[] m_IsRepG2Decoders = new BitDecoder[kNumStates];
		BitDecoder[] m_IsRep0LongDecoders = new BitDecoder[kNumStates << kNumPosStatesBitsMax];
		BitTreeDecoder[] m_PosSlotDecoder = new BitTreeDecoder[kNumLenToPosStates];
		BitDecoder[] m_PosDecoders = new BitDecoder[kNumFullDistances - kEndPosModelIndex];
		BitTreeDecoder m_PosAlignDecoder = new BitTreeDecoder(kNumAlignBits);
		LenDecoder m_LenDecoder = new LenDecoder();
		LenDecoder m_RepLenDecoder = new LenDecoder();
		BitDecoder[] m_LiteralDecoders;
		RangeCoder.Decoder m_RangeDecoder = new RangeCoder.Decoder();

		int m_LiteralContextBits;
		uint m_LiteralPosMask;
		uint m_PosStateMask;
		uint m_DictionarySize;

		// 输出窗口
		byte[] m_Window;
		uint m_WindowSize;
		uint m_Pos;
		uint m_StreamPos;
		System.IO.Stream m_OutStream;

		public Decoder()
		{
			for (int i = 0; i < kNumLenToPosStates; i++)
				m_PosSlotDecoder[i] = new BitTreeDecoder(6);
		}

		public void SetDecoderProperties(byte[] properties)
		{
			if (properties.Length < 5)
				throw new InvalidParamException();
			// Byte 0 packs (pb * 5 + lp) * 9 + lc; 93 gives lc 3, lp 0, pb 2.
			int lc = properties[0] % 9;
			int remainder = properties[0] / 9;
			int lp = remainder % 5;
			int pb = remainder / 5;
			// A byte can yield pb 5, but the position-state coders hold only 16 entries.
			if (pb > kNumPosStatesBitsMax)
				throw new InvalidParamException();
			m_DictionarySize = BitConverter.ToUInt32(properties, 1);
			m_LiteralContextBits = lc;
			m_LiteralPosMask = ((uint)1 << lp) - 1;
			m_PosStateMask = ((uint)1 << pb) - 1;
			// Per context, 256 plain models plus two sets of 256 chosen by the match bit; lc + lp
			// is at most 12.
			m_LiteralDecoders = new BitDecoder[0x300 << (lc + lp)];
		}

		void PutByte(byte b)
		{
			m_Window[m_Pos++] = b;
			if (m_Pos >= m_WindowSize)
				Flush();
		}

		byte GetByte(uint distance)
		{
			// Distance 0 is the last byte written. Before the start, the unsigned subtraction
			// wraps and adding the size corrects it: size 4096, m_Pos 2, distance 5 gives 4092.
			uint pos = m_Pos - distance - 1;
			if (pos >= m_WindowSize)
				pos += m_WindowSize;
			return m_Window[pos];
		}

		void CopyBlock(uint distance, uint len)
		{
			// One byte at a time, so an overlapping copy repeats itself: distance 0, length 5
			// writes the last byte five times.
			for (; len > 0; len--)
				PutByte(GetByte(distance));
		}

		void Flush()
		{
			m_OutStream.Write(m_Window, (int)m_StreamPos, (int)(m_Pos - m_StreamPos));
			if (m_Pos >= m_WindowSize)
				m_Pos = 0;
			m_StreamPos = m_Pos;
		}

		byte DecodeLiteral(uint state, long nowPos, byte prevByte, byte matchByte)
		{
			// Context is the low lp bits of the position and the top lc bits of the previous byte;
			// lc 3 and byte 0xE5 give context 7.
			uint offs = 0x300 * ((((uint)nowPos & m_LiteralPosMask) << m_LiteralContextBits) + ((uint)prevByte >> (8 - m_LiteralContextBits)));
			uint symbol = 1;
			// After a match, the byte at rep0 guides the bits until one differs.
			if (state >= 7)
			{
				// 匹配之后: 先按匹配字节的位解码, 不同即转普通
				do
				{
					uint matchBit = (uint)(matchByte >> 7) & 1;
					matchByte <<= 1;
					uint bit = m_LiteralDecoders[offs + ((1 + matchBit) << 8) + symbol].Decode(m_RangeDecoder);
					symbol = (symbol << 1) | bit;
					if (matchBit != bit)
						break;
				}
				while (symbol < 0x100);
			}
			while (symbol < 0x100)
				symbol = (symbol << 1) | m_LiteralDecoders[offs + symbol].Decode(m_RangeDecoder);
			// symbol starts at 1, so after 8 bits it is 0x100-0x1FF and the cast drops the leading
			// 1.
			return (byte)symbol;
		}

		void Init()
		{
			for (int i = 0; i < m_IsMatchDecoders.Length; i++)
			{
				m_IsMatchDecoders[i].Init();
				m_IsRep0LongDecoders[i].Init();
			}
			for (int i = 0; i < kNumStates; i++)
			{
				m_IsRepDecoders[i].Init();
				m_IsRepG0Decoders[i].Init();
				m_IsRepG1Decoders[i].Init();
				m_IsRepG2Decoders[i].Init();
			}
			for (int i = 0; i < m_LiteralDecoders.Length; i++)
				m_LiteralDecoders[i].Init();
			for (int i = 0; i < kNumLenToPosStates; i++)
				m_PosSlotDecoder[i].Init();
			for (int i = 0; i < m_PosDecoders.Length; i++)
				m_PosDecoders[i].Init();
			m_PosAlignDecoder.Init();
			m_LenDecoder.Init();
			m_RepLenDecoder.Init();
		}

		public void Code(System.IO.Stream inStream, System.IO.Stream outStream, Int64 inSize, Int64 outSize, object progress)
		{
			m_WindowSize = Math.Max(m_DictionarySize, (uint)1 << 12);
			m_Window = new byte[m_WindowSize];
			m_Pos = 0;
			m_StreamPos = 0;
			m_OutStream = outStream;
			m_RangeDecoder.Init(inStream);
			Init();

			uint state = 0;
			uint rep0 = 0, rep1 = 0, rep2 = 0, rep3 = 0;
			long nowPos = 0;
			while (outSize < 0 || nowPos < outSize)
			{
				uint posState = (uint)nowPos & m_PosStateMask;
				if (m_IsMatchDecoders[(state << kNumPosStatesBitsMax) + posState].Decode(m_RangeDecoder) == 0)
				{
					// On the first byte, GetByte(0) reads the last slot of the fresh window, so
					// the previous byte counts as 0.
					PutByte(DecodeLiteral(state, nowPos, GetByte(0), GetByte(rep0)));
					state = state < 4 ? 0 : (state < 10 ? state - 3 : state - 6);
					nowPos++;
					continue;
				}
				if (nowPos == 0)
					throw new DataErrorException();
				uint len;
				if (m_IsRepDecoders[state].Decode(m_RangeDecoder) == 1)
				{
					if (m_IsRepG0Decoders[state].Decode(m_RangeDecoder) == 0)
					{
						if (m_IsRep0LongDecoders[(state << kNumPosStatesBitsMax) + posState].Decode(m_RangeDecoder) == 0)
						{
							state = state < 7 ? (uint)9 : 11;
							PutByte(GetByte(rep0));
							nowPos++;
							continue;
						}
					}
					else
					{
						uint distance;
						if (m_IsRepG1Decoders[state].Decode(m_RangeDecoder) == 0)
						{
							distance = rep1;
						}
						else
						{
							if (m_IsRepG2Decoders[state].Decode(m_RangeDecoder) == 0)
							{
								distance = rep2;
							}
							else
							{
								distance = rep3;
								rep3 = rep2;
							}
							rep2 = rep1;
						}
						// The chosen distance moves to rep0, and the ones before it shift down one
						// place.
						rep1 = rep0;
						rep0 = distance;
					}
					len = m_RepLenDecoder.Decode(m_RangeDecoder, posState) + kMatchMinLen;
					state = state < 7 ? (uint)8 : 11;
				}
				else
				{
					rep3 = rep2;
					rep2 = rep1;
					rep1 = rep0;
					len = m_LenDecoder.Decode(m_RangeDecoder, posState) + kMatchMinLen;
					state = state < 7 ? (uint)7 : 10;
					// Lengths 2, 3 and 4 pick slot models 0-2; longer ones share model 3.
					uint posSlot = m_PosSlotDecoder[Math.Min(len - kMatchMinLen, kNumLenToPosStates - 1)].Decode(m_RangeDecoder);
					if (posSlot >= kStartPosModelIndex)
					{
						// Slots 0-3 are the distance itself; higher slots give a base plus
						// numDirectBits more bits: slot 9 gives 24-31.
						int numDirectBits = (int)((posSlot >> 1) - 1);
						rep0 = (2 | (posSlot & 1)) << numDirectBits;
						if (posSlot < kEndPosModelIndex)
							rep0 += BitTreeDecoder.ReverseDecode(m_PosDecoders, rep0 - posSlot - 1, m_RangeDecoder, numDirectBits);
						else
						{
							rep0 += m_RangeDecoder.DecodeDirectBits(numDirectBits - kNumAlignBits) << kNumAlignBits;
							rep0 += m_PosAlignDecoder.ReverseDecode(m_RangeDecoder);
						}
					}
					else
						rep0 = posSlot;
					// 结束标记
					if (rep0 == 0xFFFFFFFF)
						break;
					if (rep0 >= nowPos || rep0 >= m_WindowSize)
						throw new DataErrorException();
				}
				// A negative outSize means the length is unknown, and decoding runs to the end
				// marker.
				if (outSize >= 0 && nowPos + len > outSize)
					throw new DataErrorException();
				CopyBlock(rep0, len);
				nowPos += len;
			}
			Flush();
			m_OutStream = null;
			m_Window = null;
		}
	}
}
