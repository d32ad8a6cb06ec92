/*
 * Builds a form file in memory for tests. The constructor writes the header, the font table and
 * the field count. Field and Bitmap then append records in the order they are called, and ToArray
 * returns all bytes so far. Every write goes through one BinaryWriter over one MemoryStream, so
 * the caller must make as many Field calls as the fieldCount passed in.
 */
namespace VALNEVIK.Huxley.Forms.Migration.Tests
{
    using System.IO;
    using System.Text;
    using VALNEVIK.Huxley.Forms.Migration.Premier;

    /// <summary>
    /// Writes a form file byte by byte after the layout in FormReader's summary.
    /// </summary>
    internal sealed class FormFileWriter
    {
        private readonly MemoryStream _stream = new MemoryStream();
        private readonly BinaryWriter _out;
        /// <summary>
        /// Set once in the constructor; it decides whether each field record carries the Premier
        /// line width and colour block.
        /// </summary>
        private readonly bool _premier;

        public FormFileWriter(bool premier, PremierCustomFormTypes formType, short rows, short columns, PremierPaperSize paperSize, short fieldCount, params string[] fonts)
        {
            _out = new BinaryWriter(_stream);
            _premier = premier;
            _out.Write(Encoding.ASCII.GetBytes(premier ? "PREM" : "BBAS"));
            _out.Write((short)7);
            _out.Write((short)formType);
            _out.Write(rows);
            _out.Write(columns);
            _out.Write((short)paperSize);
            _out.Write((short)fonts.Length);
            for (var i = 0; i < fonts.Length; i++)
            {
                // Font ids are 1-based, so fonts "A" and "B" get ids 1 and 2. Each name is written
                // as its length as a short, then its ASCII bytes.
                _out.Write((short)(i + 1));
                _out.Write((short)fonts[i].Length);
                _out.Write(Encoding.ASCII.GetBytes(fonts[i]));
            }

            _out.Write(fieldCount);
        }

        /// <summary>
        /// The rectangle in thousandths of an inch. Pen width 2; a Premier record adds line width 3
        /// and the colours (blue, green, red) 1,2,3 / 4,5,6 / 7,8,9.
        /// </summary>
        public FormFileWriter Field(PremierFormFieldType type, int id, int left, int top, int right, int bottom, int flags = 0, byte[] extra = null, short fontId = 0, short fontSize = 0, PremierFontStyle fontStyle = PremierFontStyle.Regular)
        {
            _out.Write((short)type);
            _out.Write(id);
            _out.Write(left);
            _out.Write(top);
            _out.Write(right);
            _out.Write(bottom);
            _out.Write(fontId);
            _out.Write(fontSize);
            _out.Write((int)fontStyle);
            _out.Write(flags);
            _out.Write((short)2);
            if (_premier)
            {
                _out.Write((short)3);
                _out.Write(new byte[] { 1, 2, 3, 0, 4, 5, 6, 0, 7, 8, 9, 0 });
            }

            // A null extra becomes empty, so the record still ends with a length of 0 and no
            // payload.
            extra = extra ?? new byte[0];
            _out.Write(extra.Length);
            _out.Write(extra);
            return this;
        }

        /// <summary>
        /// A 2 x 3 bitmap of 24 bits a pixel, with no colour table: rows of 8 bytes.
        /// </summary>
        public FormFileWriter Bitmap()
        {
            // The header size is 40, then width 2, height 3, one plane and 24 bits a pixel. After
            // that come 24 zero bytes that fill out the 40-byte header.
            _out.Write(40);
            _out.Write(2);
            _out.Write(3);
            _out.Write((short)1);
            _out.Write((short)24);
            _out.Write(new byte[24]);
            // Each row holds 2 pixels of 3 bytes, so 6 bytes, padded to 8. Three rows give 24 zero
            // bytes.
            _out.Write(new byte[3 * 8]);
            return this;
        }

        public byte[] ToArray()
        {
            // Returns the whole stream from its start without closing the writer, so more records
            // can still be appended afterwards.
            return _stream.ToArray();
        }
    }
}
