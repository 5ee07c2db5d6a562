/*
 * Turns a value into compact JSON text appended to a caller-supplied StringBuilder. The public
 * Write(object) picks a form by runtime type and recurses through private writers for strings,
 * arrays, dictionaries and plain objects, all of which append to the one shared builder. Serialize
 * wraps this with a fresh builder and returns the text. Punctuation and the literal words come
 * from constants on JsonReader, so both classes use the same symbols. No whitespace or indentation
 * is written between tokens.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace selneRo.JsonFx
{
    /// <summary>
    /// Delegate method to write a type out to a writer as JSON
    /// </summary>
    /// <typeparam name="T">type to serialize</typeparam>
    /// <param name="writer">JsonWriter used for writing</param>
    /// <param name="value">instance to serialize</param>
    public delegate void WriteDelegate<T>(JsonWriter writer, T value);

    /// <summary>
    /// Writer for producing JSON data
    /// </summary>
    public class JsonWriter
    {
        #region Fields

        /// <summary>
        /// The writer's only state. Every write appends here and nothing is ever removed, so
        /// several values written in turn end up concatenated.
        /// </summary>
        private readonly StringBuilder Writer;

        #endregion Fields

        #region Init

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="output">StringBuilder for appending</param>
        public JsonWriter(StringBuilder output)
        {
            // The builder is kept by reference, not copied, and the caller reads the finished text
            // from it.
            this.Writer = output;
        }

        #endregion Init

        #region Static Methods

        /// <summary>
        /// A helper method for serializing an object to JSON
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Serialize(object value)
        {
            // A fresh builder per call keeps each result apart from any other output.
            StringBuilder output = new StringBuilder();
            new JsonWriter(output).Write(value);
            return output.ToString();
        }

        #endregion Static Methods

        #region Write Methods

        /// <summary>
        /// 写出一个值:null,字符串与字符,枚举(名字),布尔,数字,字典,列表,其余按公有字段写成对象
        /// </summary>
        /// <param name="value"></param>
        public void Write(object value)
        {
            // A null value becomes the null literal, at the top level or nested at any depth.
            if (value == null)
            {
                this.Writer.Append(JsonReader.LiteralNull);
                return;
            }
            // A char is written as a one-character string, so 'a' comes out quoted as "a".
            if (value is string || value is char)
            {
                this.Write(value.ToString());
                return;
            }
            // Enums are written by name as quoted strings. A value with no defined name comes out
            // as its number in quotes.
            if (value is Enum)
            {
                this.Write(value.ToString());
                return;
            }
            // This test must come before the IsPrimitive test. bool is primitive, and
            // Convert.ToString would give True or False with capitals.
            if (value is bool)
            {
                this.Writer.Append((bool)value ? JsonReader.LiteralTrue : JsonReader.LiteralFalse);
                return;
            }
            // Invariant culture keeps 1.5 as 1.5 in every locale instead of 1,5. Numbers are
            // written unquoted.
            if (value.GetType().IsPrimitive || value is decimal)
            {
                this.Writer.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
                return;
            }
            // Checked before IEnumerable because dictionaries are also enumerable and would
            // otherwise come out as an array of entries.
            if (value is IDictionary)
            {
                this.WriteDictionary((IDictionary)value);
                return;
            }
            // Strings are enumerable too, but they were handled above, so they never reach the
            // array writer.
            if (value is IEnumerable)
            {
                this.WriteArray((IEnumerable)value);
                return;
            }
            // Anything else is written as an object of its public fields.
            this.WriteObject(value);
        }

        private void Write(string value)
        {
            this.Writer.Append(JsonReader.OperatorStringDelim);
            for (int i = 0; i < value.Length; i++)
            {
                char ch = value[i];
                switch (ch)
                {
                    // The string delimiter and the escape character are each escaped by a leading
                    // escape character.
                    case JsonReader.OperatorStringDelim:
                    case JsonReader.OperatorCharEscape:
                        this.Writer.Append(JsonReader.OperatorCharEscape);
                        this.Writer.Append(ch);
                        break;
                    case '\b':
                        this.Writer.Append("\\b");
                        break;
                    case '\f':
                        this.Writer.Append("\\f");
                        break;
                    case '\n':
                        this.Writer.Append("\\n");
                        break;
                    case '\r':
                        this.Writer.Append("\\r");
                        break;
                    case '\t':
                        this.Writer.Append("\\t");
                        break;
                    default:
                        if (ch < ' ')
                        {
                            this.Writer.Append("\\u");
                            this.Writer.Append(((int)ch).ToString("X4"));
                        }
                        else
                        {
                            this.Writer.Append(ch);
                        }
                        break;
                }
            }
            this.Writer.Append(JsonReader.OperatorStringDelim);
        }

        private void WriteArray(IEnumerable value)
        {
            // The separator goes before every element except the first, so an empty sequence
            // yields only the start and end markers.
            bool appendDelim = false;
            this.Writer.Append(JsonReader.OperatorArrayStart);
            foreach (object item in value)
            {
                if (appendDelim)
                {
                    this.Writer.Append(JsonReader.OperatorValueDelim);
                }
                this.Write(item);
                appendDelim = true;
            }
            this.Writer.Append(JsonReader.OperatorArrayEnd);
        }

        private void WriteDictionary(IDictionary value)
        {
            bool appendDelim = false;
            this.Writer.Append(JsonReader.OperatorObjectStart);
            foreach (DictionaryEntry entry in value)
            {
                if (appendDelim)
                {
                    this.Writer.Append(JsonReader.OperatorValueDelim);
                }
                // Keys become strings through invariant-culture conversion, so int key 7 is
                // written as "7". Keys that differ only in type, such as 7 and "7", produce the
                // same name twice.
                this.Write(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
                this.Writer.Append(JsonReader.OperatorNameDelim);
                this.Write(entry.Value);
                appendDelim = true;
            }
            this.Writer.Append(JsonReader.OperatorObjectEnd);
        }

        private void WriteObject(object value)
        {
            bool appendDelim = false;
            this.Writer.Append(JsonReader.OperatorObjectStart);
            // Only public instance fields are written. Properties and non-public or static fields
            // are skipped, and a type with no public fields yields an empty object.
            foreach (FieldInfo field in value.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (appendDelim)
                {
                    this.Writer.Append(JsonReader.OperatorValueDelim);
                }
                this.Write(field.Name);
                this.Writer.Append(JsonReader.OperatorNameDelim);
                // Field values go back through Write(object), so nested objects, lists and
                // dictionaries are expanded in the same way.
                this.Write(field.GetValue(value));
                appendDelim = true;
            }
            this.Writer.Append(JsonReader.OperatorObjectEnd);
        }

        #endregion Write Methods
    }
}
