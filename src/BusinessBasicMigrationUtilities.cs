/*
 * Converts a Premier "BB" form definition into an RF form view and saves the result as a custom
 * form. MigrateForm resolves the Huxley definition, skips Unknown and DISMS categories, binds a
 * workspace view model, sets the page layout and clears the body, and then calls AddFieldsToView.
 * AddFieldsToView adds text, image, rectangle, line, barcode and page-level data fields to the
 * body as it loops over the active fields. It sets detail-line data fields aside in a dictionary
 * and passes them to AddTables once the loop ends. AddTables groups those fields into tables by
 * their top edge and uses GetDataTableName to choose each table's collection. One static resource
 * utility, created for the Australia compliance region, supplies every field mapping.
 */
using VALNEVIK.Huxley.Forms.Migration.Premier;
using VALNEVIK.Huxley.Forms.Migration.Resources;
using VALNEVIK.Huxley.RF.API.FormTemplates;
using VALNEVIK.Huxley.RF.API.FormTemplates.Views;
using VALNEVIK.Huxley.RF.API.FormTemplates.WorkspaceViewModel;
using VALNEVIK.Huxley.RF.Core.Presentation.Controls;
using VALNEVIK.Huxley.RF.Core.Presentation.Utils;
using VALNEVIK.Huxley.RF.Data.Models.DataModels.Base;
using VALNEVIK.Huxley.RF.Forms.Controls;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace VALNEVIK.Huxley.Forms.Migration
{
    /// <summary>
    /// Stateless apart from the shared mapping utility, so its methods depend only on their
    /// arguments and that utility.
    /// </summary>
    internal static class BusinessBasicMigrationUtilities
    {
        /// <summary>
        /// Runs once before first use, so every GetMapping call in this class looks up mappings for
        /// the Australia compliance region only.
        /// </summary>
        static BusinessBasicMigrationUtilities()
        {
            PremierFormResourceUtil = PremierFormResourceUtility.GetInstance(VALNEVIK.Huxley.API.Configuration.ComplianceRegion.Australia);
        }

        /// <summary>
        /// Pixel padding used on both sides of a table cell when no gap is absorbed; the right-hand
        /// padding of every column is always this value.
        /// </summary>
        private const double DEFAULT_CELL_PADDING = 4.0;

        private static readonly PremierFormResourceUtility PremierFormResourceUtil;

        /// <summary>
        /// Converts the BB form to RF form.
        /// </summary>
        /// <param name="premierFormDefinition">The premier form definition.</param>
        /// <param name="migratedFormName">Name of the migrated form.</param>
        /// <returns></returns>
        public static bool MigrateForm(FormDefinition premierFormDefinition, string migratedFormName)
        {
            // Stays false on every path except a successful SaveAsCustom, so the early return, a
            // missing view model and an exception all report failure.
            bool saveForm = false;

            try
            {
                //Resolve Huxley form definition
                HuxleyFormDefinition huxFormDef = PremierMigrationUtilities.ToHuxleyFormDefinition(premierFormDefinition.HeaderInfo.PremierFormType);

                //if category is unknown or DISMS forms (no need to handle these forms)
                if (huxFormDef.Category == FormCategories.Unknown || huxFormDef.Category == FormCategories.DISMS)
                {
                    // These categories return before any view model is created, so nothing is
                    // saved for them.
                    return false;
                }

                //Get the form workspace view model
                IFormWorkspaceViewModel formWorkspaceViewModel = PremierMigrationUtilities.GetFormWorkspaceVM(huxFormDef, false);

                // With no view model there is nothing to save, and the method returns false.
                if (formWorkspaceViewModel != null)
                {
                    // Bind runs before View is read, so the view is taken from the bound model.
                    formWorkspaceViewModel.Bind();

                    FormView formView = formWorkspaceViewModel.View as FormView;

                    // When View is not a FormView this whole block is skipped, but the form is
                    // still saved below with whatever layout the template already had.
                    if (formView != null)
                    {
                        //Cheque Forms and Remittance Slips
                        if (huxFormDef.Category == FormCategories.ChequeForms || (huxFormDef.Category == FormCategories.InvoiceForms && 
                            (huxFormDef.SubCategory == FormSubCategories.PurchaseRemittanceSlip ||
                             huxFormDef.SubCategory == FormSubCategories.SalesRemittanceSlip ||
                             huxFormDef.SubCategory == FormSubCategories.QuoteRemittanceSlip ||
                             huxFormDef.SubCategory == FormSubCategories.OrderRemittanceSlip)))
                        {
                            //Set rows and columns
                            if (premierFormDefinition.FormInfo.PerPage.Length == 2)
                            {
                                // PerPage is used only when it has exactly two entries, read as
                                // rows then columns; for example {3, 1} gives 3 rows and 1 column.
                                // Otherwise the template's rows and columns are left unchanged.
                                short rows = premierFormDefinition.FormInfo.PerPage[0];
                                short columns = premierFormDefinition.FormInfo.PerPage[1];

                                formView.Rows = rows;
                                formView.Columns = columns;
                            }
                        }

                        //Use Margin 0 for all Forms
                        RFPageMargin pageMargin = RFPageInfoFactory.GetPageMargins().FirstOrDefault(m => m.Name == PageMarginName.Zero);
                        // The zero margin is found by name. If the factory lists none,
                        // FirstOrDefault yields null and that null is what SetPageMargin receives.
                        formView.SetPageMargin(pageMargin);

                        //Set page size and orientation
                        formView.PageMediaSize = RFPageInfoFactory.GetPageMediaSize(premierFormDefinition.PageInfo.SizeDisplayName);
                        // Page size is looked up from the Premier display name, and orientation is
                        // copied across unchanged.
                        formView.Orientation = premierFormDefinition.PageInfo.Orientation;

                        //Clear the body items of the new form
                        formView.BodyItems.Clear();

                        //Add premier form fields to Huxley form
                        AddFieldsToView(formView, premierFormDefinition, huxFormDef);
                    }

                    //Save as a new form
                    saveForm = formWorkspaceViewModel.SaveAsCustom(migratedFormName, true);                    
                }
            }
            catch(Exception ex)
            {
                // Failures from any step, including field conversion and SaveAsCustom, are logged
                // and reported as false rather than thrown to the caller.
                saveForm = false;
                RFLogger.LogError(ex);
            }

            return saveForm;
        }

        /// <summary>
        /// Sets the common field properties.
        /// </summary>
        /// <param name="prmFormField">The PRM form field.</param>
        /// <param name="huxFormField">The Huxley form field.</param>
        internal static void SetCommonFieldProperties(BBField prmFormField, FrameworkElement huxFormField)
        {
            // If either argument is null the call does nothing.
            if (prmFormField != null && huxFormField != null)
            {
                // Fields are placed absolutely: left and top alignment plus a left/top margin
                // taken from RectPx. A field at (50, 120) sized 200 by 18 gets margin (50, 120, 0,
                // 0), width 200 and height 18.
                huxFormField.Margin = new Thickness(prmFormField.RectPx.Left, prmFormField.RectPx.Top, 0, 0);
                huxFormField.Width = prmFormField.RectPx.Width;
                huxFormField.Height = prmFormField.RectPx.Height;
                huxFormField.HorizontalAlignment = HorizontalAlignment.Left;
                huxFormField.VerticalAlignment = VerticalAlignment.Top;

                IFormControl huxFormControl = huxFormField as IFormControl;
                if (huxFormControl != null)
                {
                    // Only controls that implement IFormControl are switched to read-only; any
                    // other element keeps its mode.
                    huxFormControl.Mode = ViewMode.ReadOnly;
                }
            }
        }

        /// <summary>
        /// Gets the RF text box.
        /// </summary>
        /// <param name="prmTextField">The PRM text field.</param>
        /// <param name="usedFonts">The used fonts.</param>
        /// <returns></returns>
        private static FormLabel GetRFTextBox(BBTextField prmTextField, FormFonts usedFonts)
        {
            // A null field yields null.
            if (prmTextField != null)
            {
                // FontId is a key into the form's used-font table. An id not in the table leaves
                // fontFamily null, so the label keeps its default family.
                short fieldFontId = prmTextField.FieldInfo.FieldData.FontStuff.FontId;
                short fieldFontSize = prmTextField.FieldInfo.FieldData.FontStuff.Size;
                string fontFamily = usedFonts.ContainsKey(fieldFontId) ? usedFonts[fieldFontId] : null;
                PremierFontStyle premierFontStyle = prmTextField.FieldInfo.FieldData.FontStuff.FontStyle;

                FormLabel rfFormLabel = new FormLabel
                {
                    Text = prmTextField.Text,
                    TextWrapping = TextWrapping.Wrap
                };

                // Zero thickness with a null stroke draws the label without a border.
                rfFormLabel.StrokeThickness = 0;
                rfFormLabel.Stroke = null;

                //Set font size
                double fontSize = fieldFontSize.GetFontSizeInPx();
                // The Premier size is converted to pixels, and a result of zero or less leaves the
                // label's default font size in place.
                if (fontSize > 0)
                {
                    rfFormLabel.FontSize = fontSize;
                }

                //Set font family
                if (!string.IsNullOrEmpty(fontFamily))
                {
                    rfFormLabel.FontFamily = new FontFamily(fontFamily);
                }

                //Set font style
                rfFormLabel.SetTextAndFontStylesForLabels(premierFontStyle);

                //Set text alignment
                int justification = prmTextField.FieldInfo.FieldData.CustomFormFlagData.Justification;
                // The numeric Premier justification is mapped to a WPF text alignment by the
                // shared helper.
                rfFormLabel.TextAlignment = PremierMigrationUtilities.GetTextAlignment(justification);

                // Position, size and read-only mode are applied last through the helper shared by
                // all field types.
                SetCommonFieldProperties(prmTextField, rfFormLabel);

                return rfFormLabel;
            }

            return null;
        }

        /// <summary>
        /// Gets the data bound label.
        /// </summary>
        /// <param name="prmDataField">The PRM data field.</param>
        /// <param name="usedFonts">The used fonts.</param>
        /// <returns></returns>
        private static FormDataBoundLabel GetDataBoundLabel(BBDataField prmDataField, FormFonts usedFonts)
        {
            // Mirrors GetRFTextBox but sets no text; the caller supplies the content by setting
            // DataField. A null field yields null.
            if (prmDataField != null)
            {
                short fieldFontId = prmDataField.FieldInfo.FieldData.FontStuff.FontId;
                short fieldFontSize = prmDataField.FieldInfo.FieldData.FontStuff.Size;
                string fontFamily = usedFonts.ContainsKey(fieldFontId) ? usedFonts[fieldFontId] : null;
                PremierFontStyle premierFontStyle = prmDataField.FieldInfo.FieldData.FontStuff.FontStyle;

                FormDataBoundLabel rfFormDBLbl = new FormDataBoundLabel
                {
                    TextWrapping = TextWrapping.Wrap
                };

                rfFormDBLbl.StrokeThickness = 0;
                rfFormDBLbl.Stroke = null;

                //Set font size
                double fontSize = fieldFontSize.GetFontSizeInPx();
                if (fontSize > 0)
                {
                    rfFormDBLbl.FontSize = fontSize;
                }                

                //Set font style
                rfFormDBLbl.SetTextAndFontStylesForLabels(premierFontStyle);

                //Set text alignment
                int justification = prmDataField.FieldInfo.FieldData.CustomFormFlagData.Justification;
                rfFormDBLbl.TextAlignment = PremierMigrationUtilities.GetTextAlignment(justification);

                //Set font family
                if (!string.IsNullOrEmpty(fontFamily))
                {
                    rfFormDBLbl.FontFamily = new FontFamily(fontFamily);
                }


                SetCommonFieldProperties(prmDataField, rfFormDBLbl);

                return rfFormDBLbl;
            }

            return null;
        }

        /// <summary>
        /// Adds the fields to view.
        /// </summary>
        /// <param name="formView">The form view.</param>
        /// <param name="premierFormDefinition">The premier form definition.</param>
        private static void AddFieldsToView(FormView formView, FormDefinition premierFormDefinition, HuxleyFormDefinition formDef)
        {
            // If either the view or the definition is null, nothing is added and AddTables is not
            // called.
            if (formView != null && premierFormDefinition != null)
            {
                // Only the fields the definition reports as active are migrated.
                IEnumerable<IField> premierFields = premierFormDefinition.GetActiveFields();
                // Collects detail-line data fields with their table-column mappings while the loop
                // runs, so that AddTables can build tables from the complete set afterwards. The
                // key is the field instance, so adding the same instance twice throws, and
                // MigrateForm catches and logs that.
                Dictionary<BBDataField, PremierHuxleyFormFieldMapping> tableColumnMappings = new Dictionary<BBDataField, PremierHuxleyFormFieldMapping>();
               
                foreach (IField premierField in premierFields)
                {
                    // Field types are tested in order and the first match wins. A field matching
                    // none of these types is skipped.
                    if (premierField is BBTextField)
                    {
                        //Custom text  
                        BBTextField prmTextField = premierField as BBTextField;
                        FormLabel rfFrmLbl = GetRFTextBox(prmTextField, premierFormDefinition.UsedFonts);
                        // The Premier print option becomes the control's RF print option, and the
                        // same conversion is used for every field type.
                        rfFrmLbl.FormControlPrintOption = prmTextField.FieldInfo.FieldData.CustomFormFlagData.FormPrintOptionType.ToFormControlPrintOption();
                        formView.BodyItems.Add(rfFrmLbl);
                    }

                    else if (premierField is BBImageField)
                    {
                        //Image in form
                        BBImageField prmImageField = premierField as BBImageField;
                        // The Premier image is converted to a BitmapImage to serve as the RF image
                        // source.
                        BitmapImage huxImage = ImageSourceUtility.ImageToBitmapImage(prmImageField.Image);

                        RFImage huxRFImage = new RFImage
                        {
                            Source = huxImage,
                        };

                        SetCommonFieldProperties(prmImageField, huxRFImage);
                        huxRFImage.FormControlPrintOption = prmImageField.FieldInfo.FieldData.CustomFormFlagData.FormPrintOptionType.ToFormControlPrintOption();

                        formView.BodyItems.Add(huxRFImage);
                    }

                    else if (premierField is BBRectangleField)
                    {
                        //Rectangle
                        BBRectangleField prmRectangleField = premierField as BBRectangleField;

                        // The Premier pen width becomes the stroke thickness, and the outline is
                        // always black.
                        RFRectangle huxRFRect = new RFRectangle
                        {
                            StrokeThickness = prmRectangleField.FieldInfo.FieldData.PenWidth,
                            Stroke = Brushes.Black
                        };

                        SetCommonFieldProperties(prmRectangleField, huxRFRect);
                        huxRFRect.FormControlPrintOption = prmRectangleField.FieldInfo.FieldData.CustomFormFlagData.FormPrintOptionType.ToFormControlPrintOption();

                        formView.BodyItems.Add(huxRFRect);
                    }

                    else if (premierField is BBLineField)
                    {
                        //Line
                        BBLineField prmLineField = premierField as BBLineField;

                        // Unlike the other shapes, a line does not go through
                        // SetCommonFieldProperties and gets no margin or size. It is placed only
                        // by its points, running from the rectangle's top-left to its bottom-right
                        // corner, so RectPx (10, 40)-(300, 40) gives a horizontal line.
                        RFLine huxRFLine = new RFLine
                        {
                            StrokeThickness = prmLineField.FieldInfo.FieldData.PenWidth,
                            Stroke = Brushes.Black,
                            StartPoint = new Point(prmLineField.RectPx.Left, prmLineField.RectPx.Top),
                            EndPoint = new Point(prmLineField.RectPx.Right, prmLineField.RectPx.Bottom),
                            HorizontalAlignment = HorizontalAlignment.Left,
                            VerticalAlignment = VerticalAlignment.Top,
                            Mode = ViewMode.ReadOnly,
                            FormControlPrintOption = prmLineField.FieldInfo.FieldData.CustomFormFlagData.FormPrintOptionType.ToFormControlPrintOption()
                        };

                        formView.BodyItems.Add(huxRFLine);
                    }
                    else if (premierField is BBDataField)
                    {
                        // Data fields are routed by print option. Page-level options become single
                        // bound labels, detail options become table columns, and any other option
                        // is dropped.
                        BBDataField prmDataField = premierField as BBDataField;

                        if(prmDataField.FieldInfo.FieldData.CustomFormFlagData.FormPrintOptionType == PremierFormFieldPrintOption.EveryPage ||
                           prmDataField.FieldInfo.FieldData.CustomFormFlagData.FormPrintOptionType == PremierFormFieldPrintOption.FirstPage ||
                           prmDataField.FieldInfo.FieldData.CustomFormFlagData.FormPrintOptionType == PremierFormFieldPrintOption.LastPage)
                        {
                            // Page-level fields are looked up by DataFieldId as plain Field
                            // mappings.
                            PremierHuxleyFormFieldMapping mapping = PremierFormResourceUtil.GetMapping(formDef, prmDataField.DataFieldId, HuxleyFieldType.Field);

                            // With no Field mapping, the field is passed to MigratePageNumber
                            // instead of becoming a bound label.
                            if (mapping != null)
                            {
                                FormDataBoundLabel rfFrmDBLbl = GetDataBoundLabel(prmDataField, premierFormDefinition.UsedFonts);
                                // The label binds to the mapped Huxley field name.
                                rfFrmDBLbl.DataField = mapping.HuxleyField.FieldName;

                                //Set data format string
                                Type modelType = formView.DataModelType;
                                // Reflection on the view's data model type. If the model has no
                                // property with that name, the label keeps its default format
                                // string.
                                PropertyInfo dataPropInfo = modelType.GetProperty(mapping.HuxleyField.FieldName);

                                if (dataPropInfo != null)
                                {
                                    // The template type and the workspace context together give
                                    // the field's binding string format for this model property.
                                    FormTemplateType formTemplateType = ((IFormWorkspaceViewModel)formView.WorkspaceViewModel).FormTemplate;
                                    IFormWorkspaceViewModel formVM = formView.WorkspaceViewModel as IFormWorkspaceViewModel;

                                    if (formVM != null)
                                    {
                                        var dataFieldInfo = formVM.Context.GetFieldInfo(formTemplateType, modelType, dataPropInfo.Name);

                                        if (dataFieldInfo != null)
                                        {
                                            rfFrmDBLbl.DataFormatString = dataFieldInfo.BindingStringFormat;
                                        }
                                    }
                                }

                                // The print option is set and the label added only after the
                                // format lookup, so a label gets a format string only when the
                                // context supplies one.
                                rfFrmDBLbl.FormControlPrintOption = prmDataField.FieldInfo.FieldData.CustomFormFlagData.FormPrintOptionType.ToFormControlPrintOption();
                                formView.BodyItems.Add(rfFrmDBLbl);
                            }
                            else
                            {
                                //Migrate page numbers
                                PremierMigrationUtilities.MigratePageNumber(formView, prmDataField);
                            }

                        }
                        else if (prmDataField.FieldInfo.FieldData.CustomFormFlagData.FormPrintOptionType == PremierFormFieldPrintOption.DetailLine  ||
                           prmDataField.FieldInfo.FieldData.CustomFormFlagData.FormPrintOptionType == PremierFormFieldPrintOption.DetailLastPage ||
                           prmDataField.FieldInfo.FieldData.CustomFormFlagData.FormPrintOptionType == PremierFormFieldPrintOption.DetailCopy)
                        {
                            // Detail fields are looked up as TableColumn mappings, and a detail
                            // field without one is dropped.
                            PremierHuxleyFormFieldMapping mapping = PremierFormResourceUtil.GetMapping(formDef, prmDataField.DataFieldId, HuxleyFieldType.TableColumn);
                            if (mapping != null)
                            {
                                tableColumnMappings.Add(prmDataField, mapping);
                            }
                        }

                    }

                    else if (premierField is BBBarCodeField)
                    {
                        // Barcodes are mapped by FieldData.TheField rather than by DataFieldId.
                        BBBarCodeField prmBarCode = premierField as BBBarCodeField;

                        //Check Mapping
                        int fieldId = prmBarCode.FieldInfo.FieldData.TheField;
                        // The label is created and added whether or not a mapping exists. Without
                        // a mapping its DataField stays unset.
                        var barCodeLbl = new FormBarcodeLabel();
                        PremierHuxleyFormFieldMapping mapping = PremierFormResourceUtil.GetMapping(formDef, fieldId, HuxleyFieldType.Field);

                        if (mapping != null && mapping.HuxleyField != null)
                        {
                            barCodeLbl.DataField = mapping.HuxleyField.FieldName;
                        }

                        // Placement, size and read-only mode come from the shared helper, as they
                        // do for text and image fields.
                        SetCommonFieldProperties(prmBarCode, barCodeLbl);
                        barCodeLbl.FormControlPrintOption = prmBarCode.FieldInfo.FieldData.CustomFormFlagData.FormPrintOptionType.ToFormControlPrintOption();
                        formView.BodyItems.Add(barCodeLbl);
                    }
                }

                // Runs after the loop so that tables are built from every detail field collected.
                AddTables(tableColumnMappings, formView);
            }
        }

        /// <summary>
        /// Adds the tables.
        /// </summary>
        /// <param name="tableColumnMappings">The table column mappings.</param>
        /// <param name="formView">The form view.</param>
        private static void AddTables(Dictionary<BBDataField, PremierHuxleyFormFieldMapping> tableColumnMappings, FormView formView)
        {
            // An empty dictionary adds no tables.
            if (tableColumnMappings.Count > 0)
            {
                // Fields with exactly equal top edges in inches form one table. Tops that differ
                // even slightly produce separate tables.
                var verticallyGroupedFields = tableColumnMappings.GroupBy(c => c.Key.RectInches.Top, c => c);

                foreach (var groupedField in verticallyGroupedFields)
                {
                    double tableWidth = 0;
                    // The table is placed at the smallest pixel X and Y in the group. Fields later
                    // skipped for extending past the page width still count here.
                    double tableXPos = groupedField.Min(t => t.Key.RectPx.X);
                    double tableYPos = groupedField.Min(t => t.Key.RectPx.Y);

                    FormTable formTable = new FormTable
                    {
                        Mode = ViewMode.ReadOnly,
                        HorizontalAlignment = HorizontalAlignment.Left,
                        VerticalAlignment = VerticalAlignment.Top,                  
                        GridLinesVisibility = DataGridGridLinesVisibility.None,
                        ShowColumnHeaders = false,
                        BorderType = TableBorderType.None
                    };

                    // The table is added to the body before its columns exist and gets its size
                    // and position after the column loop.
                    formView.BodyItems.Add(formTable);

                    // Holds one collection name per kept column. Only the first name becomes the
                    // table's DataCollection.
                    List<string> availableTableNames = new List<string>();

                    // Columns are ordered left to right by their left edge in inches. This is a
                    // deferred query that is evaluated again for the print option below.
                    var orderedFields = groupedField.OrderBy(c => c.Key.RectInches.Left);

                    // The default pair has a null key, which marks the first column of the group.
                    KeyValuePair<BBDataField, PremierHuxleyFormFieldMapping> previousMapping = default(KeyValuePair<BBDataField, PremierHuxleyFormFieldMapping>);

                    // Overwritten on each kept column, so the table takes the height of the
                    // rightmost column it keeps.
                    double tableHeight = 0;

                    foreach (var mapping in orderedFields)
                    {
                        // A column whose right edge is past the page width is skipped entirely. It
                        // does not become the previous mapping, so the gap to the next kept column
                        // is measured from the last column that was kept.
                        if (mapping.Key.RectPx.Right <= formView.PageSize.Width)
                        {
                            int justification = mapping.Key.FieldInfo.FieldData.CustomFormFlagData.Justification;
                            // Resolves which collection property on the data model holds rows of
                            // this column's model type.
                            string dataTableName = GetDataTableName(formView, formView.DataModelType, mapping);

                            availableTableNames.Add(dataTableName);
                            FormTableColumn huxTblCol = new FormTableColumn
                            {
                                Binding = new System.Windows.Data.Binding(mapping.Value.HuxleyField.FieldName),
                                Header = mapping.Value.HuxleyField.FieldName,
                                ContentAlignment = PremierMigrationUtilities.GetHorizontalAlignment(justification)
                            };
                            // When the collection property is found, its element type is used to
                            // look up the column's format.
                            PropertyInfo prop = formView.DataModelType.GetProperty(dataTableName);

                            if (prop != null)
                            {
                                Type innerType = DataModelsUtil.GetElementType(prop.PropertyType);

                                FormTemplateType formTemplateType = ((IFormWorkspaceViewModel)formView.WorkspaceViewModel).FormTemplate;
                                IFormWorkspaceViewModel formVM = formView.WorkspaceViewModel as IFormWorkspaceViewModel;

                                if (formVM != null)
                                {
                                    // Column info is looked up by element type and Huxley field
                                    // name, and its string format is copied onto the column
                                    // binding.
                                    var dataFieldInfo = formVM.Context.GetTableColumnInfo(formTemplateType, innerType, mapping.Value.HuxleyField.FieldName);

                                    if (dataFieldInfo != null)
                                    {
                                        huxTblCol.Binding.StringFormat = dataFieldInfo.BindingStringFormat;
                                    }
                                }
                            }

                            //Check previous mapping and add column appropriately
                            if (previousMapping.Key != null)
                            {
                                // The pad is the horizontal gap between the previous field's right
                                // edge and this field's left edge. A previous field at left 100
                                // and width 80 ends at 180, so a field starting at 200 gives a pad
                                // of 20.
                                double pad = mapping.Key.RectPx.Left - (previousMapping.Key.RectPx.Left + previousMapping.Key.RectPx.Width);
                                if (pad > 0)
                                {
                                    // Finds the previous column by its binding path. If several
                                    // columns share that field name, the first one is widened.
                                    var lastColumnMatchingBinding = formTable.Columns.OfType<FormTableColumn>().Where(c => c.Binding != null && ((System.Windows.Data.Binding)c.Binding).Path.Path == previousMapping.Value.HuxleyField.FieldName);
                                    if (lastColumnMatchingBinding.Count() > 0)
                                    {
                                        var lastColumn = lastColumnMatchingBinding.FirstOrDefault();

                                        if (lastColumn != null)
                                        {
                                            if (lastColumn.Width.UnitType == DataGridLengthUnitType.Pixel)
                                            {
                                                // Only a pixel-width previous column is widened, and
                                                // by half the gap, so with a pad of 20 a previous
                                                // width of 80 becomes 90.
                                                lastColumn.Width = new DataGridLength(lastColumn.Width.Value + (pad / 2));
                                            }
                                        }
                                    }

                                    // The other half of the gap is added to this column's width
                                    // and becomes its left padding, so the two columns together
                                    // absorb the full gap. With pad 20 and width 60, this column
                                    // becomes 70 wide.
                                    huxTblCol.Padding = new Thickness(pad / 2, 0, DEFAULT_CELL_PADDING, 0);
                                    huxTblCol.Width = mapping.Key.RectPx.Width + (pad / 2);
                                }
                                else
                                {
                                    // Touching or overlapping fields get default padding and their
                                    // own width. An overlap is not subtracted from either column.
                                    huxTblCol.Padding = new Thickness(DEFAULT_CELL_PADDING, 0, DEFAULT_CELL_PADDING, 0);
                                    huxTblCol.Width = mapping.Key.RectPx.Width;
                                }
                            }
                            else
                            {
                                // The first kept column of a group uses default padding and its
                                // own width.
                                huxTblCol.Padding = new Thickness(DEFAULT_CELL_PADDING, 0, DEFAULT_CELL_PADDING, 0);
                                huxTblCol.Width = mapping.Key.RectPx.Width;
                            }

                            // Height is taken from the field's pixel rectangle.
                            tableHeight = mapping.Key.RectPx.Height;
                            formTable.Columns.Add(huxTblCol);
                            // Only kept columns become the previous mapping for the next gap
                            // calculation.
                            previousMapping = mapping;
                        }
                    }

                    // The table width is the sum of its pixel-width columns. The earlier example
                    // gives 90 + 70 = 160.
                    tableWidth = formTable.Columns.Where(col => col.Width.UnitType == DataGridLengthUnitType.Pixel).Aggregate(0.0, (current, col) => current + col.Width.Value);

                    // The table takes the print option of the leftmost field in the group, whether
                    // or not that field was kept as a column.
                    var verticallyGroupedFieldPrintOptions = orderedFields.Select(c => c.Key.FieldInfo.FieldData.CustomFormFlagData.FormPrintOptionType);
                    formTable.FormControlPrintOption = verticallyGroupedFieldPrintOptions.Count() > 0 ?
                        verticallyGroupedFieldPrintOptions.FirstOrDefault().ToFormControlPrintOption() :
                        FormControlPrintOption.PrintRecord;
                    // Becomes null when no column was kept, because no name was added.
                    formTable.DataCollection = availableTableNames.FirstOrDefault();
                    formTable.Width = tableWidth;
                    formTable.Height = tableHeight;
                    // The table is placed absolutely at the group's top-left pixel position, in
                    // the same way SetCommonFieldProperties places single fields.
                    formTable.Margin = new Thickness(tableXPos, tableYPos, 0, 0);
                }
            }
        }

        /// <summary>
        /// Gets the name of the data table.
        /// </summary>
        /// <param name="view">The form view.</param>
        /// <param name="dataModelType">Type of the data model.</param>
        /// <param name="mapping">The field mapping.</param>
        /// <returns></returns>
        private static string GetDataTableName(FormView view, Type dataModelType, KeyValuePair<BBDataField, PremierHuxleyFormFieldMapping> mapping)
        {
            // The mapping's model type name is resolved in the assembly that defines RFDataModel.
            // A name not found there returns an empty string.
            string modelType = mapping.Value.HuxleyField.ModelType;
            Type tableDataModelType = typeof(RFDataModel).Assembly.GetType(modelType);
            if(tableDataModelType == null)
            {
                return string.Empty;
            }

            // Without a form workspace view model there is no context to search, and an empty
            // string is returned.
            IFormWorkspaceViewModel fVM = view.WorkspaceViewModel as IFormWorkspaceViewModel;
            if (fVM == null)
            {
                return string.Empty;
            }

            // Scans the template's table infos for this data model. The first table whose element
            // type equals the column's model type supplies the returned property name.
            foreach (FormDataTableInfo tableInfo in fVM.Context.GetTableInfos(fVM.FormTemplate, dataModelType))
            {
                if (DataModelsUtil.GetElementType(tableInfo.PropertyType) == tableDataModelType)
                {
                    return tableInfo.PropertyName;
                }
            }

            // An empty string means that no table in the context holds rows of the column's model
            // type.
            return string.Empty;
        }
    }
}
