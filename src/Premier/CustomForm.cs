namespace VALNEVIK.Huxley.Forms.Migration.Premier
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Values are implicit and sequential from zero, so inserting or reordering a member shifts
    /// every later number read from stored form data.
    /// </summary>
    public enum PremierCustomFormTypes
    {
        MCF_CHECKS = 0, /* 1 per check cut */
        MCF_SERVINV,    /* service - professional service invoices */
        MCF_ITEMINV, /* product - printed on PIN printer */
        MCF_PROINV, /* product - printed on laser printer (invoice) */
        MCF_SERVINVPACK, /* service - professional service invoices */
        MCF_ITEMINVPACK, /* product - printed on laser printer (packing slip) */
        MCF_PROINVPACK,    /* product - printed on laser printer (packing slip) */
        MCF_SERVINVLABEL, /* service - professional service invoices */
        MCF_ITEMINVLABEL, /* product - printed on laser printer (mail label) */
        MCF_PROINVLABEL, /* product - printed on laser printer (mail label) */
        MCF_SERVPO, /* service - professional service invoices */
        MCF_ITEMPO, /* product - printed on PIN printer */
        MCF_PROPO,  /* product - printed on laser printer */
        MCF_INVSTAT, /* invoice statements */
        MCF_ACTSTAT,     /* account statements */
        MCF_LABELS,  /* label printing */
        MCF_W2S,
        MCF_1099S,
        MCF_T4,  /* should only need one copy */
        MCF_T4SUMMARY, /* should only need one copy */
        MCF_RL1S,   /* should only need one copy */
        MCF_GROUPCERT,   /* Employee certificate for group certificates */
        MCF_MAGMEDIA,   /* Magnetic media (1099/ RL1 MMREF.DBF printing) */
        MCF_TIMEINV,    /* Service invoice printed with timebilling information */
        MCF_TIMEINVLABEL,    /* Invoice timebilling label printing */
        MCF_P14,     /* Quebec employee earnings */
        MCF_RECEIPTS, /* moved from 92 release */
        /// <summary>
        /// The MFC_ prefix differs from its neighbours; the name is kept as is because callers may
        /// refer to it.
        /// </summary>
        MFC_GSTRETURN,  /* Australian BAS return */
        MCF_W3S,   /* US Transmittal issue */
        MCF_1096S, /* US Transmittal issue */
        MCF_SUPERCHOICE, /* AUS Custom Form Selected By Superchoice PlugIn */
        MCF_REMITPAYBILL, /* Print Vendor Payment Remittance Advice - US */
        MCF_REMITSPENDMONEY, /* Print Spend Money Remittance Advice - US */
        MCF_REMITCREDIT, /* Print Customer Credit Remittance Advice - US */
        MCF_PAYSLIP, /* Print Payroll Payslip */
        MCF_P60

    }

    /* font style modifiers */
    [Flags]
    public enum PremierFontStyle
    {
        /// <summary>
        /// Flags combine by bitwise OR, so Bold | Italic is 3 and Regular means no bits set.
        /// </summary>
        Regular = 0,
        Bold = 1,
        Italic = 2,
        Underline = 4,
        Strikeout = 8
    }

    /// <summary>
    /// Pack = 2 keeps the int after FieldData on a two-byte boundary so the layout matches the
    /// stored record byte for byte.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public struct CustFieldFileTypeExt_V7_0
    {
        public CustFieldFileType_V7_0 FieldData;
        public int ExtraLen;           /* Used by strings only */
    } /* CustFieldFileTypeExt_V7_0 */
}
