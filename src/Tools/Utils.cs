/*
 * Finds form data model types by scanning the assembly that defines FormBaseModel for every type
 * deriving from it.
 */
namespace VALNEVIK.Huxley.Forms.Migration.Tools
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using VALNEVIK.Huxley.RF.Data.Models.FormsDataModels.Base;

    /// <summary>
    /// Static methods to get access to form data models
    /// </summary>
    internal static class Utils
    {
        /// <summary>
        /// The LINQ query is deferred, so the assembly scan reruns each time the result is
        /// enumerated.
        /// </summary>
        public static IEnumerable<Type> GetDataModels()
        {
            Type baseFormDataModelType = typeof(FormBaseModel);
            // IsSubclassOf leaves out FormBaseModel itself, and subclasses declared in other
            // assemblies are not found.
            return from dm in baseFormDataModelType.Assembly.GetTypes()
                   where dm.IsSubclassOf(baseFormDataModelType)
                   select dm;
        }
    }
}
