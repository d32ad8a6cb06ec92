namespace VALNEVIK.Huxley.Forms.Migration.Premier
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// A Premier field record, 50 bytes. The rectangle is in thousandths of an inch from the page's
    /// top left; FieldId is a data field's id, or the field a barcode shows.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public struct FormFieldInfo
    {
        public short FieldType;        /* a PremierFormFieldType */
        public int FieldId;
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
        public FontStuff FontStuff;
        public CustomFormFlagData CustomFormFlagData;
        public short PenWidth;
        public short LineWidth;
        public FormRGBQuad BgColor;
        public FormRGBQuad FgColor;
        public FormRGBQuad LineColor;
    }

    /// <summary>
    /// A Business Basics field record, 36 bytes: a Premier record's first 36 bytes, with no line
    /// width or colours.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public struct CustFieldFileType_V7_0
    {
        public short FieldType;
        public int TheField;
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
        public FontStuff FontStuff;
        public CustomFormFlagData CustomFormFlagData;
        public short PenWidth;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public struct FontStuff
    {
        public short FontId;           /* a key of the form's used fonts */
        public short Size;             /* in points */
        public PremierFontStyle FontStyle;
    }

    /// <summary>
    /// Bits 0-1 justification (0 left, 1 centre, 2 and 3 right), bits 2-4 the print option, bits
    /// 5-8 the left, top, right and bottom borders, bit 9 hidden.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public struct CustomFormFlagData
    {
        public int Flags;

        public int Justification => Flags & 3;
        public PremierFormFieldPrintOption FormPrintOptionType => (PremierFormFieldPrintOption)((Flags >> 2) & 7);
        public bool LeftBorder => (Flags & 0x20) != 0;
        public bool TopBorder => (Flags & 0x40) != 0;
        public bool RightBorder => (Flags & 0x80) != 0;
        public bool BottomBorder => (Flags & 0x100) != 0;
        public bool Hidden => (Flags & 0x200) != 0;
    }
}
