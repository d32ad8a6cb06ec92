/*
 * Converts a stored Premier custom form into a Huxley form and saves it as a custom form.
 * MigrateForm drives the process. It maps the Premier form type to a Huxley category, subcategory
 * and mapping resource path. It picks and binds a workspace view model, then copies page size,
 * margins, orientation and label layout onto its FormView. It turns each active Premier field into
 * a form control on that view. Data fields that print on detail lines are collected and turned
 * into tables in a second pass. All field-to-Huxley-field lookups go through one shared resource
 * utility created in the static constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using VALNEVIK.Huxley.RF.API.FormTemplates;
using VALNEVIK.Huxley.RF.API.FormTemplates.Views;
using VALNEVIK.Huxley.RF.Data.Models.DataModels.Base;
using VALNEVIK.Huxley.RF.Forms.Controls;
using VALNEVIK.Huxley.Forms.Migration.Premier;
using VALNEVIK.Huxley.Forms.Migration.Resources;
using VALNEVIK.Huxley.RF.Forms.ViewModels.Invoices.Item;
using VALNEVIK.Huxley.RF.Forms.ViewModels.Invoices.Service;
using VALNEVIK.Huxley.RF.Forms.ViewModels.Invoices.Professional;
using VALNEVIK.Huxley.RF.Forms.ViewModels.Invoices.TimeBilling;
using VALNEVIK.Huxley.RF.Forms.ViewModels.PurchaseOrders;
using VALNEVIK.Huxley.RF.Forms.ViewModels.Statements;
using VALNEVIK.Huxley.RF.Forms.ViewModels.Receipts;
using VALNEVIK.Huxley.RF.Forms.ViewModels.RemittanceAdvice;
using VALNEVIK.Huxley.RF.Forms.ViewModels.MailingLabels;
using VALNEVIK.Huxley.RF.API.FormTemplates.WorkspaceViewModel;
using VALNEVIK.Huxley.RF.Core.Presentation.Utils;
using VALNEVIK.Huxley.RF.Core.Presentation.Controls;
using VALNEVIK.Huxley.RF.Forms.ViewModels.Cheque.LaserCheque;
using VALNEVIK.Huxley.API.Configuration;
using System.Windows.Data;

namespace VALNEVIK.Huxley.Forms.Migration
{
    /// <summary>
    /// Static helper. Its extension methods on Premier enums, short and FormLabel are reachable
    /// from any file that imports this namespace within the assembly.
    /// </summary>
    internal static class PremierMigrationUtilities
    {
        /// <summary>
        /// Left and right cell padding, in pixels, for table columns that have no gap to the column
        /// before them. It is also the right padding of a column that does have such a gap.
        /// </summary>
        private const double DEFAULT_CELL_PADDING = 4.0;
        /// <summary>
        /// Shared by every mapping lookup in AddFieldsToView. It is created once for the Australian
        /// compliance region.
        /// </summary>
        private static readonly PremierFormResourceUtility PremierFormResourceUtil;

        /// <summary>
        /// MigrateForm checks the active data fields for the three ids declared here. If any of
        /// them is present, it treats the form as an MPS form.
        /// </summary>
        const int CustomerRefDataFieldId = 683;
        const int StatementRefDataFieldId = 682;
        const int StatementBarcodeDataFieldId = 681;

        /// <summary>
        /// Runs once before first use of the class. Every later GetMapping call therefore reuses
        /// the same Australian resource instance.
        /// </summary>
        static PremierMigrationUtilities()
        {
            PremierFormResourceUtil = PremierFormResourceUtility.GetInstance(ComplianceRegion.Australia);
        }


        #region ToHuxley Functions
        /// <summary>
        /// Each listed Premier type gets a category, an optional subcategory and an optional
        /// mapping resource path; unlisted types return None, None and a null path. For example,
        /// MCF_SERVINV gives Invoice, Service and "Invoices.Service.ServiceInvoice.xml". MCF_CHECKS
        /// and MCF_PAYSLIP get a category but no path.
        /// </summary>
        public static HuxleyFormDefinition ToHuxleyFormDefinition(this PremierCustomFormTypes premierFormType)
        {
            var formCategory = FormCategories.None;
            var formSubCategory = FormSubCategories.None;
            string mappingRelativeResourcePath = null;

            // Cases set locals and break rather than return, so every path reaches the single
            // object creation below.
            switch (premierFormType)
            {
                case PremierCustomFormTypes.MCF_CHECKS:
                    formCategory = FormCategories.Cheque;
                    break;
                case PremierCustomFormTypes.MCF_SERVINV:
                    formCategory = FormCategories.Invoice;
                    formSubCategory = FormSubCategories.Service;
                    mappingRelativeResourcePath = @"Invoices.Service.ServiceInvoice.xml";
                    break;
                case PremierCustomFormTypes.MCF_ITEMINV:
                    formCategory = FormCategories.Invoice;
                    formSubCategory = FormSubCategories.Item;
                    mappingRelativeResourcePath = @"Invoices.Item.ItemInvoice.xml";
                    break;
                case PremierCustomFormTypes.MCF_PROINV:
                    formCategory = FormCategories.Invoice;
                    formSubCategory = FormSubCategories.Professional;
                    mappingRelativeResourcePath = @"Invoices.Professional.ProfessionalInvoice.xml";
                    break;
                case PremierCustomFormTypes.MCF_TIMEINV:
                    formCategory = FormCategories.Invoice;
                    formSubCategory = FormSubCategories.TimeBilling;
                    mappingRelativeResourcePath = @"Invoices.TimeBilling.TimeBillingInvoice.xml";
                    break;
                case PremierCustomFormTypes.MCF_SERVINVPACK:
                    formCategory = FormCategories.Invoice;
                    formSubCategory = FormSubCategories.ServicePackingSlip;
                    mappingRelativeResourcePath = @"Invoices.Service.ServiceInvoicePackingSlip.xml";
                    break;
                case PremierCustomFormTypes.MCF_ITEMINVPACK:
                    formCategory = FormCategories.Invoice;
                    formSubCategory = FormSubCategories.ItemPackingSlip;
                    mappingRelativeResourcePath = @"Invoices.Item.ItemInvoicePackingSlip.xml";
                    break;
                case PremierCustomFormTypes.MCF_PROINVPACK:
                    formCategory = FormCategories.Invoice;
                    formSubCategory = FormSubCategories.ProfessionalPackingSlip;
                    mappingRelativeResourcePath = @"Invoices.Professional.ProfessionalPackingSlip.xml";
                    break;
                case PremierCustomFormTypes.MCF_SERVINVLABEL:
                    formCategory = FormCategories.Invoice;
                    formSubCategory = FormSubCategories.ServiceShippingLabel;
                    mappingRelativeResourcePath = @"Invoices.Service.ServiceInvoiceShippingLabel.xml";
                    break;
                case PremierCustomFormTypes.MCF_ITEMINVLABEL:
                    formCategory = FormCategories.Invoice;
                    formSubCategory = FormSubCategories.ItemShippingLabel;
                    mappingRelativeResourcePath = @"Invoices.Item.ItemInvoiceShippingLabel.xml";
                    break;
                case PremierCustomFormTypes.MCF_PROINVLABEL:
                    formCategory = FormCategories.Invoice;
                    formSubCategory = FormSubCategories.ProfessionalShippingLabel;
                    mappingRelativeResourcePath = @"Invoices.Professional.ProfessionalInvoiceShippingLabel.xml";
                    break;
                case PremierCustomFormTypes.MCF_TIMEINVLABEL:
                    formCategory = FormCategories.Invoice;
                    formSubCategory = FormSubCategories.TimeBillingShippingLabel;
                    mappingRelativeResourcePath = @"Invoices.TimeBilling.TimeBillingInvoiceShipingLabel.xml";
                    break;
                case PremierCustomFormTypes.MCF_SERVPO:
                    formCategory = FormCategories.PurchaseOrder;
                    formSubCategory = FormSubCategories.ServicePurchaseOrder;
                    mappingRelativeResourcePath = @"PurchaseOrders.Service.ServicePurchaseOrder.xml";
                    break;
                case PremierCustomFormTypes.MCF_ITEMPO:
                    formCategory = FormCategories.PurchaseOrder;
                    formSubCategory = FormSubCategories.ItemPurchaseOrder;
                    mappingRelativeResourcePath = @"PurchaseOrders.Item.ItemPurchaseOrder.xml";
                    break;
                case PremierCustomFormTypes.MCF_PROPO:
                    formCategory = FormCategories.PurchaseOrder;
                    formSubCategory = FormSubCategories.ProfessionalPurchaseOrder;
                    mappingRelativeResourcePath = @"PurchaseOrders.Professional.ProfessionalPurchaseOrder.xml";
                    break;
                case PremierCustomFormTypes.MCF_INVSTAT:
                    formCategory = FormCategories.Statement;
                    formSubCategory = FormSubCategories.InvoiceStatement;
                    mappingRelativeResourcePath = @"Statements.InvoiceStatement.xml";
                    break;
                case PremierCustomFormTypes.MCF_ACTSTAT:
                    formCategory = FormCategories.Statement;
                    formSubCategory = FormSubCategories.ActivityStatement;
                    mappingRelativeResourcePath = @"Statements.ActivityStatement.xml";
                    break;
                case PremierCustomFormTypes.MCF_LABELS:
                    formCategory = FormCategories.MailingLabels;
                    mappingRelativeResourcePath = @"MailingLabels.MailingLabel.xml";
                    break;
                case PremierCustomFormTypes.MCF_RECEIPTS:
                    formCategory = FormCategories.Receipt;
                    mappingRelativeResourcePath = @"Receipts.Receipt.xml";
                    break;
                case PremierCustomFormTypes.MCF_REMITPAYBILL:
                    formCategory = FormCategories.RemittanceAdvice;
                    formSubCategory = FormSubCategories.PayBills;
                    mappingRelativeResourcePath = @"RemittanceAdvice.PayBillRemittanceAdvice.xml";
                    break;
                case PremierCustomFormTypes.MCF_REMITSPENDMONEY:
                    formCategory = FormCategories.RemittanceAdvice;
                    formSubCategory = FormSubCategories.SpendMoney;
                    mappingRelativeResourcePath = @"RemittanceAdvice.SpendMoneyRemittanceAdvice.xml";
                    break;
                case PremierCustomFormTypes.MCF_REMITCREDIT:
                    formCategory = FormCategories.RemittanceAdvice;
                    formSubCategory = FormSubCategories.CreditsRefunds;
                    mappingRelativeResourcePath = @"RemittanceAdvice.CreditRefundRemittanceAdvice.xml";
                    break;
                case PremierCustomFormTypes.MCF_PAYSLIP:
                    formCategory = FormCategories.PaySlips;
                    break;
                // MCF_P60 leaves all three defaults in place. GetFormWorkspaceVM then returns null
                // for it, and MigrateForm reports it as not migrated.
                case PremierCustomFormTypes.MCF_P60:
                    break;
            }

            // The path is stored as given; it is passed along inside the definition to GetMapping
            // calls and is not checked for existence here.
            return new HuxleyFormDefinition()
            {
                Category = formCategory,
                SubCategory = formSubCategory,
                MappingResourceFileRelativePath = mappingRelativeResourcePath
            };

        }

        /// <summary>
        /// Detail options print always or on the last page, like their page equivalents. Any unlisted
        /// option falls to Never.
        /// </summary>
        public static FormControlPrintOption ToFormControlPrintOption(this PremierFormFieldPrintOption premierFieldPrintOption)
        {
            switch (premierFieldPrintOption)
            {
                case PremierFormFieldPrintOption.EveryPage: return FormControlPrintOption.FormControlPrintOptionAlways;
                case PremierFormFieldPrintOption.DetailLine: return FormControlPrintOption.FormControlPrintOptionAlways;
                case PremierFormFieldPrintOption.LastPage: return FormControlPrintOption.FormControlPrintOptionLastPage;
                case PremierFormFieldPrintOption.DetailLastPage: return FormControlPrintOption.FormControlPrintOptionLastPage;
                case PremierFormFieldPrintOption.DetailCopy: return FormControlPrintOption.FormControlPrintOptionAlways;
                case PremierFormFieldPrintOption.FirstPage: return FormControlPrintOption.FormControlPrintOptionFirstPage;
                default: return FormControlPrintOption.FormControlPrintOptionNever;
            }
        }
        #endregion ToHuxley Functions



        /// <summary>
        /// Returns true only when a workspace view model exists for the form's category and its
        /// SaveAsCustom call reports success. Cheque forms, unmapped types and any exception thrown
        /// along the way give false. Trace for a payslip: the category is PaySlips,
        /// GetFormWorkspaceVM has no case for it and returns null, so migrated stays false.
        /// </summary>
        public static bool MigrateForm(FormDefinition premierFormDefinition, string migratedFormName)
        {
            var migrated = false;

            try
            {
                // The category and subcategory chosen here steer both the view model choice and
                // every field mapping lookup below.
                var formDef = premierFormDefinition.HeaderInfo.PremierFormType.ToHuxleyFormDefinition();

                // The MPS flag only changes the result for statements: GetFormWorkspaceVM picks an
                // MPowered statement view model when it is set.
                var isMpsForm = premierFormDefinition.GetActiveFields().OfType<DataField>().Any(f => (
                    f.DataFieldId == StatementBarcodeDataFieldId ||
                    f.DataFieldId == StatementRefDataFieldId ||
                    f.DataFieldId == CustomerRefDataFieldId));

                // do not migrate cheque forms
                if (formDef.Category == FormCategories.Cheque || formDef.Category == FormCategories.ChequeRemittance)
                    return false;

                // A new view model instance is created on each call, so nothing is shared between
                // migrations.
                var formWorkspaceViewModel = GetFormWorkspaceVM(formDef, isMpsForm);

                if (formWorkspaceViewModel != null)
                {
                    // Bind runs before View is read; the view is taken only after this call.
                    formWorkspaceViewModel.Bind();

                    // If View is not a FormView, no layout or fields are copied, yet the view
                    // model is still saved under the new name.
                    var formView = formWorkspaceViewModel.View as FormView;
                    if (formView != null)
                    {
                        if (formDef.Category == FormCategories.MailingLabels || (formDef.Category == FormCategories.Invoice &&
                            (formDef.SubCategory == FormSubCategories.ItemShippingLabel || formDef.SubCategory == FormSubCategories.ServiceShippingLabel ||
                            formDef.SubCategory == FormSubCategories.ProfessionalShippingLabel || formDef.SubCategory == FormSubCategories.TimeBillingShippingLabel)))
                        {
                            // Set 2up or 3up by using row and column count
                            if (premierFormDefinition.FormInfo.PerPage.Length == 2)
                            {
                                // PerPage is read as rows then columns. For example, {2, 1} gives
                                // 2 rows and 1 column. Any other array length leaves the view's
                                // own layout in place.
                                var rows = premierFormDefinition.FormInfo.PerPage[0];
                                var columns = premierFormDefinition.FormInfo.PerPage[1];

                                formView.Rows = rows;
                                formView.Columns = columns;
                            }
                        }

                        // migrate page margins
                        var pageMarginsToApply = RFPageInfoFactory.GetPageMargins().FirstOrDefault(m => m.Name == PageMarginName.Normal);

                        // Margins are not taken from the Premier form. Every migrated form gets
                        // the Normal preset, or whatever SetPageMargin does with null when no
                        // preset matches.
                        formView.SetPageMargin(pageMarginsToApply);

                        // migrate page paperpage size
                        formView.PageMediaSize = RFPageInfoFactory.GetPageMediaSize(premierFormDefinition.PageInfo.SizeDisplayName);

                        // migrate page orientation
                        formView.Orientation = premierFormDefinition.PageInfo.Orientation;

                        // Any template content that came with the view model is removed. The view
                        // then holds only the migrated fields and tables added after this line.
                        formView.BodyItems.Clear();

                        // migrate fields
                        AddFieldsToView(formView, premierFormDefinition, formDef);
                    }

                    // The second argument is passed as true on every migration.
                    migrated = formWorkspaceViewModel.SaveAsCustom(migratedFormName, true);
                }
            }
            catch (Exception ex)
            {
                // Any failure in the steps above, including in field or table building, ends here.
                // It is logged and reported as not migrated rather than rethrown.
                migrated = false;

                RFLogger.LogError(ex);
            }

            return migrated;
        }

        /// <summary>
        /// Places an element at the Premier field's pixel rectangle. Left and Top alignment make
        /// the margin act as an absolute offset from the parent's top-left corner, and width and
        /// height come straight from the rectangle. Nothing happens if either argument is null.
        /// </summary>
        private static void SetCommonFieldProperties(Field prmFormField, FrameworkElement huxFormField)
        {
            if (prmFormField != null && huxFormField != null)
            {
                huxFormField.Margin = new Thickness(prmFormField.RectPx.Left, prmFormField.RectPx.Top, 0, 0);
                huxFormField.Width = prmFormField.RectPx.Width;
                huxFormField.Height = prmFormField.RectPx.Height;
                huxFormField.HorizontalAlignment = HorizontalAlignment.Left;
                huxFormField.VerticalAlignment = VerticalAlignment.Top;

                // Only controls that implement IFormControl get a mode. For those, Print mode is
                // set so they render as on paper.
                var formControl = huxFormField as IFormControl;
                if(formControl != null)
                {
                    formControl.Mode = ViewMode.Print; 
                }
            }
        }

        /// <summary>
        /// Builds a static label holding the Premier text with wrapping on. Returns null for a null
        /// field.
        /// </summary>
        private static FormLabel GetRFTextBox(TextField prmTextField, FormFonts usedFonts)
        {
            if (prmTextField != null)
            {
                var rfTextBox = new FormLabel()
                {
                    Text = prmTextField.Text,
                    TextWrapping = TextWrapping.Wrap,
                };

                // The stroke is cleared first; SetCommonTextBoxProperties sets it again from the
                // field's line colour and border flags.
                rfTextBox.StrokeThickness = 0;
                rfTextBox.Stroke = null;
                SetCommonTextBoxProperties(rfTextBox, prmTextField, usedFonts);

                return rfTextBox;
            }

            return null;
        }

        /// <summary>
        /// Like GetRFTextBox, but the label gets no text here. Its content comes from the DataField
        /// binding that the caller sets.
        /// </summary>
        private static FormDataBoundLabel GetDataBoundLabel(DataField prmDataField, FormFonts usedFonts)
        {
            if (prmDataField != null)
            {
                var rfTextBox = new FormDataBoundLabel()
                {
                    TextWrapping = TextWrapping.Wrap,
                };

                rfTextBox.StrokeThickness = 0;
                rfTextBox.Stroke = null;
                SetCommonTextBoxProperties(rfTextBox, prmDataField, usedFonts);
                return rfTextBox;
            }

            return null;
        }

        /// <summary>
        /// Copies font, size, style, alignment, position, colours and border from a Premier field
        /// onto a label. Fields that are neither DataField nor TextField, and null fields, leave
        /// the label unchanged.
        /// </summary>
        private static void SetCommonTextBoxProperties(FormLabel rfTextBox, Field premierField, FormFonts usedFonts)
        {
            if (premierField == null || (!(premierField is DataField) && !(premierField is TextField)))
                return;

            // The font family is looked up by id in the form's UsedFonts table. An id not in that
            // table gives null, and the label keeps its default family.
            var fontId = premierField.FieldInfo.FieldData.FontStuff.FontId;
            var fontSizePt = premierField.FieldInfo.FieldData.FontStuff.Size;
            var fontFamily = usedFonts.ContainsKey(fontId) ? usedFonts[fontId] : null;
            var fontStyle = premierField.FieldInfo.FieldData.FontStuff.FontStyle;

            // Font size
            var fontSize = GetFontSizeInPx(fontSizePt);

            // Only a positive size is applied. A size of 0 or below leaves the label's default
            // font size.
            if (fontSize > 0)
            {
                rfTextBox.FontSize = fontSize;
            }

            // Bold, Italic, Underline, Strikethrough
            SetTextAndFontStylesForLabels(rfTextBox, fontStyle);

            // Text Alignment - Horizontal
            var justification = premierField.FieldInfo.FieldData.CustomFormFlagData.Justification;

            // Justification uses the same 0 to 3 code as GetTextAlignment. For example, 1 centres
            // the text.
            rfTextBox.TextAlignment = GetTextAlignment(justification);

            // Font Family
            if (!string.IsNullOrEmpty(fontFamily))
            {
                rfTextBox.FontFamily = new FontFamily(fontFamily);
            }
 
            //Position and size
            SetCommonFieldProperties(premierField, rfTextBox);

            //Colors
            rfTextBox.Background = new SolidColorBrush(Color.FromRgb(premierField.FieldInfo.FieldData.BgColor.Red, premierField.FieldInfo.FieldData.BgColor.Green, premierField.FieldInfo.FieldData.BgColor.Blue));
            // The colours are built from the red, green and blue bytes only, so every brush is
            // fully opaque.
            rfTextBox.Foreground = new SolidColorBrush(Color.FromRgb(premierField.FieldInfo.FieldData.FgColor.Red, premierField.FieldInfo.FieldData.FgColor.Green, premierField.FieldInfo.FieldData.FgColor.Blue));
            rfTextBox.Stroke = new SolidColorBrush(Color.FromRgb(premierField.FieldInfo.FieldData.LineColor.Red, premierField.FieldInfo.FieldData.LineColor.Green, premierField.FieldInfo.FieldData.LineColor.Blue));

            //Borders
            if (premierField.FieldInfo.FieldData.CustomFormFlagData.LeftBorder ||
                premierField.FieldInfo.FieldData.CustomFormFlagData.TopBorder ||
                premierField.FieldInfo.FieldData.CustomFormFlagData.RightBorder ||
                premierField.FieldInfo.FieldData.CustomFormFlagData.BottomBorder)
            {
                // Any one of the four border flags is enough to give the label a stroke of the
                // field's LineWidth. With no flag set, the stroke is removed.
                rfTextBox.StrokeThickness = premierField.FieldInfo.FieldData.LineWidth;
            }
            else
            {
                rfTextBox.StrokeThickness = 0.0;
            }
        }

        /// <summary>
        /// Converts each active Premier field into a Huxley control and adds it to the view,
        /// choosing the control by the field's runtime type. Text, image, rectangle, line and
        /// barcode fields become controls right away. Data fields either become bound labels or
        /// page numbers, or are kept for AddTables, which runs once after the loop. Fields of any
        /// other type are skipped.
        /// </summary>
        private static void AddFieldsToView(FormView formView, FormDefinition premierFormDefinition, HuxleyFormDefinition formDef)
        {
            // migrate fields
            if (formView != null && premierFormDefinition != null)
            {
                var fields = premierFormDefinition.GetActiveFields();

                // Collects only detail-line data fields that have a table column mapping. It is
                // keyed by the field instance, so Add throws if the same instance comes twice, and
                // MigrateForm's catch turns that into a failed migration.
                var tableColumnMappings = new Dictionary<DataField, PremierHuxleyFormFieldMapping>();

                // Controls are added in the order GetActiveFields returns the fields. Tables are
                // always appended after all of them.
                foreach (var field in fields)
                {
                    if (field is TextField)
                    {
                        var textField = field as TextField;
                        var rfTextBox = GetRFTextBox(textField, premierFormDefinition.UsedFonts);

                        // GetRFTextBox only returns null for a null field, which the type check
                        // above rules out here.
                        rfTextBox.FormControlPrintOption = textField.FieldInfo.FieldData.CustomFormFlagData.FormPrintOptionType.ToFormControlPrintOption();
                        formView.BodyItems.Add(rfTextBox);
                    }
                    else if (field is ImageField)
                    {
                        var imageField = field as ImageField;

                        // The image is converted to a bitmap source before the control is built;
                        // its position and size come from SetCommonFieldProperties.
                        var bmpImage = ImageSourceUtility.ImageToBitmapImage(imageField.Image);
                        var rfImage = new RFImage()
                        {
                            Source = bmpImage
                        };

                        SetCommonFieldProperties(imageField, rfImage);
                        rfImage.FormControlPrintOption = imageField.FieldInfo.FieldData.CustomFormFlagData.FormPrintOptionType.ToFormControlPrintOption();
                        formView.BodyItems.Add(rfImage);
                    }
                    else if (field is RectangleField)
                    {
                        var rectField = field as RectangleField;
                        // Rectangles and lines always get a black stroke with the Premier pen
                        // width. No Premier colour is copied to them.
                        var rfRectangle = new RFRectangle()
                        {
                            StrokeThickness = rectField.FieldInfo.FieldData.PenWidth,
                            Stroke = Brushes.Black
                        };

                        SetCommonFieldProperties(rectField, rfRectangle);
                        rfRectangle.FormControlPrintOption = rectField.FieldInfo.FieldData.CustomFormFlagData.FormPrintOptionType.ToFormControlPrintOption();
                        formView.BodyItems.Add(rfRectangle);
                    }
                    else if (field is LineField)
                    {
                        var lineField = field as LineField;
                        var rfLineField = new RFLine()
                        {
                            StrokeThickness = lineField.FieldInfo.FieldData.PenWidth,
                            Stroke = Brushes.Black
                        };

                        // The line is drawn from the top-left to the bottom-right corner of its
                        // pixel rectangle. For example, a rectangle at (10, 20) with width 100 and
                        // height 0 gives a horizontal line from (10, 20) to (110, 20).
                        rfLineField.StartPoint = new Point(lineField.RectPx.Left, lineField.RectPx.Top);
                        rfLineField.EndPoint = new Point(lineField.RectPx.Right, lineField.RectPx.Bottom);

                        rfLineField.HorizontalAlignment = HorizontalAlignment.Left;
                        rfLineField.VerticalAlignment = VerticalAlignment.Top;

                        // The line sets its own position and mode here, since it does not go
                        // through SetCommonFieldProperties.
                        rfLineField.Mode = ViewMode.Print;

                        rfLineField.FormControlPrintOption = lineField.FieldInfo.FieldData.CustomFormFlagData.FormPrintOptionType.ToFormControlPrintOption();
                        formView.BodyItems.Add(rfLineField);
                    }
                    else if (field is DataField)
                    {
                        var dataField = field as DataField;

                        // Fields without a mapping may be page numbers, migrate them to RFPageNumber
                        if(dataField.FieldInfo.FieldData.CustomFormFlagData.FormPrintOptionType == PremierFormFieldPrintOption.EveryPage ||
                            dataField.FieldInfo.FieldData.CustomFormFlagData.FormPrintOptionType == PremierFormFieldPrintOption.FirstPage ||
                            dataField.FieldInfo.FieldData.CustomFormFlagData.FormPrintOptionType == PremierFormFieldPrintOption.LastPage)
                        {

                            // Page-level data fields need a plain Field mapping. Detail-line
                            // fields below look for a TableColumn mapping instead.
                            var fieldMapping = PremierFormResourceUtil.GetMapping(formDef, dataField.DataFieldId, HuxleyFieldType.Field);

                            if (fieldMapping != null)
                            {
                                var dbLabel = GetDataBoundLabel(dataField, premierFormDefinition.UsedFonts);
                                // The label binds to the Huxley field name taken from the mapping
                                // resource.
                                dbLabel.DataField = fieldMapping.HuxleyField.FieldName;

                                // Attempt to update the data field to use the right format
                                var modelType = formView.DataModelType;
                                // A format string is applied only when the data model exposes a
                                // property with exactly the mapped name and DataModelsUtil returns
                                // field info for it. Otherwise the label keeps no format string.
                                var dataFieldProperty = modelType.GetProperty(fieldMapping.HuxleyField.FieldName);
                                if (dataFieldProperty != null)
                                {
                                    var formTemplateType = ((IFormWorkspaceViewModel)formView.WorkspaceViewModel).FormTemplate;
                                    var fvm = formView.WorkspaceViewModel as IFormWorkspaceViewModel;
                                    if (fvm != null)
                                    {
                                        var fieldInfo = DataModelsUtil.GetFieldInfo(fvm.Context, formTemplateType, modelType, dataFieldProperty.Name);

                                        if (fieldInfo != null)
                                        {
                                            dbLabel.DataFormatString = fieldInfo.BindingStringFormat;
                                        }
                                    }
                                }

                                dbLabel.FormControlPrintOption = dataField.FieldInfo.FieldData.CustomFormFlagData.FormPrintOptionType.ToFormControlPrintOption();
                                formView.BodyItems.Add(dbLabel);
                            }
                            else
                            {
                                // MigratePageNumber ignores every data field whose id is not the
                                // page number id, so unmapped fields of any other kind are
                                // dropped.
                                MigratePageNumber(formView, dataField);
                            }
                        }
                        else if (dataField.FieldInfo.FieldData.CustomFormFlagData.FormPrintOptionType == PremierFormFieldPrintOption.DetailLine ||
                            dataField.FieldInfo.FieldData.CustomFormFlagData.FormPrintOptionType == PremierFormFieldPrintOption.DetailLastPage ||
                            dataField.FieldInfo.FieldData.CustomFormFlagData.FormPrintOptionType == PremierFormFieldPrintOption.DetailCopy)
                        {
                            // Data fields whose print option is neither a page option nor a detail
                            // option match neither branch and are not migrated.
                            var tableColumnMapping = PremierFormResourceUtil.GetMapping(formDef, dataField.DataFieldId, HuxleyFieldType.TableColumn);

                            if (tableColumnMapping != null)
                            {
                                // Detail fields without a table column mapping are dropped here.
                                tableColumnMappings.Add(dataField, tableColumnMapping);
                            }
                        }
                    }
                    else if (field is BarCodeField)
                    {
                        var barcodeField = field as BarCodeField;

                        // The barcode is looked up by the id in its field data, not by a
                        // DataFieldId property.
                        var fieldId = barcodeField.FieldInfo.FieldData.FieldId;

                        var label = new FormBarcodeLabel();

                        var fieldMapping = PremierFormResourceUtil.GetMapping(formDef, fieldId, HuxleyFieldType.Field);
                        // Without a usable mapping the barcode label is still placed on the view,
                        // only unbound.
                        if( fieldMapping != null && fieldMapping.HuxleyField != null)
                        {
                            label.DataField = fieldMapping.HuxleyField.FieldName;
                        }
                        
                        SetCommonFieldProperties(barcodeField, label);

                        label.FormControlPrintOption = barcodeField.FieldInfo.FieldData.CustomFormFlagData.FormPrintOptionType.ToFormControlPrintOption();
                        formView.BodyItems.Add(label);
                    }
                }

                // add tables and columns
                AddTables(tableColumnMappings, formView);
            }
        }

        /// <summary>
        /// Adds a page number control only for data field id 30. Both Premier fields and BBField
        /// fields are accepted, and a BBField is positioned by the BusinessBasic helper.
        /// </summary>
        internal static void MigratePageNumber(FormView formView, IDataFieldId dataField)
        {
            // Any other id returns without adding anything, so callers may pass every unmapped
            // data field here.
            if (dataField.DataFieldId != 30) //page number field
                return;

            var pageNumber = new RFPageNumber()
            {
                Mode = ViewMode.Print
            };

            var bbField = dataField as BBField;
            if(bbField != null)
            {
                BusinessBasicMigrationUtilities.SetCommonFieldProperties(bbField, pageNumber);
            }
            else
            {
                // A non-BBField argument must be a Field, or this cast throws.
                var field = (Field)dataField;
                SetCommonFieldProperties(field, pageNumber);
            }

            formView.BodyItems.Add(pageNumber);
        }

        /// <summary>
        /// Turns the collected detail-line fields into tables, one table per distinct top edge in
        /// inches. Within a table, columns run left to right, and horizontal gaps between fields
        /// become column width and left padding. The table is placed at the smallest left and top
        /// pixel coordinates of its fields.
        /// </summary>
        private static void AddTables(Dictionary<DataField, PremierHuxleyFormFieldMapping> tableColumnMappings, FormView formView)
        {
            // With no detail fields collected, no table is added.
            if (tableColumnMappings.Count <= 0)
                return;

            // Fields join the same table only when their top edges in inches are exactly equal. A
            // field even slightly higher or lower starts a new table.
            var tableGroups = tableColumnMappings.GroupBy(c => c.Key.RectInches.Top, (k, e) => e);

            foreach (var group in tableGroups)
            {
                double height = 0;

                // The position comes from all fields in the group, including any skipped below for
                // running past the page edge.
                var left = group.Min(t => t.Key.RectPx.X);
                var top = group.Min(t => t.Key.RectPx.Y);

                var formTable = new FormTable()
                {
                    Mode = ViewMode.Print,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top,
                    GridLinesVisibility = DataGridGridLinesVisibility.None,
                    ShowColumnHeaders = false,
                    BorderType = TableBorderType.None
                };
                // The table is added to the view before its columns exist; its columns, size and
                // binding are filled in afterwards.
                formView.BodyItems.Add(formTable);

                var dataTableNames = new List<string>();
                // Left-to-right order is needed because the gap logic below compares each column
                // with the previous one kept.
                var groupColumns = group.OrderBy(o => o.Key.RectInches.Left);
                // The default pair has a null Key, which marks that no column has been kept yet.
                KeyValuePair<DataField, PremierHuxleyFormFieldMapping> prevColumn = default(KeyValuePair<DataField, PremierHuxleyFormFieldMapping>);

                foreach (var column in groupColumns)
                {
                    // A field whose right edge lies beyond the page width gets no column. It does
                    // not become the previous column either.
                    if (column.Key.RectPx.Right > formView.PageSize.Width)
                        continue;

                    var justification = column.Key.FieldInfo.FieldData.CustomFormFlagData.Justification;

                    // An empty string is added when no table on the data model holds elements of
                    // the mapped model type.
                    var dataTableName = GetDataTableName(formView, formView.DataModelType, column);
                    dataTableNames.Add(dataTableName);

                    var tableColumn = new FormTableColumn()
                    {
                        Binding = new System.Windows.Data.Binding(column.Value.HuxleyField.FieldName),
                        Header = column.Value.HuxleyField.FieldName,

                        ContentAlignment = GetHorizontalAlignment(justification)
                    };

                    // update the bind string format
                    // Attempt to update the data field to use the right format
                    var propertyInfo = formView.DataModelType.GetProperty(dataTableName);
                    // Format lookup uses the element type of the collection property. For example,
                    // a list property yields its item type.
                    if(propertyInfo != null)
                    {
                        var propertyTypeDataModel = DataModelsUtil.GetElementType(propertyInfo.PropertyType);
                        var formTemplateType = ((IFormWorkspaceViewModel)formView.WorkspaceViewModel).FormTemplate;
                        var fvm = formView.WorkspaceViewModel as IFormWorkspaceViewModel;
                        if (fvm != null)
                        {
                            var tableColumnInfo = DataModelsUtil.GetTableColumnInfo(fvm.Context, formTemplateType, propertyTypeDataModel, column.Value.HuxleyField.FieldName);

                            if (tableColumnInfo != null)
                            {
                                tableColumn.Binding.StringFormat = tableColumnInfo.BindingStringFormat;
                            }
                        }
                    }

                    // The first kept column has no gap to share and takes its own width with the
                    // default padding on both sides.
                    if (prevColumn.Key != null)
                    {
                        // Horizontal gap between this column and the one to its left. For example,
                        // a previous column at left 100 and width 50 followed by this one at left
                        // 170 gives a gap of 20. The previous column grows by 10, this column
                        // grows by 10, and this column gets a left padding of 10.
                        var diff = column.Key.RectPx.Left - (prevColumn.Key.RectPx.Left + prevColumn.Key.RectPx.Width);

                        if (diff > 0)
                        {
                            // divide the whitespace between the column before it and itself!
                            // The previous column is found again by its binding path. If two
                            // columns bind the same field name, the first one added is the one
                            // that gets widened.
                            var prevColumnControl = formTable.Columns.OfType<FormTableColumn>().Where(c => c.Binding != null && ((System.Windows.Data.Binding)c.Binding).Path.Path == prevColumn.Value.HuxleyField.FieldName);

                            // Widths set in this method from a double are pixel lengths, so the
                            // unit check below passes for them.
                            if (prevColumnControl.Count() > 0)
                            {
                                var prevColumnRealInstance = prevColumnControl.FirstOrDefault();

                                if (prevColumnRealInstance != null)
                                {
                                    if (prevColumnRealInstance.Width.UnitType == DataGridLengthUnitType.Pixel)
                                    {
                                        prevColumnRealInstance.Width = new DataGridLength(prevColumnRealInstance.Width.Value + diff / 2);
                                    }
                                }

                            }


                            tableColumn.Padding = new Thickness(diff / 2, 0, DEFAULT_CELL_PADDING, 0);
                            tableColumn.Width = column.Key.RectPx.Width + diff / 2;

                        }
                        else
                        {
                            // Touching or overlapping columns (gap of 0 or less) keep their own
                            // width and default padding. Nothing is taken back from the previous
                            // column.
                            tableColumn.Padding = new Thickness(DEFAULT_CELL_PADDING, 0, DEFAULT_CELL_PADDING, 0);
                            tableColumn.Width = column.Key.RectPx.Width;
                        }
                    }
                    else
                    {
                        tableColumn.Padding = new Thickness(DEFAULT_CELL_PADDING, 0, DEFAULT_CELL_PADDING, 0);
                        tableColumn.Width = column.Key.RectPx.Width;
                    }


                    // The table's height ends up as the height of the last kept column, not the
                    // tallest one.
                    height = column.Key.RectPx.Height;

                    formTable.Columns.Add(tableColumn);

                    // Only kept columns become the previous column, so gaps are measured across
                    // any skipped fields.
                    prevColumn = column;
                }

                // Only pixel-width columns count toward the table width. For example, columns of
                // 60 and 80 pixels give a width of 140.
                var width = formTable.Columns.Where(col => col.Width.UnitType == DataGridLengthUnitType.Pixel).Aggregate(0.0, (current, col) => current + col.Width.Value);

                var printOptions = from c in groupColumns select c.Key.FieldInfo.FieldData.CustomFormFlagData.FormPrintOptionType;

                // A group always holds at least one field, so the table takes the print option of
                // its leftmost field, skipped or not.
                formTable.FormControlPrintOption = (printOptions.Count() > 0 ? printOptions.FirstOrDefault().ToFormControlPrintOption() : FormControlPrintOption.FormControlPrintOptionAlways);

                // use the first available mapping to bind this table to a collection on the data model
                formTable.DataCollection = dataTableNames.FirstOrDefault();
                // Width and height are set after the column loop because both depend on the
                // columns kept.
                formTable.Width = width;
                formTable.Height = height;
                formTable.Margin = new Thickness(left, top, 0, 0);
            }

        }

        /// <summary>
        /// Finds the data model collection property that holds the mapped field's model type. The
        /// model type name is resolved in the assembly that defines RFDataModel. The first table
        /// info whose element type matches wins.
        /// </summary>
        private static string GetDataTableName(FormView view, Type dataModelType, KeyValuePair<DataField, PremierHuxleyFormFieldMapping> mapping)
        {
            // get the model type
            var modelType = mapping.Value.HuxleyField.ModelType;
            // A name that does not resolve to a type in that assembly gives null and falls through
            // to the empty result.
            var t = typeof(RFDataModel).Assembly.GetType(modelType);
            if(t != null)
            {
                var iwvm = view.WorkspaceViewModel as IFormWorkspaceViewModel;
                if (iwvm != null)
                {
                    var tableInfos = DataModelsUtil.GetTableInfos(iwvm.Context, iwvm.FormTemplate, dataModelType);
                    foreach (var ti in tableInfos)
                    {
                        if (DataModelsUtil.GetElementType(ti.PropertyType) == t)
                        {
                            return ti.PropertyName;
                        }
                    }
                }
            }

            // Also returned when the view model is not an IFormWorkspaceViewModel.
            return string.Empty;
        }

        /// <summary>
        /// Returns a new view model for the category and subcategory, or null when there is no case
        /// for them. The caller treats null as not migrated. Subcategories not listed under
        /// Invoice, Statement, PurchaseOrder and RemittanceAdvice break out to the final null.
        /// </summary>
        internal static IFormWorkspaceViewModel GetFormWorkspaceVM(HuxleyFormDefinition formDef, bool isMpsForm = false)
        {
            switch (formDef.Category)
            {
                case FormCategories.Cheque:
                    return new LaserChequeWorkspaceViewModel();
                case FormCategories.ChequeRemittance:
                    return new LaserChequeWorkspaceViewModel();
                case FormCategories.Invoice:
                    switch (formDef.SubCategory)
                    {
                        case FormSubCategories.Item:
                            return new ItemPrePrintedInvoiceWorkspaceViewModel();
                        case FormSubCategories.Service:
                            return new ServicePlainPaperInvoiceWorkspaceViewModel();
                        case FormSubCategories.Professional:
                            return new ProfessionalPlainPaperInvoiceWorkspaceViewModel();
                        case FormSubCategories.TimeBilling:
                            return new TimeBillingPlainPaperInvoiceWorkspaceViewModel();
                        case FormSubCategories.ServicePackingSlip:
                            return new ServicePlainPaperPackingSlipInvoiceWorkspaceViewModel();
                        case FormSubCategories.ItemPackingSlip:
                            return new ItemPlainPaperPackingSlipInvoiceWorkspaceViewModel();
                        case FormSubCategories.ProfessionalPackingSlip:
                            return new ProfessionalPlainPaperPackingSlipInvoiceWorkspaceViewModel();
                        case FormSubCategories.ItemShippingLabel:
                            return new Item2UpShippingLabelInvoiceWorkspaceViewModel();
                        case FormSubCategories.ServiceShippingLabel:
                            return new Service2UpShippingLabelInvoiceWorkspaceViewModel();
                        case FormSubCategories.ProfessionalShippingLabel:
                            return new Professional2UpShippingLabelInvoiceWorkspaceViewModel();
                        case FormSubCategories.TimeBillingShippingLabel:
                            return new TimeBilling2UpShippingLabelInvoiceWorkspaceViewModel();
                    }
                    break;
                case FormCategories.Statement:
                    switch (formDef.SubCategory)
                    {
                        case FormSubCategories.ActivityStatement:
                            // For example, an activity statement with MPS fields gets the MPowered
                            // view model; without them it gets the plain paper one.
                            if (isMpsForm)
                                return new MPoweredStatementActivityWorkspaceViewModel();
                            return new PlainPaperStatementActivityWorkspaceViewModel();
                        case FormSubCategories.InvoiceStatement:
                            if (isMpsForm)
                                return new MPoweredStatementInvoiceWorkspaceViewModel();
                            return new PlainPaperStatementInvoiceWorkspaceViewModel();
                    }
                    break;
                case FormCategories.PurchaseOrder:
                    switch (formDef.SubCategory)
                    {
                        case FormSubCategories.ItemPurchaseOrder:
                            return new ItemPlainPaperPurchaseOrderWorkspaceViewModel();
                        case FormSubCategories.ProfessionalPurchaseOrder:
                            return new ProfessionalPlainPaperPurchaseOrderWorkspaceViewModel();
                        case FormSubCategories.ServicePurchaseOrder:
                            return new ServicePlainPaperPurchaseOrderWorkspaceViewModel();
                    }
                    break;
                case FormCategories.Receipt:
                    return new PlainPaperReceiptWorkspaceViewModel();
                case FormCategories.RemittanceAdvice:
                    switch (formDef.SubCategory)
                    {
                        case FormSubCategories.PayBills:
                            return new RemittanceAdvicePayBillsWorkspaceViewModel();
                        case FormSubCategories.SpendMoney:
                            return new RemittanceAdviceSpendMoneyWorkspaceViewModel();
                        case FormSubCategories.CreditsRefunds:
                            return new RemittanceAdviceCreditRefundsWorkspaceViewModel();
                    }
                    break;
                case FormCategories.MailingLabels:
                    return new _2UpMailingLabelsWorkspaceViewModel();
                default:
                    return null;
            }

            return null;
        }

        /// <summary>
        /// Converts points to pixels at 96 pixels per inch and 72 points per inch. For example, 12
        /// pt gives 12 × 96 / 72 = 16 px, and 0 gives 0.
        /// </summary>
        internal static double GetFontSizeInPx(this short fontSizePt) => fontSizePt * 96.0 / 72.0;

        /// <summary>
        /// Maps the Premier justification code: 1 gives Center, 2 and 3 give Right, and every other
        /// value, including 0 and negatives, gives Left.
        /// </summary>
        internal static HorizontalAlignment GetHorizontalAlignment(int dataFieldAlignment)
        {
            switch (dataFieldAlignment)
            {
                case 1:
                    return HorizontalAlignment.Center;

                case 2:
                    return HorizontalAlignment.Right;

                case 3:
                    return HorizontalAlignment.Right;

                default:
                    return HorizontalAlignment.Left;
            }
        }

        /// <summary>
        /// Same code mapping as GetHorizontalAlignment, but for text alignment inside a label.
        /// </summary>
        internal static TextAlignment GetTextAlignment(int dataFieldAlignment)
        {
            switch (dataFieldAlignment)
            {
                case 1:
                    return TextAlignment.Center;

                case 2:
                    return TextAlignment.Right;

                case 3:
                    return TextAlignment.Right;

                default:
                    return TextAlignment.Left;
            }
        }

        /// <summary>
        /// Applies the weight, style and decoration for a Premier font style to a TextBlock.
        /// </summary>
        internal static void SetTextAndFontStylesForTextBlock(TextBlock lbl, PremierFontStyle premierFontStyle)
        {
            var decorationResult = GetTextDecorations(premierFontStyle);

            var decoration = decorationResult.Item1;
            var fontWeight = decorationResult.Item2;
            var fontStyle = decorationResult.Item3;

            // A style with no decoration leaves the block's current decorations in place. Weight
            // and style are always overwritten.
            if (decoration != null) lbl.TextDecorations = decoration;

            lbl.FontWeight = fontWeight;
            lbl.FontStyle = fontStyle;
        }

        /// <summary>
        /// Maps an exact Premier style value to a decoration, weight and style. A value that
        /// matches no case, such as an unlisted flag combination, keeps normal weight, normal style
        /// and a null decoration.
        /// </summary>
        private static Tuple<System.Windows.TextDecorationCollection, FontWeight, FontStyle> GetTextDecorations(PremierFontStyle premierFontStyle)
        {
            var fontWeight = FontWeights.Normal;
            var fontStyle = FontStyles.Normal;
            System.Windows.TextDecorationCollection decorations = null;

            // Cases compare whole flag values, not single bits, so each combination needs its own
            // case.
            switch (premierFontStyle)
            {
                case PremierFontStyle.Bold:
                    fontWeight = FontWeights.Bold;
                    break;

                case PremierFontStyle.Italic:
                    fontStyle = FontStyles.Italic;
                    break;

                case PremierFontStyle.Underline:
                    decorations = TextDecorations.Underline;
                    break;

                case PremierFontStyle.Strikeout:
                    decorations = TextDecorations.Strikethrough;
                    break;

                // Only one decoration is returned per case. Where a case names both underline and
                // strikeout, underline is the one returned.
                case PremierFontStyle.Underline | PremierFontStyle.Strikeout:
                    decorations = TextDecorations.Underline;
                    break;

                case PremierFontStyle.Italic | PremierFontStyle.Strikeout:
                    fontStyle = FontStyles.Italic;
                    decorations = TextDecorations.Strikethrough;
                    break;

                case PremierFontStyle.Italic | PremierFontStyle.Underline:
                    fontStyle = FontStyles.Italic;
                    decorations = TextDecorations.Underline;
                    break;

                case PremierFontStyle.Bold | PremierFontStyle.Strikeout:
                    decorations = TextDecorations.Strikethrough;
                    fontWeight = FontWeights.Bold;
                    break;

                case PremierFontStyle.Bold | PremierFontStyle.Underline:
                    decorations = TextDecorations.Underline;
                    fontWeight = FontWeights.Bold;
                    break;

                case PremierFontStyle.Bold | PremierFontStyle.Italic:
                    fontStyle = FontStyles.Italic;
                    fontWeight = FontWeights.Bold;
                    break;

                case PremierFontStyle.Bold | PremierFontStyle.Italic | PremierFontStyle.Underline:
                    fontStyle = FontStyles.Italic;
                    fontWeight = FontWeights.Bold;
                    decorations = TextDecorations.Underline;
                    break;
                case PremierFontStyle.Bold | PremierFontStyle.Italic | PremierFontStyle.Underline | PremierFontStyle.Strikeout:
                    fontStyle = FontStyles.Italic;
                    fontWeight = FontWeights.Bold;
                    decorations = TextDecorations.Underline;
                    break;
                // A null decoration here tells the setters to leave existing decorations alone.
                default:
                    break;
            }

            return Tuple.Create(decorations, fontWeight, fontStyle);
        }

        /// <summary>
        /// Label counterpart of SetTextAndFontStylesForTextBlock. SetCommonTextBoxProperties calls
        /// it for every migrated text and data label.
        /// </summary>
        internal static void SetTextAndFontStylesForLabels(this FormLabel lbl, PremierFontStyle premierFontStyle)
        {
            var decorationResult = GetTextDecorations(premierFontStyle);

            var decoration = decorationResult.Item1;
            var fontWeight = decorationResult.Item2;
            var fontStyle = decorationResult.Item3;

            // As in the TextBlock version, only a non-null decoration replaces the label's current
            // one.
            if (decoration != null)
                lbl.TextDecorations = decoration;

            lbl.FontWeight = fontWeight;
            lbl.FontStyle = fontStyle;
        }
    }
}
