/*
 * Checks the Australian field mapping resources that PremierFormResourceUtility loads. A lookup
 * must match both a Premier field id and a Huxley field type. Every shipped mapping file must also
 * agree with the form types that name it and with the data models in the RFDataModel assembly.
 */
namespace VALNEVIK.Huxley.Forms.Migration.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;
    using VALNEVIK.Huxley.API.Configuration;
    using VALNEVIK.Huxley.Forms.Migration.Premier;
    using VALNEVIK.Huxley.Forms.Migration.Resources;
    using VALNEVIK.Huxley.RF.API.FormTemplates;
    using VALNEVIK.Huxley.RF.API.FormTemplates.WorkspaceViewModel;
    using VALNEVIK.Huxley.RF.Data.Models.DataModels.Base;
    using Xunit;

    public class MappingResourceTests
    {
        private static readonly PremierFormResourceUtility Mappings = PremierFormResourceUtility.GetInstance(ComplianceRegion.Australia);

        [Fact]
        public void GetMappingMatchesIdAndFieldType()
        {
            var serviceInvoice = PremierCustomFormTypes.MCF_SERVINV.ToHuxleyFormDefinition();

            // On a service invoice, id 102 maps to a line description only as a table column.
            // Asked for as a plain field, the same id gives null. So do id 30 and id 1 on the
            // payslip form.
            var mapping = Mappings.GetMapping(serviceInvoice, 102, HuxleyFieldType.TableColumn);

            Assert.Equal("Description", mapping.HuxleyField.FieldName);
            Assert.Equal("VALNEVIK.Huxley.RF.Data.Models.FormsDataModels.InvoiceLineModel", mapping.HuxleyField.ModelType);
            Assert.Null(Mappings.GetMapping(serviceInvoice, 102, HuxleyFieldType.Field));
            Assert.Null(Mappings.GetMapping(serviceInvoice, 30, HuxleyFieldType.Field));
            Assert.Null(Mappings.GetMapping(PremierCustomFormTypes.MCF_PAYSLIP.ToHuxleyFormDefinition(), 1, HuxleyFieldType.Field));
        }

        /// <summary>
        /// Every file that a form type names is shipped and read, and nothing else is; each mapping
        /// names a property of a data model, a column's line model is a table of the form's model,
        /// and an id means one field in every file.
        /// </summary>
        [Fact]
        public void EveryNamedMappingFileResolvesOnTheDataModels()
        {
            var assembly = typeof(PremierFormResourceUtility).Assembly;
            var serializer = new XmlSerializer(typeof(PremierHuxleyFormFieldMappingCollection));
            var formDefs = Enum.GetValues(typeof(PremierCustomFormTypes)).Cast<PremierCustomFormTypes>()
                .Select(t => t.ToHuxleyFormDefinition()).Where(d => d.MappingResourceFileRelativePath != null).ToList();
            const string prefix = "VALNEVIK.Huxley.Forms.Migration.Resources.Australia.";

            // Exactly 21 form types name a file. Sorting both lists before comparing them also
            // fails when two form types share one file or when a shipped .xml file is named by
            // none.
            Assert.Equal(21, formDefs.Count);
            Assert.Equal(formDefs.Select(d => prefix + d.MappingResourceFileRelativePath).OrderBy(n => n),
                         assembly.GetManifestResourceNames().Where(n => n.EndsWith(".xml")).OrderBy(n => n));

            var meanings = new Dictionary<int, string>();
            foreach (var formDef in formDefs)
            {
                List<PremierHuxleyFormFieldMapping> mappings;
                using (var stream = assembly.GetManifestResourceStream(prefix + formDef.MappingResourceFileRelativePath))
                {
                    mappings = ((PremierHuxleyFormFieldMappingCollection)serializer.Deserialize(stream)).Mappings;
                }

                // The form's own model comes from the first plain-field mapping, so a file without
                // one throws here. The table properties of that model give the line models that
                // column mappings may use.
                var formModel = typeof(RFDataModel).Assembly.GetType(mappings.First(m => m.HuxleyField.FieldType == HuxleyFieldType.Field).HuxleyField.ModelType);
                // The template passed is LaserCheque for every form.
                var tables = new FormDataContext().GetTableInfos(FormTemplateType.LaserCheque, formModel).Select(t => DataModelsUtil.GetElementType(t.PropertyType)).ToList();
                foreach (var mapping in mappings)
                {
                    var field = mapping.HuxleyField;
                    var model = typeof(RFDataModel).Assembly.GetType(field.ModelType);
                    var where = formDef.MappingResourceFileRelativePath + " id " + mapping.DataFieldId;

                    Assert.True(model != null && model.GetProperty(field.FieldName) != null, where);
                    Assert.True(field.FieldType == HuxleyFieldType.Field ? model == formModel : tables.Contains(model), where);
                    // The lookup must give back this mapping's field name for its id and type.
                    Assert.Equal(field.FieldName, Mappings.GetMapping(formDef, mapping.DataFieldId, field.FieldType).HuxleyField.FieldName);
                    string meaning;
                    // An id must name the same field in every file. The first mapping that uses an
                    // id sets its meaning, and any later one must match it.
                    Assert.True(!meanings.TryGetValue(mapping.DataFieldId, out meaning) || meaning == field.FieldName, where);
                    meanings[mapping.DataFieldId] = field.FieldName;
                }
            }
        }
    }
}
