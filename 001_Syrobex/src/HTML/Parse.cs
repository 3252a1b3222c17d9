/*
 * Walks an HTML string one character at a time with a cursor, m_idx, over m_source. Lookahead
 * returns '\0' past the end instead of throwing. A derived parser calls ParseAttributeName, then
 * ParseAttributeValue, then AddAttribute, which turns the scratch fields ParseName, ParseValue and
 * ParseDelim into one Attribute added to the inherited list. Setting Source rewinds the cursor to
 * zero. The name and value are built by appending to the scratch fields, and these methods never
 * reset them, so each attribute starts from whatever they already held.
 */
namespace HTML
{
    /// <summary>
    /// HTML の文字列を一文字ずつ読み進める土台。
    /// タグの解析は派生クラス（ParseHTML）が行い、ここは読み位置と属性ひとつ分の読み取りを受け持つ。
    /// </summary>
    public class Parse : AttributeList
    {
        protected string m_source = string.Empty;
        protected int m_idx;
        protected string m_tag = string.Empty;

        protected string ParseName = string.Empty;
        protected string ParseValue = string.Empty;
        /// <summary>
        /// Holds '\0' until a quoted value is read, then the opening quote; an unquoted value
        /// leaves it unchanged.
        /// </summary>
        protected char ParseDelim = '\0';

        /// <summary>
        /// 解析する文字列。設定すると先頭から読み直す。
        /// </summary>
        public string Source
        {
            get { return m_source; }
            set
            {
                // A null source is stored as empty, so the readers below always index a real
                // string.
                m_source = value ?? string.Empty;
                m_idx = 0;
            }
        }

        public static bool IsWhiteSpace(char ch)
        {
            return ' ' == ch || '\t' == ch || '\n' == ch || '\r' == ch;
        }

        public bool Eof()
        {
            return m_idx >= m_source.Length;
        }

        /// <summary>
        /// 読み位置の文字。終端を越えると '\0'。
        /// </summary>
        public char GetCurrentChar()
        {
            return GetCurrentChar(0);
        }

        public char GetCurrentChar(int peek)
        {
            int i = m_idx + peek;
            // A peek past the end gives '\0': with source "ab", m_idx 1 and peek 1, i is 2 and the
            // result is '\0'.
            return (i < m_source.Length) ? m_source[i] : '\0';
        }

        public void Advance()
        {
            // Does not check the end, so m_idx can pass Length; Eof uses >= and still reports the
            // end.
            m_idx++;
        }

        /// <summary>
        /// 読み位置の文字を返して、一文字進める。
        /// </summary>
        public char AdvanceCurrentChar()
        {
            char ch = GetCurrentChar();
            Advance();
            return ch;
        }

        public void EatWhiteSpace()
        {
            while (!Eof() && IsWhiteSpace(GetCurrentChar()))
            {
                Advance();
            }
        }

        /// <summary>
        /// 属性名を空白、'='、'>' の手前まで読む。
        /// </summary>
        protected void ParseAttributeName()
        {
            EatWhiteSpace();
            while (!Eof())
            {
                char ch = GetCurrentChar();
                // Only whitespace, '=' and '>' end a name, so characters such as '/' or quotes
                // become part of it.
                if (IsWhiteSpace(ch) || '=' == ch || '>' == ch)
                {
                    break;
                }
                ParseName += ch;
                Advance();
            }
            // Skipping trailing spaces lets ParseAttributeValue find '=' directly in input like
            // name = value.
            EatWhiteSpace();
        }

        /// <summary>
        /// '=' に続く値を読む。引用符で囲まれていればその区切り文字を ParseDelim に残す。
        /// '=' が無ければ値は持たない（null）。
        /// </summary>
        protected void ParseAttributeValue()
        {
            // Without '=' the attribute has no value and ParseValue becomes null; the cursor stays
            // where the name ended.
            if ('=' != GetCurrentChar())
            {
                ParseValue = null;
                return;
            }
            Advance();
            EatWhiteSpace();
            char ch = GetCurrentChar();
            if ('"' == ch || '\'' == ch)
            {
                ParseDelim = ch;
                Advance();
                // Stops only at the same quote that opened the value, so the other quote kind and
                // '>' can appear inside it.
                while (!Eof() && ParseDelim != GetCurrentChar())
                {
                    ParseValue += GetCurrentChar();
                    Advance();
                }
                // Steps over the closing quote; if the text ended first, this moves m_idx past the
                // end, which Eof still treats as the end.
                Advance();
            }
            else
            {
                // An unquoted value ends at whitespace or '>', so for a=1> the value is "1" and
                // '>' is left for the tag parser.
                while (!Eof() && !IsWhiteSpace(GetCurrentChar()) && '>' != GetCurrentChar())
                {
                    ParseValue += GetCurrentChar();
                    Advance();
                }
            }
            EatWhiteSpace();
        }

        /// <summary>
        /// 読み取った名前と値を属性としてリストに加える。
        /// </summary>
        protected void AddAttribute()
        {
            Add(new Attribute(ParseName, ParseValue, ParseDelim));
        }
    }
}
