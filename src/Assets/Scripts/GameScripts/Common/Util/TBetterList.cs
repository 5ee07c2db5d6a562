/*
 * A growable array list meant for reuse. Add doubles the backing array when it is full (8, 16,
 * 32...), and Clear resets only the count, so the grown capacity is kept for the next fill.
 */
using System;
using System.Collections.Generic;

namespace cybeZo
{
    /// <summary>
    /// 简单列表,Clear时不释放内存
    /// </summary>
    public class TBetterList<T>
    {
        private T[] _buffer = new T[8];
        private int _size = 0;

        public int Count
        {
            get
            {
                return _size;
            }
        }

        public T this[int i]
        {
            get
            {
                if (i < 0 || i >= _size)
                {
                    throw new ArgumentOutOfRangeException("i");
                }
                return _buffer[i];
            }
        }

        public void Add(T item)
        {
            if (_size == _buffer.Length)
            {
                Array.Resize(ref _buffer, _size * 2);
            }
            _buffer[_size++] = item;
        }

        public void Clear()
        {
            // Only the used slots are zeroed, which drops their references so the items can be
            // collected while the array itself stays.
            Array.Clear(_buffer, 0, _size);
            _size = 0;
        }
    }
}
