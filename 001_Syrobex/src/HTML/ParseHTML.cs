/*
 * Splits markup into text characters and tags. Parse returns the next text character, or '\0' once
 * it has consumed a whole tag, after which the caller reads that tag through GetTag. The tag name
 * and attributes live in state inherited from Parse (m_tag and the attribute list). ParseTag
 * clears and refills that state for each tag, so GetTag must be called before the next Parse call
 * overwrites it. BuildTag turns the same state back into tag text.
 */
using System;
using UnityEngine;

namespace HTML
{
    // 独自の出力を実装できます
    public class ParseHTML : Parse
    {
        public ParseHTML() {
        }

        /// <summary>
        /// Returns the current tag name with cloned copies of its attributes, so the result stays
        /// valid after the next tag resets the list. It also empties m_tag, so a second call, or a
        /// BuildTag call afterwards, sees no name.
        /// </summary>
        public AttributeList GetTag()
        {
            AttributeList list = new AttributeList();

            list.Name = m_tag;

            m_tag = string.Empty;

            foreach (Attribute a in this.List)
            {
                list.Add((Attribute)a.Clone());
            }

            return list;
        }

        /// <summary>
        /// Rebuilds tag text from m_tag and the attributes, walking the indexer until it yields
        /// null. An attribute with a value becomes name=value wrapped in its delimiter, e.g. name
        /// width, value 50% and delimiter " give width="50%". One without a value is written as its
        /// bare name, still wrapped in the delimiter if one is set. A '\0' delimiter means nothing
        /// is wrapped.
        /// </summary>
        public string BuildTag()
        {
            string str = "<";

            str += m_tag;

            for (int i = 0; null != this[i]; ++i)
            {
                str += " ";
                if (null == this[i].Value)
                {
                    if ('\0' != this[i].Delim)
                    {
                        str += this[i].Delim;
                    }
                    str += this[i].Name;
                    if ('\0' != this[i].Delim)
                    {
                        str += this[i].Delim;
                    }
                }
                else
                {
                    str += this[i].Name;
                    if (null != this[i].Value)
                    {
                        str += "=";
                        if ('\0' != this[i].Delim)
                        {
                            str += this[i].Delim;
                        }
                        str += this[i].Value;
                        if ('\0' != this[i].Delim)
                        {
                            str += this[i].Delim;
                        }
                    }
                }
            }

            str += ">";

            return str;
        }

        protected void ParseTag()
        {
            this.m_tag = string.Empty;

            this.Clear();

            // For a comment, everything from '!' up to the closing --> goes into m_tag with
            // carriage returns dropped. Then "--" is appended and three characters are skipped, so
            // <!-- hi --> yields the name "!-- hi --" and no attributes.
            if (('!' == this.GetCurrentChar()) && ('-' == this.GetCurrentChar(1)) && ('-' == this.GetCurrentChar(2)))
            {
                while (!this.Eof())
                {
                    if (('-' == this.GetCurrentChar()) && ('-' == this.GetCurrentChar(1)) && ('>' == this.GetCurrentChar(2)))
                    {
                        break;
                    }

                    if ('\r' != this.GetCurrentChar()) {
                        this.m_tag += this.GetCurrentChar();
                    }

                    Advance();
                }

                this.m_tag += "--";

                this.Advance();
                this.Advance();
                this.Advance();

                this.ParseDelim = '\0';
                return ;
            }

            // The tag name runs until whitespace or '>'. A leading '/' is kept, so </div> yields
            // the name "/div", which is how callers tell closing tags apart.
            while (!this.Eof())
            {
                if (IsWhiteSpace(this.GetCurrentChar()) || ('>' == this.GetCurrentChar()))
                {
                    break;
                }

                this.m_tag += this.GetCurrentChar();

                this.Advance();
            }

            this.EatWhiteSpace();
            // Each pass resets the parse buffers, reads one attribute name and, unless '>' follows
            // directly, its value, then stores the attribute. A name right before '>' is still
            // stored. A tag with no attributes skips the loop because '>' is already current after
            // EatWhiteSpace.
            while ('>' != this.GetCurrentChar())
            {
                this.ParseName = string.Empty;
                this.ParseValue = string.Empty;
                this.ParseDelim = '\0';
                this.ParseAttributeName();

                if ('>' == this.GetCurrentChar())
                {
                    this.AddAttribute();
                    break;
                }

                if ('>' != this.GetCurrentChar())
                {
                    this.ParseAttributeValue();

                    this.AddAttribute();
                }
            }

            // Steps past the closing '>' so the next Parse call starts on the text after the tag.
            this.Advance();
        }

        /// <summary>
        /// Returns a text character, or '\0' when a tag was read. After '&lt;', the next character,
        /// upper-cased, decides: a letter, '!' or '/' starts a tag. Anything else, as in "a &lt;3
        /// b", is returned as text, with the '&lt;' already consumed and not returned.
        /// </summary>
        public char Parse()
        {
            if ('<' == this.GetCurrentChar())
            {
                this.Advance();

                var c = char.ToUpper(this.GetCurrentChar());

                if (((c >= 'A') && (c <= 'Z')) || ('!' == c) || ('/' == c))
                {
                    this.ParseTag();
                }
                else
                {
                    return this.AdvanceCurrentChar();
                }
            }
            else
            {
                return this.AdvanceCurrentChar();
            }

            return '\0';
        }
    }
}
