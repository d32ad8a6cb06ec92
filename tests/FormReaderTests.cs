/*
 * Builds form files in memory with FormFileWriter, writes each one to a temporary file and reads
 * it back through FormHeaderReader's form reader. Each test then checks the definition it gets:
 * its kind, header, page, fonts and active fields. The writer's first argument picks the file
 * kind, and the reader must answer with a Premier or a Business Basics definition to match. Broken
 * files must fail with InvalidDataException, and a missing file must fail only when Read is
 * called.
 */
namespace VALNEVIK.Huxley.Forms.Migration.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using VALNEVIK.Huxley.Forms.Migration.Premier;
    using VALNEVIK.Huxley.RF.API.FormTemplates.Views;
    using Xunit;

    public class FormReaderTests
    {
        /// <summary>
        /// The reader is built from a path, so the bytes go through a real file. The finally
        /// deletes that file even when Read throws, which the invalid-data cases rely on.
        /// </summary>
        private static FormDefinition Read(byte[] file)
        {
            var path = Path.GetTempFileName();
            File.WriteAllBytes(path, file);
            try
            {
                // The reader is disposed and the file deleted before any assertion runs, so the
                // tests check a definition that no longer has its file behind it.
                using (var reader = new FormHeaderReader(path).GetFormReader())
                {
                    return reader.Read();
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void PremierFileReadsIntoItsFieldsAndPage()
        {
            // Builds the field's flag word. Bit 0 gives justification 1, and the print option is
            // shifted up from bit 2. The bits 0x20 and 0x100 are the two borders that the
            // assertions below expect back as the left and bottom borders.
            const int CentredLastPageLeftAndBottomBorder = 1 | (int)PremierFormFieldPrintOption.LastPage << 2 | 0x20 | 0x100;
            // After the kind flag come the form type, 2 and 1 forms per page, the paper size, and
            // a count of 7 that matches the seven Field calls. Then come font names, which the
            // reader numbers from 1. Field takes the type, the field id, then left, top, right and
            // bottom in thousandths of an inch.
            var file = new FormFileWriter(true, PremierCustomFormTypes.MCF_ITEMINV, 2, 1, PremierPaperSize.A4_Letter_Landscape, 7, "Arial", "Courier New")
                .Field(PremierFormFieldType.PrintText, 0, 1000, 500, 3500, 750, CentredLastPageLeftAndBottomBorder, Encoding.ASCII.GetBytes("Total due\0\0"), 2, 12, PremierFontStyle.Bold | PremierFontStyle.Italic)
                .Field(PremierFormFieldType.PrintData, 681, 0, 0, 1000, 250, (int)PremierFormFieldPrintOption.DetailLine << 2)
                .Field(PremierFormFieldType.PrintPict, 0, 0, 0, 500, 500).Bitmap()
                .Field(PremierFormFieldType.PrintRect, 0, 0, 0, 500, 500, extra: new byte[3])
                .Field(PremierFormFieldType.PrintText, 0, 0, 0, 500, 500, 0x200, Encoding.ASCII.GetBytes("hidden"))
                .Field(PremierFormFieldType.PrintLine, 0, 0, 0, 500, 0)
                .Field(PremierFormFieldType.PrintBarcode, 682, 0, 0, 500, 500)
                .ToArray();

            var form = Read(file);

            Assert.IsType<PremierFormDefinition>(form);
            Assert.Equal(PremierCustomFormTypes.MCF_ITEMINV, form.HeaderInfo.PremierFormType);
            Assert.Equal(new short[] { 2, 1 }, form.FormInfo.PerPage);
            Assert.Equal("A4", form.PageInfo.SizeDisplayName);
            Assert.Equal(PageOrientation.Landscape, form.PageInfo.Orientation);
            Assert.Equal("Arial", form.UsedFonts[1]);
            Assert.Equal("Courier New", form.UsedFonts[2]);

            var fields = form.GetActiveFields().ToList();
            // Seven fields are written but six come back. The text field flagged 0x200 is dropped
            // by GetActiveFields, and the others keep their written order.
            Assert.Equal(new[] { typeof(TextField), typeof(DataField), typeof(ImageField), typeof(RectangleField), typeof(LineField), typeof(BarCodeField) },
                         fields.Select(f => f.GetType()));

            var text = (TextField)fields[0];
            var data = text.FieldInfo.FieldData;
            // The two NUL bytes written after the text are not part of Text.
            Assert.Equal("Total due", text.Text);
            // The field was written as left 1000, top 500, right 3500 and bottom 750. That gives x
            // 1, y 0.5, width 2.5 and height 0.25 inches, and at 96 pixels an inch it gives 96,
            // 48, 240 and 24.
            Assert.Equal(new Rect(1, 0.5, 2.5, 0.25), text.RectInches);
            Assert.Equal(new Rect(96, 48, 240, 24), text.RectPx);
            Assert.Equal(2, data.FontStuff.FontId);
            Assert.Equal(12, data.FontStuff.Size);
            Assert.Equal(PremierFontStyle.Bold | PremierFontStyle.Italic, data.FontStuff.FontStyle);
            Assert.Equal(1, data.CustomFormFlagData.Justification);
            Assert.Equal(PremierFormFieldPrintOption.LastPage, data.CustomFormFlagData.FormPrintOptionType);
            Assert.Equal(new[] { true, false, false, true },
                         new[] { data.CustomFormFlagData.LeftBorder, data.CustomFormFlagData.TopBorder, data.CustomFormFlagData.RightBorder, data.CustomFormFlagData.BottomBorder });
            Assert.Equal(2, data.PenWidth);
            Assert.Equal(3, data.LineWidth);
            // Each colour is checked as red, green, blue, for the background, foreground and line
            // colours in turn.
            Assert.Equal(new byte[] { 3, 2, 1, 6, 5, 4, 9, 8, 7 },
                         new[] { data.BgColor.Red, data.BgColor.Green, data.BgColor.Blue, data.FgColor.Red, data.FgColor.Green, data.FgColor.Blue, data.LineColor.Red, data.LineColor.Green, data.LineColor.Blue });

            Assert.Equal(681, ((DataField)fields[1]).DataFieldId);
            Assert.Equal(PremierFormFieldPrintOption.DetailLine, ((DataField)fields[1]).FieldInfo.FieldData.CustomFormFlagData.FormPrintOptionType);
            // The picture written by Bitmap() must load as a 2 by 3 pixel image.
            Assert.Equal(new System.Drawing.Size(2, 3), ((ImageField)fields[2]).Image.Size);
            // A Premier barcode keeps its id in FieldData.FieldId, while a data field exposes it
            // as DataFieldId.
            Assert.Equal(682, ((BarCodeField)fields[5]).FieldInfo.FieldData.FieldId);
        }

        [Fact]
        public void BusinessBasicsFileReadsIntoItsOwnFields()
        {
            // Passing false writes a Business Basics file. The count 6 matches the six Field
            // calls, and no font names are given.
            var file = new FormFileWriter(false, PremierCustomFormTypes.MCF_SERVINV, 1, 1, PremierPaperSize.US_Letter, 6)
                .Field(PremierFormFieldType.PrintText, 0, 1000, 2000, 2000, 2500, extra: Encoding.ASCII.GetBytes("Invoice"))
                .Field(PremierFormFieldType.PrintData, 4, 0, 0, 1000, 250)
                .Field(PremierFormFieldType.PrintPict, 0, 0, 0, 500, 500).Bitmap()
                .Field(PremierFormFieldType.PrintRect, 0, 0, 0, 500, 500)
                .Field(PremierFormFieldType.PrintLine, 0, 0, 0, 500, 0)
                .Field(PremierFormFieldType.PrintBarcode, 682, 0, 0, 500, 500)
                .ToArray();

            var form = Read(file);

            Assert.IsType<BusinessBasicFormDefinition>(form);
            Assert.Equal("Letter", form.PageInfo.SizeDisplayName);
            Assert.Equal(PageOrientation.Portrait, form.PageInfo.Orientation);
            var fields = form.GetActiveFields().ToList();
            Assert.Equal(new[] { typeof(BBTextField), typeof(BBDataField), typeof(BBImageField), typeof(BBRectangleField), typeof(BBLineField), typeof(BBBarCodeField) },
                         fields.Select(f => f.GetType()));
            Assert.Equal("Invoice", ((BBTextField)fields[0]).Text);
            // The field was written as left 1000, top 2000, right 2000 and bottom 2500
            // thousandths. That is 1 by 2 inches in from the corner and 1 by 0.5 inches in size,
            // which gives 96, 192, 96 and 48 pixels.
            Assert.Equal(new Rect(96, 192, 96, 48), ((BBTextField)fields[0]).RectPx);
            Assert.Equal(4, ((BBDataField)fields[1]).DataFieldId);
            Assert.Equal(2, ((BBRectangleField)fields[3]).FieldInfo.FieldData.PenWidth);
            Assert.Equal(682, ((BBBarCodeField)fields[5]).FieldInfo.FieldData.TheField);
        }

        [Theory]
        [InlineData("not a form")]
        [InlineData("unknown paper size")]
        [InlineData("cut short")]
        public void FileThatIsNoWholeFormIsInvalidData(string kind)
        {
            // Each case starts from the same one-field file and spoils it in one way: paper size
            // 9, a changed first byte, or the file's last byte dropped.
            var file = new FormFileWriter(true, PremierCustomFormTypes.MCF_ITEMINV, 1, 1, kind == "unknown paper size" ? (PremierPaperSize)9 : PremierPaperSize.US_Letter, 1)
                .Field(PremierFormFieldType.PrintText, 0, 0, 0, 500, 500, extra: new byte[10])
                .ToArray();
            if (kind == "not a form")
            {
                file[0] = (byte)'X';
            }

            // Assert.Throws wants exactly InvalidDataException, so an EndOfStreamException, or any
            // subclass, escaping from Read would fail these cases.
            Assert.Throws<InvalidDataException>(() => Read(kind == "cut short" ? file.Take(file.Length - 1).ToArray() : file));
        }

        [Fact]
        public void MissingFileThrowsOnlyWhenRead()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".frm");

            // Building and disposing the reader must not touch the missing file. Only Read raises
            // FileNotFoundException.
            using (var reader = new FormHeaderReader(path).GetFormReader())
            {
                Assert.Throws<FileNotFoundException>(() => reader.Read());
            }
        }
    }
}
