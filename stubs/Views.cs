// Stand-in for the host product's form view and page setup: a plain replacement that holds what the
// migration sets and writes it out as XAML. No rendering, printing or designer. Not the host's code.
namespace VALNEVIK.Huxley.RF.API.FormTemplates.Views
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;

    public enum PageOrientation
    {
        Portrait,
        Landscape
    }

    public enum PageMarginName
    {
        Zero,
        Normal
    }

    public class RFPageMargin
    {
        public RFPageMargin(PageMarginName name, double inches)
        {
            Name = name;
            Inches = inches;
        }

        public PageMarginName Name { get; }
        public double Inches { get; }
    }

    /// <summary>
    /// A paper size, portrait, in inches.
    /// </summary>
    public class RFPageMediaSize
    {
        public RFPageMediaSize(string name, double width, double height)
        {
            Name = name;
            Width = width;
            Height = height;
        }

        public string Name { get; }
        public double Width { get; }
        public double Height { get; }
    }

    public static class RFPageInfoFactory
    {
        private static readonly RFPageMediaSize[] MediaSizes =
        {
            new RFPageMediaSize("Letter", 8.5, 11),
            new RFPageMediaSize("Legal", 8.5, 14),
            new RFPageMediaSize("A4", 8.27, 11.69),
            new RFPageMediaSize("B5", 7.17, 10.12),
            new RFPageMediaSize("International Fanfold", 8.5, 12),
            new RFPageMediaSize("Computer Paper", 14.875, 11),
            new RFPageMediaSize("Tabloid", 11, 17),
            new RFPageMediaSize("A3", 11.69, 16.54),
            new RFPageMediaSize("Envelope #10", 4.125, 9.5)
        };

        public static IEnumerable<RFPageMargin> GetPageMargins()
        {
            return new[] { new RFPageMargin(PageMarginName.Zero, 0), new RFPageMargin(PageMarginName.Normal, 0.5) };
        }

        /// <summary>
        /// Null for a name it does not know.
        /// </summary>
        public static RFPageMediaSize GetPageMediaSize(string name)
        {
            return MediaSizes.FirstOrDefault(m => m.Name == name);
        }
    }

    /// <summary>
    /// A form's page: its setup and the controls on its body, placed by their margins.
    /// </summary>
    public class FormView
    {
        public FormView(object workspaceViewModel, Type dataModelType)
        {
            WorkspaceViewModel = workspaceViewModel;
            DataModelType = dataModelType;
        }

        public object WorkspaceViewModel { get; }
        public Type DataModelType { get; }
        public int Rows { get; set; } = 1;
        public int Columns { get; set; } = 1;
        public RFPageMediaSize PageMediaSize { get; set; }
        public PageOrientation Orientation { get; set; }
        public RFPageMargin PageMargin { get; private set; }
        public Collection<FrameworkElement> BodyItems { get; } = new Collection<FrameworkElement>();

        /// <summary>
        /// The page in pixels, 96 an inch, turned for landscape.
        /// </summary>
        public Size PageSize
        {
            get
            {
                var width = PageMediaSize.Width * 96;
                var height = PageMediaSize.Height * 96;
                return Orientation == PageOrientation.Landscape ? new Size(height, width) : new Size(width, height);
            }
        }

        public void SetPageMargin(RFPageMargin pageMargin)
        {
            PageMargin = pageMargin;
        }

        /// <summary>
        /// The body items on a grid of the page's size, as XAML.
        /// </summary>
        public string ToXaml()
        {
            var page = new Grid
            {
                Width = PageSize.Width,
                Height = PageSize.Height,
                Margin = new Thickness((PageMargin == null ? 0 : PageMargin.Inches) * 96)
            };
            foreach (var item in BodyItems)
            {
                page.Children.Add(item);
            }

            return XamlWriter.Save(page);
        }
    }
}
