/*
 * Wraps a value of type T given at construction; the Value setter only stores the new value and
 * calls nothing.
 */
using System;

namespace cybeZo
{
    /// <summary>
    /// 持有一个可通知的值
    /// </summary>
    public class TSimpleNotifier<T>
    {
        private T _value;

        public TSimpleNotifier(T initial)
        {
            _value = initial;
        }

        public T Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }
    }
}
