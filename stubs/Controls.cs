// Stand-in for the host product's form controls: plain WPF elements that hold what the migration
// sets on them. No designer or printing. Not the host's code.
namespace VALNEVIK.Huxley.RF.Core.Presentation.Controls
{
    public enum ViewMode
    {
        ReadOnly,
        Print
    }

    public interface IFormControl
    {
        ViewMode Mode { get; set; }
    }
}

namespace VALNEVIK.Huxley.RF.Forms.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using VALNEVIK.Huxley.RF.Core.Presentation.Controls;

    public enum FormControlPrintOption
    {
        FormControlPrintOptionAlways,
        FormControlPrintOptionFirstPage,
        FormControlPrintOptionLastPage,
        FormControlPrintOptionNever,
        PrintRecord
    }

    public enum TableBorderType
    {
        None
    }

    public class FormLabel : TextBlock, IFormControl
    {
        public ViewMode Mode { get; set; }
        public FormControlPrintOption FormControlPrintOption { get; set; }
        public Brush Stroke { get; set; }
        public double StrokeThickness { get; set; }
    }

    public class FormDataBoundLabel : FormLabel
    {
        /// <summary>
        /// The name of the data model's property that the label shows.
        /// </summary>
        public string DataField { get; set; }
        public string DataFormatString { get; set; }
    }

    public class FormBarcodeLabel : FormDataBoundLabel
    {
    }

    public class RFPageNumber : FormLabel
    {
    }

    public class RFImage : Image, IFormControl
    {
        public ViewMode Mode { get; set; }
        public FormControlPrintOption FormControlPrintOption { get; set; }
    }

    public class RFRectangle : Shape, IFormControl
    {
        public ViewMode Mode { get; set; }
        public FormControlPrintOption FormControlPrintOption { get; set; }

        protected override Geometry DefiningGeometry => new RectangleGeometry(new Rect(RenderSize));
    }

    public class RFLine : Shape, IFormControl
    {
        public ViewMode Mode { get; set; }
        public FormControlPrintOption FormControlPrintOption { get; set; }
        public Point StartPoint { get; set; }
        public Point EndPoint { get; set; }

        protected override Geometry DefiningGeometry => new LineGeometry(StartPoint, EndPoint);
    }

    public class FormTable : DataGrid, IFormControl
    {
        public ViewMode Mode { get; set; }
        public FormControlPrintOption FormControlPrintOption { get; set; }
        public bool ShowColumnHeaders { get; set; }
        public TableBorderType BorderType { get; set; }

        /// <summary>
        /// The name of the data model's collection that gives the table its rows.
        /// </summary>
        public string DataCollection { get; set; }
    }

    public class FormTableColumn : DataGridTextColumn
    {
        public Thickness Padding { get; set; }
        public HorizontalAlignment ContentAlignment { get; set; }
    }
}
