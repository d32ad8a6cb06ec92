namespace VALNEVIK.Huxley.Forms.Migration.Premier
{
    using System.Drawing;
    using Rect = System.Windows.Rect;

    /// <summary>
    /// A field of a form file, Premier or Business Basics.
    /// </summary>
    public interface IField
    {
    }

    /// <summary>
    /// A field as its file holds it: the record, and the record's rectangle.
    /// </summary>
    public abstract class FormField<TInfo> : IField where TInfo : struct
    {
        public TInfo FieldInfo { get; internal set; }

        /// <summary>
        /// In inches from the page's top left.
        /// </summary>
        public Rect RectInches { get; internal set; }

        /// <summary>
        /// RectInches at 96 pixels an inch.
        /// </summary>
        public Rect RectPx => new Rect(RectInches.X * 96, RectInches.Y * 96, RectInches.Width * 96, RectInches.Height * 96);

        /// <summary>
        /// Reads what follows the record: its ExtraLen bytes, which only a text field uses.
        /// </summary>
        internal virtual void ReadExtra(FormReader reader, int extraLength)
        {
            reader.ReadBytes(extraLength);
        }
    }

    public abstract class Field : FormField<FormFieldInfoExt>
    {
    }

    public class TextField : Field
    {
        public string Text { get; private set; }

        internal override void ReadExtra(FormReader reader, int extraLength)
        {
            Text = reader.ReadText(extraLength);
        }
    }

    public class DataField : Field, IDataFieldId
    {
        public int DataFieldId => FieldInfo.FieldData.FieldId;
    }

    public class ImageField : Field
    {
        public Image Image { get; private set; }

        internal override void ReadExtra(FormReader reader, int extraLength)
        {
            base.ReadExtra(reader, extraLength);
            Image = reader.ReadBitmap();
        }
    }

    public class RectangleField : Field
    {
    }

    public class LineField : Field
    {
    }

    public class BarCodeField : Field
    {
    }

    public abstract class BBField : FormField<CustFieldFileTypeExt_V7_0>
    {
    }

    public class BBTextField : BBField
    {
        public string Text { get; private set; }

        internal override void ReadExtra(FormReader reader, int extraLength)
        {
            Text = reader.ReadText(extraLength);
        }
    }

    public class BBDataField : BBField, IDataFieldId
    {
        public int DataFieldId => FieldInfo.FieldData.TheField;
    }

    public class BBImageField : BBField
    {
        public Image Image { get; private set; }

        internal override void ReadExtra(FormReader reader, int extraLength)
        {
            base.ReadExtra(reader, extraLength);
            Image = reader.ReadBitmap();
        }
    }

    public class BBRectangleField : BBField
    {
    }

    public class BBLineField : BBField
    {
    }

    public class BBBarCodeField : BBField
    {
    }
}
