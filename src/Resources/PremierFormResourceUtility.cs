namespace VALNEVIK.Huxley.Forms.Migration.Resources
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;
    using VALNEVIK.Huxley.API.Configuration;

    /// <summary>
    /// Gives the field mappings of a region's forms. They are the embedded resources
    /// Resources/{region}/{relative path}; each is read once, when first asked for.
    /// </summary>
    public class PremierFormResourceUtility
    {
        private static readonly Dictionary<ComplianceRegion, PremierFormResourceUtility> Instances = new Dictionary<ComplianceRegion, PremierFormResourceUtility>();
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(PremierHuxleyFormFieldMappingCollection));

        private readonly ComplianceRegion _region;
        private readonly Dictionary<string, PremierHuxleyFormFieldMappingCollection> _mappings = new Dictionary<string, PremierHuxleyFormFieldMappingCollection>();

        private PremierFormResourceUtility(ComplianceRegion region)
        {
            _region = region;
        }

        public static PremierFormResourceUtility GetInstance(ComplianceRegion region)
        {
            lock (Instances)
            {
                PremierFormResourceUtility instance;
                if (!Instances.TryGetValue(region, out instance))
                {
                    instance = new PremierFormResourceUtility(region);
                    Instances.Add(region, instance);
                }

                return instance;
            }
        }

        /// <summary>
        /// The mapping of a data field id for the given kind of field; null where the form has no
        /// mapping file or the file does not map that id as that kind.
        /// </summary>
        public PremierHuxleyFormFieldMapping GetMapping(HuxleyFormDefinition formDef, int dataFieldId, HuxleyFieldType type)
        {
            var path = formDef.MappingResourceFileRelativePath;
            if (path == null)
            {
                return null;
            }

            PremierHuxleyFormFieldMappingCollection collection;
            lock (_mappings)
            {
                if (!_mappings.TryGetValue(path, out collection))
                {
                    collection = Load(path);
                    _mappings.Add(path, collection);
                }
            }

            return collection == null
                ? null
                : collection.Mappings.FirstOrDefault(m => m.DataFieldId == dataFieldId && m.HuxleyField.FieldType == type);
        }

        private PremierHuxleyFormFieldMappingCollection Load(string path)
        {
            var type = typeof(PremierFormResourceUtility);
            using (var stream = type.Assembly.GetManifestResourceStream(type.Namespace + "." + _region + "." + path))
            {
                return stream == null ? null : (PremierHuxleyFormFieldMappingCollection)Serializer.Deserialize(stream);
            }
        }
    }
}
