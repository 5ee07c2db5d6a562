using System;
using System.Collections.Generic;

namespace cybeZo
{
    public static class TypeUtil
    {
        public static object DictionaryToObject(Type type, Dictionary<string, object> dict)
        {
            throw new NotImplementedException("[story-data]");
        }
    }
}
