/*
 * Rewrites the model type recorded in a field-mapping XML file. The user picks an input file and
 * up to three data model types (header, line and tax line) from the list that Utils.GetDataModels
 * returns. Generate deserializes the file and points each mapping at whichever chosen type has a
 * public property of the same name. It saves the result beside the input with an _updated suffix.
 * The combo-box handlers cache each selection in a private property, so generation uses whatever
 * was picked last. Mappings that no chosen type matches are listed in a message box after the file
 * is written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;
using Microsoft.Win32;
using VALNEVIK.Huxley.Forms.Migration.Resources;
using System.Reflection;
using System.Xml.Serialization;

namespace VALNEVIK.Huxley.Forms.Migration.Tools
{
    /// <summary>
    /// Interaction logic for MappingsGenWindow.xaml
    /// </summary>
    public partial class MappingsGenWindow : Window
    {
        public MappingsGenWindow()
        {
            InitializeComponent();
            // Runs after InitializeComponent because it needs the combo boxes that the XAML
            // creates.
            PopulateDataModels();
        }

        private void PopulateDataModels()
        {
            // All three combo boxes share the same list, so any model type can be chosen for any
            // role.
            var dataModels = Utils.GetDataModels();
            cmbDataModel.ItemsSource = dataModels;
            cmbDataModelLine.ItemsSource = dataModels;
            cmbDataModelTax.ItemsSource = dataModels;

            // The handlers are attached after ItemsSource is set, so the selected types stay null
            // until the user actually picks one.
            cmbDataModel.SelectionChanged += cmbDataModel_SelectionChanged;
            cmbDataModelLine.SelectionChanged += cmbDataModelLine_SelectionChanged;
            cmbDataModelTax.SelectionChanged += cmbDataModelTax_SelectionChanged;
        }

        private string InputMappingName { get; set; }
        private Type SelectedModelType { get; set; }
        private Type SelectedLineModelType { get; set; }
        private Type SelectedTaxLineModelType { get; set; }

        #region UI events

        private void cmbDataModel_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // If the selected item is not a Type, the as-cast stores null, which
            // GenerateNewMappingFile and FindAndReplace treat as "no model chosen".
            SelectedModelType = cmbDataModel.SelectedItem as Type;
        }

        private void cmbDataModelLine_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            SelectedLineModelType = cmbDataModelLine.SelectedItem as Type;
        }

        private void cmbDataModelTax_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            SelectedTaxLineModelType = cmbDataModelTax.SelectedItem as Type;
        }

        private void btnBrowseInputMappingFile_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog()
            {
                Multiselect = false,
                Filter = "*.xml|*.xml"
            };
            var result = dialog.ShowDialog();
            // ShowDialog returns a nullable bool that is true only when the user confirms a file,
            // so a cancelled dialog leaves the previous path in place.
            if (result.Value)
            {
                InputMappingName = dialog.FileName;
                txtInputMappingPath.Text = InputMappingName;
            }
        }

        private void btnGenerate_Click(object sender, RoutedEventArgs e)
        {
            // A missing input file or header model ends the click silently. The line and tax-line
            // models are optional, and FindAndReplace skips them while they are null.
            if (string.IsNullOrEmpty(InputMappingName)
                || SelectedModelType == null)
            {
                return;
            }

            PremierHuxleyFormFieldMappingCollection inputMappingCollection;
            using (var reader = File.OpenRead(InputMappingName))
            {
                var serializer = new XmlSerializer(typeof (PremierHuxleyFormFieldMappingCollection));
                // The as-cast yields null if the root is not a mapping collection, and
                // GenerateNewMappingFile then does nothing.
                inputMappingCollection =
                    serializer.Deserialize(reader) as PremierHuxleyFormFieldMappingCollection;
                reader.Close();
            }
            GenerateNewMappingFile(inputMappingCollection);
        }

        private void GenerateNewMappingFile(PremierHuxleyFormFieldMappingCollection inputMappingCollection)
        {
            if (inputMappingCollection != null && SelectedModelType != null)
            {
                var mappingsNotFound = new List<PremierHuxleyFormFieldMapping>();
                // Each mapping is updated in place, so the same collection object is serialized
                // afterwards. Mappings whose field type is neither Field nor TableColumn keep
                // their model type and are not reported.
                foreach (PremierHuxleyFormFieldMapping item in inputMappingCollection.Mappings)
                {
                    if (item.HuxleyField.FieldType == HuxleyFieldType.Field)
                    {
                        if (!FindAndReplace(item, SelectedModelType))
                        {
                            mappingsNotFound.Add(item);
                        }
                    }
                    else if (item.HuxleyField.FieldType == HuxleyFieldType.TableColumn)
                    {
                        // A table column is tried against the line model first and falls back to
                        // the tax-line model. When both types have the property, the line model
                        // wins.
                        if (!FindAndReplace(item, SelectedLineModelType))
                        {
                            if (!FindAndReplace(item, SelectedTaxLineModelType))
                            {
                                mappingsNotFound.Add(item);
                            }
                        }
                    }
                }

                // The output goes next to the input. For example, maps\a.xml becomes
                // maps\a_updated.xml. File.Create overwrites an existing file, and the file is
                // written even when some mappings were not found.
                using (var writer = File.Create(Path.Combine(Path.GetDirectoryName(InputMappingName), Path.GetFileNameWithoutExtension(InputMappingName) + "_updated" + ".xml")))
                {
                    var serializer = new XmlSerializer(typeof (PremierHuxleyFormFieldMappingCollection));
                    serializer.Serialize(writer, inputMappingCollection);
                    writer.Close();
                }
                
                if(mappingsNotFound.Count > 0){
                    var itemsNotFoundMessage = new StringBuilder();
                    foreach (var mapping in mappingsNotFound)
                    {
                        itemsNotFoundMessage.AppendLine("Field Name: " + mapping.HuxleyField.FieldName);
                        // Reports the model type still stored on the mapping, because a mapping
                        // that was not found was never changed.
                        itemsNotFoundMessage.AppendLine("Model Name: " + mapping.HuxleyField.ModelType);
                    }

                    MessageBox.Show(itemsNotFoundMessage.ToString());
                }
            }
        }

        /// <summary>
        /// Looks up a property named exactly as the mapping's field, using Type.GetProperty, which
        /// matches case-sensitively. On a match, it records the type's full name on the mapping and
        /// returns true. A null model or mapping returns false, so callers can chain fallbacks.
        /// </summary>
        private static bool FindAndReplace(PremierHuxleyFormFieldMapping mapping, Type dataModel)
        {
            if (dataModel == null || mapping == null)
            {
                return false;
            }

            var fieldName = mapping.HuxleyField.FieldName;

            var targetProperty = dataModel.GetProperty(fieldName);
            if (targetProperty != null)
            {
                mapping.HuxleyField.ModelType = dataModel.FullName;
                return true;
            }
            return false;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }


        #endregion
    }
}
