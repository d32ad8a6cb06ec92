/*
 * Builds the migrator window from the command line's region and product code and runs it as the
 * WPF application's main window until it closes.
 */
namespace VALNEVIK.Huxley.Forms.Migration
{
    using System;
    using System.Windows;
    using VALNEVIK.Huxley.API.Configuration;
    using VALNEVIK.Huxley.Forms.Migration.UI;

    internal static class Program
    {
        /// <summary>
        /// Arguments: the compliance region (default Australia) and the product code (default 0).
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            // Matching ignores case and also takes the enum's number, so "canada" and "1" both
            // give Canada; an unknown name throws ArgumentException.
            var region = args.Length > 0 ? (ComplianceRegion)Enum.Parse(typeof(ComplianceRegion), args[0], true) : ComplianceRegion.Australia;
            // A second argument that is not a whole number makes int.Parse throw FormatException.
            var window = new MigratorWindow(region) { ProductCodeAsInt = args.Length > 1 ? int.Parse(args[1]) : 0 };
            window.RefreshNoteText();
            new Application().Run(window);
        }
    }
}
