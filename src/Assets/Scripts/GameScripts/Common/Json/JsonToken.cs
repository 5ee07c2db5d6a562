/*
 * Names the kinds of JSON token: an end marker, literals (undefined, null, booleans, NaN and the
 * infinities), numbers, strings, structural delimiters and unquoted names.
 */
using System;

namespace selneRo.JsonFx
{
    internal enum JsonToken
    {
        End,
        Undefined,
        Null,
        False,
        True,
        NaN,
        PositiveInfinity,
        NegativeInfinity,
        Number,
        String,
        ArrayStart,
        ArrayEnd,
        ObjectStart,
        ObjectEnd,
        NameDelim,
        ValueDelim,
        UnquotedName
    }
}
