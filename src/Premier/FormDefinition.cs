namespace VALNEVIK.Huxley.Forms.Migration.Premier
{
    using System.Collections.Generic;
    using VALNEVIK.Huxley.RF.API.FormTemplates.Views;

    /// <summary>
    /// A form file as read; its subtype tells which product wrote it.
    /// </summary>
    public abstract class FormDefinition
    {
        internal readonly List<IField> Fields = new List<IField>();

        public HeaderInfo HeaderInfo { get; } = new HeaderInfo();
        public FormInfo FormInfo { get; } = new FormInfo();
        public PageInfo PageInfo { get; } = new PageInfo();
        public FormFonts UsedFonts { get; } = new FormFonts();

        /// <summary>
        /// The fields in file order; hidden fields are left out when the file is read.
        /// </summary>
        public IEnumerable<IField> GetActiveFields()
        {
            return Fields;
        }
    }

    public class PremierFormDefinition : FormDefinition
    {
    }

    public class BusinessBasicFormDefinition : FormDefinition
    {
    }

    public class HeaderInfo
    {
        public PremierCustomFormTypes PremierFormType { get; internal set; }
    }

    public class FormInfo
    {
        /// <summary>
        /// Forms a page: { rows, columns }.
        /// </summary>
        public short[] PerPage { get; internal set; }
    }

    public class PageInfo
    {
        public string SizeDisplayName { get; internal set; }
        public PageOrientation Orientation { get; internal set; }
    }

    /// <summary>
    /// A form's fonts: font id to face name.
    /// </summary>
    public class FormFonts : Dictionary<short, string>
    {
    }
}
