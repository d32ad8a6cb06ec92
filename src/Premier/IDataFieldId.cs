namespace VALNEVIK.Huxley.Forms.Migration.Premier
{
    using System;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

public interface IDataFieldId
{
    int DataFieldId { get; }
}

    /// <summary>
    /// Implicit values run 0 to 5 in declaration order and must stay aligned with the numbers
    /// stored in the form files.
    /// </summary>
    public enum PremierFormFieldType
    {
        PrintData = 0, /* a Data Type Field eg. Ext 69420,10 no 69210, dt 35 tx "CusName" ln 1 */
        PrintText,     /* a Literal Text eg 1 0 1 4 00230957, "Please make payment by the due date"*/
        PrintPict,     /* a Picture or Logo file */      
        PrintRect,     /* a formatting rectangle - border */
        PrintLine,     /* a formatting rule - Horizontal/Vertical */
        PrintBarcode   /* a Barcode */
    }   /* PremierFormFieldType */

    /// <summary>
    /// Numbers are implicit from zero, so FirstPage is 5; new members must be appended to keep
    /// stored values meaning the same.
    /// </summary>
    public enum PremierFormFieldPrintOption
    {
        EveryPage = 0,
        DetailLine,
        LastPage,
        DetailLastPage,
        DetailCopy,   /* Detail Line on subsequent copies */
          FirstPage
     }    /* PremierFormFieldPrintOption */
    
    
    /* valid values for the paper size of a form */
    public enum PremierPaperSize
    {
        /// <summary>
        /// Portrait sizes use 0 to 8 and each landscape variant is its portrait value plus 10, so 9
        /// is unused and Envelope_10 (8) pairs with 18.
        /// </summary>
        US_Letter = 0,
        US_Legal = 1,
        A4_Letter = 2,
        B5_Letter = 3,
        Intl_Fanfold = 4,
        Computer_Paper = 5,
        Tabloid = 6,
        A3_Tabloid = 7,
        Envelope_10 = 8,
        US_Letter_Landscape = 10,
        US_Legal_Landscape = 11,
        A4_Letter_Landscape = 12,
        B5_Letter_Landscape = 13,
        Intl_Fanfold_Landscape = 14,
        Computer_Paper_Landscape = 15,
        Tabloid_Landscape = 16,
        A3_Tabloid_Landscape = 17,
        Envelope_10_Landscape = 18
    } /* PremierPaperSize */

    /* struct to hold bitmap information - note 'Bits'
     * pointer points HGLOBAL with pointer to actual bitmap */
    public struct FormBitmap
    {
        /// <summary>
        /// Fields are declared in native order; Planes and BitsPixel are two-byte values, so
        /// reordering changes the marshalled offsets.
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        public int Type;         /* bitmap type */
        [MarshalAs(UnmanagedType.I4)]
        public int Width;            /* in pixels */
        [MarshalAs(UnmanagedType.I4)]
        public int Height;           /* in raster lines */
        [MarshalAs(UnmanagedType.I4)]
        public int WidthBytes;       /* in bytes - rounded to even # */
        [MarshalAs(UnmanagedType.U2)]
        public ushort Planes;        /* # of bit planes */
        [MarshalAs(UnmanagedType.U2)]
        public ushort BitsPixel;     /* # of bits per pixel per plane */
        /// <summary>
        /// Bits refers to a global memory handle, not the pixel data itself, and must be locked
        /// before the bits can be read.
        /// </summary>
        public IntPtr Bits;             /* ptr to HGLOBAL with actual bits */
    } /* FormBitmap */

    public struct FormPaletteEntry
    {
        public byte Red;
        public byte Green;
        public byte Blue;
        public byte Flags;
    } /* FormPaletteEntry */


    /// <summary>
    /// Field order and widths follow BITMAPINFOHEADER, so Size should hold the structure size, 40
    /// bytes.
    /// </summary>
    public struct FormBitmapHeaderInfo // formed from BITMAPINFOHEADER	in wingdi.h
    {
        public uint Size;
        public int Width;
        public int Height;
        public ushort Planes;
        public ushort BitCount;
        public uint Compression;
        public uint SizeImage;
        public int XPelsPerMeter;
        public int YPelsPerMeter;
        public uint ClrUsed;
        public uint ClrImportant;

    } // BitmapHeaderInfo

    public struct FormBitmapInfo
    {
        public FormBitmapHeaderInfo Header;
        /// <summary>
        /// Holds only the first colour table entry; further entries must follow it in the same
        /// unmanaged block.
        /// </summary>
        public FormRGBQuad Colors;
    } // BitmapInfo

    public struct FormLogPalette
    {
        public ushort Version;
        public ushort NumEntries;
        /// <summary>
        /// Only the first palette entry is declared; a palette with NumEntries above one needs a
        /// larger unmanaged buffer passed to CreatePalette.
        /// </summary>
        public FormPaletteEntry PalEntry;
    } //LogPalette


    /// <summary>
    /// Each channel is a 16-bit value, unlike FormRGBQuad, which stores one byte per channel.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public struct FormRGBColor
    {

        [MarshalAs(UnmanagedType.U2)]
        public ushort Red;
        [MarshalAs(UnmanagedType.U2)]
        public ushort Green;
        [MarshalAs(UnmanagedType.U2)]
        public ushort Blue;
    }


    public struct FormRGBQuad // formed from RGBQUAD in wingdi.h
    {
        /// <summary>
        /// Blue comes first to match RGBQUAD; swapping this order to red first would reverse
        /// colours in DIBs.
        /// </summary>
        public byte Blue;
        public byte Green;
        public byte Red;
        public byte Reserved;
    }

    /// <summary>
    /// Pack = 2 matches CustFieldFileTypeExt_V7_0 so ExtraLen sits directly after the field record.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public struct FormFieldInfoExt
    {
        public FormFieldInfo FieldData;
        public int ExtraLen;               // Used by strings only
    }

    /// <summary>
    /// Win32 Api Helpers
    /// </summary>
    public static class Win32ApiHelpers
    {
        /// <summary>
        /// PC_ values are palette entry flags and SRCCOPY is the BitBlt raster operation that
        /// copies the source unchanged.
        /// </summary>
        public const int PC_RESERVED = 1,
                         PC_EXPLICIT = 2,
                         PC_NOCOLLAPSE = 4,
                         SRCCOPY = 0x00CC0020;
        /// <summary>
        /// Declared long although CreateDIBitmap takes a uint, so it must be cast when passed.
        /// </summary>
        public const long CBM_INIT = 4;

        [DllImport("gdi32.dll", EntryPoint = "CreateDIBitmap")]
        public static extern IntPtr CreateDIBitmap(IntPtr hdc, [In] ref FormBitmapHeaderInfo lpbmih, uint fdwInit,
                                              byte[] lpbInit, [In] ref FormBitmapInfo lpbmi, uint fuUsage);

        [DllImport("gdi32.dll", EntryPoint = "CreateBitmap")]
        public static extern IntPtr CreateBitmap(int nWidth, int nHeight, uint cPlanes, uint cBitsPerPel, IntPtr lpvBits);

        /// <summary>
        /// The returned DC must be released with DeleteDC, not ReleaseDC, once finished.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "CreateCompatibleDC", SetLastError = true)]
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        /// <summary>
        /// Returns the previously selected object, which should be selected back before the DC is
        /// deleted.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "SelectObject", ExactSpelling = true, SetLastError = true)]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

        [DllImport("gdi32.dll", EntryPoint = "SelectPalette")]
        public static extern IntPtr SelectPalette(
            IntPtr hDC,           // handle to device context
            IntPtr hPalette,      // handle to logical palette
            bool bForceBackground  // foreground/background mode
        );

        [DllImport("gdi32.dll", EntryPoint = "RealizePalette")]
        public static extern int RealizePalette(
            IntPtr hDC           // handle to device context
        );

        [DllImport("gdi32.dll", EntryPoint = "GetDeviceCaps")]
        public static extern int GetDeviceCaps(IntPtr hDC, int nIndex);

        [DllImport("gdi32.dll", EntryPoint = "CreatePalette")]
        public static extern IntPtr CreatePalette([In] IntPtr lpLogPalette);  // pointer to logical color palette

        [DllImport("gdi32.dll", EntryPoint = "CreateCompatibleBitmap")]
        public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int nWidth, int nHeight);

        [DllImport("gdi32.dll", EntryPoint = "DeleteDC")]
        public static extern IntPtr DeleteDC(IntPtr hDc);

        /// <summary>
        /// Despite the parameter name, this takes any GDI object handle such as a bitmap or
        /// palette.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
        public static extern IntPtr DeleteObject(IntPtr hDc);

        /// <summary>
        /// Only for DCs obtained from a window; memory DCs go to DeleteDC.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "ReleaseDC")]
        public static extern IntPtr ReleaseDC(IntPtr hWnd, IntPtr hDc);

        [DllImport("gdi32.dll", EntryPoint = "BitBlt")]
        public static extern int BitBlt(
          IntPtr hdcDest, // handle to destination device context
          int nXDest,     // x-coordinate of upper-left corner of dest. rectangle
          int nYDest,     // y-coordinate of upper-left corner of dest. rectangle
          int nWidth,     // width of the destination rectangle
          int nHeight,    // height of the destination rectangle
          IntPtr hdcSrc,  // handle to source device context
          int nXSrc,      // x-coordinate of upper-left corner of source rectangle
          int nYSrc,      // y-coordinate of upper-left corner of source rectangle
          int dwRop       // raster operation code
          );
    }
}
