/*
 * Represents a tag: the inherited Name holds the tag name, and an ArrayList holds its Attribute
 * objects in the order they were added.
 */
using System.Collections;

namespace HTML
{
    /// <summary>
    /// 名前付きの属性リスト。タグひとつ分（Name がタグ名、List がその属性）。
    /// </summary>
    public class AttributeList : Attribute
    {
        protected ArrayList m_list = new ArrayList();

        public ArrayList List
        {
            // Returns the internal list itself, so changes made through it affect this tag.
            get { return m_list; }
        }

        public void Add(Attribute a)
        {
            m_list.Add(a);
        }

        public void Clear()
        {
            m_list.Clear();
        }

        /// <summary>
        /// index 番目の属性。範囲外は null。
        /// </summary>
        public Attribute this[int index]
        {
            get { return (index >= 0 && index < m_list.Count) ? (Attribute)m_list[index] : null; }
        }
    }
}
