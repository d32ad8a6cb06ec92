namespace VALNEVIK.Huxley.Forms.Migration.Resources
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// A mapping file: one form's data field ids mapped to Huxley fields.
    /// </summary>
    public class PremierHuxleyFormFieldMappingCollection
    {
        [XmlArrayItem("Mapping")]
        public List<PremierHuxleyFormFieldMapping> Mappings { get; set; } = new List<PremierHuxleyFormFieldMapping>();
    }

    public class PremierHuxleyFormFieldMapping
    {
        /// <summary>
        /// The form's data field id (IDataFieldId.DataFieldId).
        /// </summary>
        [XmlAttribute]
        public int DataFieldId { get; set; }

        public HuxleyFormField HuxleyField { get; set; }
    }

    public class HuxleyFormField
    {
        /// <summary>
        /// The name of the data model's property.
        /// </summary>
        [XmlAttribute]
        public string FieldName { get; set; }

        /// <summary>
        /// The full type name of the data model that owns the property: for a table column, the
        /// line model.
        /// </summary>
        [XmlAttribute]
        public string ModelType { get; set; }

        [XmlAttribute]
        public HuxleyFieldType FieldType { get; set; }
    }
}
