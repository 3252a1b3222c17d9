/*
 * Holds one HTML tag attribute as its name, its value and the quote character around the value.
 */
using System;

namespace HTML
{
    /// <summary>
    /// タグの属性ひとつ（名前、値、値を囲んだ区切り文字）。
    /// Delim は値が引用符で囲まれていないとき '\0'。
    /// </summary>
    public class Attribute : ICloneable
    {
        public string Name;
        public string Value;
        public char Delim;

        public Attribute() : this(string.Empty, string.Empty, '\0')
        {
        }

        public Attribute(string name, string value, char delim)
        {
            Name = name;
            Value = value;
            Delim = delim;
        }

        public object Clone()
        {
            // Strings are immutable, so copying the three fields gives an independent copy.
            return new Attribute(Name, Value, Delim);
        }
    }
}
