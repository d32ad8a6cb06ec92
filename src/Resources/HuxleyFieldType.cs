namespace VALNEVIK.Huxley.Forms.Migration.Resources
{
using System;

    /// <summary>
    /// Type of Field.
    /// </summary>
    public enum HuxleyFieldType
    {
        /// <summary>
        /// -1 marks the absence of a type, keeping 0 for plain fields.
        /// </summary>
        None           = -1,
        Field          = 0,
        TableColumn    = 1
    }

}
