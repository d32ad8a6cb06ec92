/*
 * Holds the category, subcategory and mapping resource path for a migrated form. A new instance
 * starts with both categories Undefined and the path null until it is set.
 */
using VALNEVIK.Huxley.RF.API.FormTemplates;

namespace VALNEVIK.Huxley.Forms.Migration
{
    public class HuxleyFormDefinition
    {
        public HuxleyFormDefinition()
        {
            this.Category = FormCategories.Undefined;
            this.SubCategory = FormSubCategories.Undefined;
        }

        public FormCategories Category { get; set; }
        public FormSubCategories SubCategory { get; set; }
        public string MappingResourceFileRelativePath { get; set; }

    }
}
