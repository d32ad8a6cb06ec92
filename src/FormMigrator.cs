/*
 * Sends a form definition to the migration routine for its concrete type and returns that
 * routine's result. It returns false when the definition is neither type handled here.
 */
using VALNEVIK.Huxley.Forms.Migration.Premier;

namespace VALNEVIK.Huxley.Forms.Migration
{
    public static class FormMigrator
    {
        public static bool MigrateForm(FormDefinition premierFormDefinition, string migratedFormName)
        {
            if (premierFormDefinition is PremierFormDefinition premierDefinition)
            {
                return PremierMigrationUtilities.MigrateForm(premierDefinition, migratedFormName);
            }

            if (premierFormDefinition is BusinessBasicFormDefinition businessBasicDefinition)
            {
                return BusinessBasicMigrationUtilities.MigrateForm(businessBasicDefinition, migratedFormName);
            }

            // Null, or any other definition type, fails both type tests and ends here.
            return false;
        }
    }
}
