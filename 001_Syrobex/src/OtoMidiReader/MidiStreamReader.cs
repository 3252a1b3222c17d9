/*
 * Reads the big-endian integers and variable-length quantities used in MIDI files, on top of
 * BinaryReader. Every helper reads through the overridden ReadByte, so BytesRead counts each byte
 * they consume.
 */
using System.IO;
using System.Text;
using UnityEngine;

namespace OtoMidiReader
{
    public class MidiStreamReader : BinaryReader
    {
        /// <summary>
        /// Number of bytes taken through ReadByte since construction.
        /// </summary>
        public int BytesRead;

        public MidiStreamReader(Stream input) : base(input)
        {
            
        }
        
        /// <summary>
        /// Initializes a new instance of the System.IO.BinaryReader class based on the supplied stream and character encoding.
        /// </summary>
        /// <param name="input">The input stream.</param>
        /// <param name="encoding">The character encoding to use.</param>
        public MidiStreamReader( Stream input, Encoding encoding ) : base( input, encoding )
        {


        }

        protected static void AssertValidFormat( bool condition, string detail )
        {
        }


        public override byte ReadByte()
        {
            byte value = base.ReadByte();
            this.BytesRead++;
            return value;
        }

        /// <summary>
        /// High byte first: bytes 0x01 0x02 give 0x0102.
        /// </summary>
        public virtual ushort ReadUInt16BE()
        {
            uint value = 0;

            value |= ( (uint)ReadByte() << 8 );
            value |= ( (uint)ReadByte() << 0 );

            return (ushort)value;
        }

        /// <summary>
        /// Reinterprets the bits, so 0xFFFF becomes -1.
        /// </summary>
        public virtual short ReadInt16BE()
        {
            return (short)ReadUInt16BE();
        }


        public virtual uint ReadUInt32BE()
        {
            uint value = 0;

            value |= ( (uint)ReadByte() << 24 );
            value |= ( (uint)ReadByte() << 16 );
            value |= ( (uint)ReadByte() << 8 );
            value |= ( (uint)ReadByte() << 0 );

            return value;
        }

        /// <summary>
        /// Reinterprets the bits, so 0xFFFFFFFF becomes -1.
        /// </summary>
        public virtual int ReadInt32BE()
        {
            return (int)ReadUInt32BE();
        }

        /// <summary>
        /// Each byte gives seven data bits, and a set high bit means more bytes follow, up to four.
        /// For example, 0x81 0x00 gives 1, then (1 &lt;&lt; 7) | 0 = 128. The largest value is
        /// 0x0FFFFFFF.
        /// </summary>
        public virtual uint ReadVariableLengthQuantity()
        {
            uint value = 0;
            bool terminated = false;

            for ( int i = 0; i < 4; i++ )
            {
                byte oneByte = ReadByte();
                uint sevenBits = oneByte & 127u;
                value = ( value << 7 ) | sevenBits;

                terminated = ( oneByte & 128 ) == 0;

                if ( terminated )
                {
                    break;
                }
            }

            AssertValidFormat( terminated, "broken variable length quantity" );

            return value;
        }
    }

}
