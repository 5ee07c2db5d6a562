/*
 * Builds an object from a name-to-value dictionary by reflection, copying matching entries into
 * the type's public fields.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace cybeZo
{
    public static class TypeUtil
    {
        /// <summary>
        /// 字典转对象:按名字给公有字段赋值,枚举按名字解析
        /// </summary>
        public static object DictionaryToObject(Type type, Dictionary<string, object> dict)
        {
            // type needs a public parameterless constructor, since CreateInstance is called with
            // no arguments.
            object value = Activator.CreateInstance(type);

            FieldInfo[] arrayFieldInfos = type.GetFields();

            foreach (FieldInfo fi in arrayFieldInfos)
            {
                // Dictionary keys that match no public field are ignored, and fields without a key
                // keep their default value.
                if (dict.ContainsKey(fi.Name))
                {
                    // Every value goes through ToString first, so 3 and "3" both give an int field
                    // 3; a null value throws here.
                    string tmpSource = dict[fi.Name].ToString();
                    object tmpVal = null;
                    if (!fi.FieldType.IsEnum)
                    {
                        tmpVal = Convert.ChangeType(tmpSource, fi.FieldType);
                    }
                    else
                    {
                        // Enum.Parse is case-sensitive and accepts a member name or its numeric
                        // text.
                        tmpVal = Enum.Parse(fi.FieldType, tmpSource);
                    }
                    fi.SetValue(value, tmpVal);
                }
            }
            return value;
        }
    }
}
