namespace VALNEVIK.Huxley.Forms.Migration.Premier
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;
    using VALNEVIK.Huxley.RF.API.FormTemplates.Views;
    using Point = System.Windows.Point;
    using Rect = System.Windows.Rect;

    /// <summary>
    /// Opens a form file for reading. Nothing is read, and nothing thrown, before Read.
    /// </summary>
    public class FormHeaderReader
    {
        private readonly string _path;

        public FormHeaderReader(string path)
        {
            _path = path;
        }

        public FormReader GetFormReader()
        {
            return new FormReader(_path);
        }
    }

    /// <summary>
    /// Reads a Premier or Business Basics form file. Little-endian; records are sequential structs
    /// with Pack = 2, so Marshal.SizeOf gives their lengths.
    /// <code>
    /// File
    ///   0   4  signature, ASCII: "PREM" a Premier form, "BBAS" a Business Basics form; anything else is not a form
    ///   4   2  short version (read past, not used)
    ///   6   2  short form type, a PremierCustomFormTypes value
    ///   8   2  short forms per page, rows        } FormInfo.PerPage = { rows, columns }
    ///   10  2  short forms per page, columns     }
    ///   12  2  short paper size, a PremierPaperSize value (any other value: not a form)
    ///   14  2  short number of fonts; per font: short font id, short name length n, n bytes of face name (code page 1252)
    ///   then   short number of fields; per field:
    ///            the record: FormFieldInfoExt (54 bytes) in a Premier file, CustFieldFileTypeExt_V7_0 (40 bytes) in a Business Basics file;
    ///            then ExtraLen bytes: a text field's text (code page 1252, trailing NULs dropped); other kinds write 0, and any bytes there are skipped;
    ///            then, for a picture field only, a device-independent bitmap: FormBitmapHeaderInfo (40 bytes), its colour table of
    ///            FormRGBQuad (ClrUsed entries; when ClrUsed is 0, 2^BitCount entries for BitCount &lt;= 8, else none), then the pixels:
    ///            SizeImage bytes, or ((Width * BitCount + 31) / 32 * 4) * |Height| when SizeImage is 0.
    ///
    /// FormFieldInfo (Premier, 50 bytes)                   CustFieldFileType_V7_0 (Business Basics, 36 bytes)
    ///   0  short FieldType (PremierFormFieldType)           0  short FieldType
    ///   2  int   FieldId (data field id; barcode's field)   2  int   TheField (data field id; barcode's field)
    ///   6  int   Left, Top, Right, Bottom: thousandths      6  int   Left, Top, Right, Bottom
    ///            of an inch from the page's top left        22 FontStuff
    ///   22 FontStuff: short FontId, short Size (points),    30 CustomFormFlagData
    ///            PremierFontStyle FontStyle (4 bytes)       34 short PenWidth
    ///   30 CustomFormFlagData: int flags
    ///   34 short PenWidth
    ///   36 short LineWidth
    ///   38 FormRGBQuad BgColor, 42 FgColor, 46 LineColor
    /// The Ext structs add int ExtraLen after these.
    ///
    /// CustomFormFlagData flags: bits 0-1 Justification (0 left, 1 centre, 2 and 3 right); bits 2-4 FormPrintOptionType
    /// (a PremierFormFieldPrintOption); bit 5 LeftBorder, 6 TopBorder, 7 RightBorder, 8 BottomBorder; bit 9 hidden.
    /// </code>
    /// Read throws what opening the file throws (such as UnauthorizedAccessException), and
    /// InvalidDataException for a file that is not a form or is cut short.
    /// </summary>
    public sealed class FormReader : IDisposable
    {
        private static readonly Encoding Ansi = Encoding.GetEncoding(1252);

        /// <summary>
        /// By PremierPaperSize, portrait; a landscape size is its portrait value plus 10.
        /// </summary>
        private static readonly string[] PaperNames =
        {
            "Letter", "Legal", "A4", "B5", "International Fanfold", "Computer Paper", "Tabloid", "A3", "Envelope #10"
        };

        /// <summary>
        /// By PremierFormFieldType.
        /// </summary>
        private static readonly Func<FormField<FormFieldInfoExt>>[] PremierFields =
        {
            () => new DataField(), () => new TextField(), () => new ImageField(),
            () => new RectangleField(), () => new LineField(), () => new BarCodeField()
        };

        private static readonly Func<FormField<CustFieldFileTypeExt_V7_0>>[] BusinessBasicFields =
        {
            () => new BBDataField(), () => new BBTextField(), () => new BBImageField(),
            () => new BBRectangleField(), () => new BBLineField(), () => new BBBarCodeField()
        };

        private readonly string _path;
        private BinaryReader _reader;

        internal FormReader(string path)
        {
            _path = path;
        }

        public FormDefinition Read()
        {
            _reader = new BinaryReader(File.OpenRead(_path));

            FormDefinition form;
            var signature = Ansi.GetString(ReadBytes(4));
            if (signature == "PREM")
            {
                form = new PremierFormDefinition();
            }
            else if (signature == "BBAS")
            {
                form = new BusinessBasicFormDefinition();
            }
            else
            {
                throw new InvalidDataException(_path + " is not a form file.");
            }

            ReadShort();
            form.HeaderInfo.PremierFormType = (PremierCustomFormTypes)ReadShort();
            form.FormInfo.PerPage = new[] { ReadShort(), ReadShort() };

            var paperSize = ReadShort();
            if (!Enum.IsDefined(typeof(PremierPaperSize), (int)paperSize))
            {
                throw new InvalidDataException(_path + " has an unknown paper size " + paperSize + ".");
            }

            form.PageInfo.SizeDisplayName = PaperNames[paperSize % 10];
            form.PageInfo.Orientation = paperSize >= 10 ? PageOrientation.Landscape : PageOrientation.Portrait;

            for (var fonts = ReadShort(); fonts > 0; fonts--)
            {
                var fontId = ReadShort();
                form.UsedFonts[fontId] = ReadText(ReadShort());
            }

            for (var fields = ReadShort(); fields > 0; fields--)
            {
                var field = form is PremierFormDefinition ? ReadField(PremierFields) : (IField)ReadField(BusinessBasicFields);
                if (field != null)
                {
                    form.Fields.Add(field);
                }
            }

            return form;
        }

        public void Dispose()
        {
            _reader?.Dispose();
        }

        /// <summary>
        /// Null for a hidden field. Both records start alike: the field type at 0, the rectangle at
        /// 6 and the flags at 30; ExtraLen ends them.
        /// </summary>
        private FormField<TInfo> ReadField<TInfo>(Func<FormField<TInfo>>[] kinds) where TInfo : struct
        {
            var record = ReadBytes(Marshal.SizeOf(typeof(TInfo)));
            var fieldType = BitConverter.ToInt16(record, 0);
            if (fieldType < 0 || fieldType >= kinds.Length)
            {
                throw new InvalidDataException(_path + " has an unknown field type " + fieldType + ".");
            }

            var field = kinds[fieldType]();
            field.FieldInfo = ToStruct<TInfo>(record);
            field.RectInches = new Rect(
                new Point(BitConverter.ToInt32(record, 6) / 1000.0, BitConverter.ToInt32(record, 10) / 1000.0),
                new Point(BitConverter.ToInt32(record, 14) / 1000.0, BitConverter.ToInt32(record, 18) / 1000.0));
            field.ReadExtra(this, BitConverter.ToInt32(record, record.Length - 4));

            var flags = new CustomFormFlagData { Flags = BitConverter.ToInt32(record, 30) };
            return flags.Hidden ? null : field;
        }

        /// <summary>
        /// Reads a device-independent bitmap and puts a BITMAPFILEHEADER before it.
        /// </summary>
        internal Image ReadBitmap()
        {
            var headerBytes = ReadBytes(Marshal.SizeOf(typeof(FormBitmapHeaderInfo)));
            var header = ToStruct<FormBitmapHeaderInfo>(headerBytes);
            var colours = header.ClrUsed != 0 ? (int)header.ClrUsed : header.BitCount <= 8 ? 1 << header.BitCount : 0;
            var colourTable = ReadBytes(colours * Marshal.SizeOf(typeof(FormRGBQuad)));
            var pixels = ReadBytes(header.SizeImage != 0
                ? (int)header.SizeImage
                : (header.Width * header.BitCount + 31) / 32 * 4 * Math.Abs(header.Height));

            var pixelOffset = 14 + headerBytes.Length + colourTable.Length;
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write((byte)'B');
            writer.Write((byte)'M');
            writer.Write(pixelOffset + pixels.Length);
            writer.Write(0);
            writer.Write(pixelOffset);
            writer.Write(headerBytes);
            writer.Write(colourTable);
            writer.Write(pixels);
            stream.Position = 0;
            return Image.FromStream(stream);
        }

        internal string ReadText(int length)
        {
            return Ansi.GetString(ReadBytes(length)).TrimEnd('\0');
        }

        /// <summary>
        /// Throws InvalidDataException where fewer bytes are left.
        /// </summary>
        internal byte[] ReadBytes(int count)
        {
            var stream = _reader.BaseStream;
            if (count < 0 || count > stream.Length - stream.Position)
            {
                throw new InvalidDataException(_path + " is cut short.");
            }

            return _reader.ReadBytes(count);
        }

        private short ReadShort()
        {
            return BitConverter.ToInt16(ReadBytes(2), 0);
        }

        private static T ToStruct<T>(byte[] bytes) where T : struct
        {
            var handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                return (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
            }
            finally
            {
                handle.Free();
            }
        }
    }
}
