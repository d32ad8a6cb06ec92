// Stand-in for the host product: its region setting, utilities and logging, as plain replacements
// that let the migration run; pictures are saved as PNG files in the custom forms folder's Images
// folder. Not the host's code.
namespace VALNEVIK.Huxley.API.Configuration
{
    public enum ComplianceRegion
    {
        Australia,
        Canada
    }
}

namespace VALNEVIK.Huxley.Utilities
{
    using System;
    using System.Collections.Generic;

    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
            }
        }
    }
}

namespace VALNEVIK.Huxley.Utilities.General
{
    using System;

    public class OSInfo
    {
        public OSInfo(bool isWin7)
        {
            IsWin7 = isWin7;
        }

        public bool IsWin7 { get; }
    }

    public static class GeneralHelper
    {
        /// <summary>
        /// Windows 7 is Windows NT 6.1.
        /// </summary>
        public static OSInfo GetOSInfo()
        {
            var os = Environment.OSVersion;
            return new OSInfo(os.Platform == PlatformID.Win32NT && os.Version.Major == 6 && os.Version.Minor == 1);
        }
    }
}

namespace VALNEVIK.Huxley.RF.Core.Presentation.Utils
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Windows.Media.Imaging;
    using VALNEVIK.Huxley.RF.API.FormTemplates.WorkspaceViewModel;

    public static class RFLogger
    {
        public static void LogError(Exception ex)
        {
            Trace.TraceError(ex.ToString());
        }
    }

    public static class ImageSourceUtility
    {
        /// <summary>
        /// Saves the image as a new PNG file in the Images folder of the custom forms, and hands it to
        /// WPF by that file's URI, so that a saved form names the picture by its path.
        /// </summary>
        public static BitmapImage ImageToBitmapImage(System.Drawing.Image image)
        {
            var folder = Path.Combine(FormWorkspaceViewModel.CustomFormsFolder, "Images");
            var path = Path.Combine(folder, Guid.NewGuid().ToString("N") + ".png");
            Directory.CreateDirectory(folder);
            image.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            return new BitmapImage(new Uri(path));
        }
    }
}
