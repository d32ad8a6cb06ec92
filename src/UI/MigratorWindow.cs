/*
 * Implements a two-tab wizard that migrates custom form files. The first tab loads every .frm file
 * in a chosen folder into PremierForm items. Next calls ResetMigration, which binds those items to
 * the list control and enables selection. The migrate command then runs PerformMigration on a
 * dedicated STA thread. For each selected form, the worker reads the form definition, passes it to
 * FormMigrator.MigrateForm and records the result or error on the item. It reports progress and
 * completion back through Dispatcher.Invoke. The volatile flags carry state between the threads:
 * _cancelMigration asks the worker to stop, _canMigrate gates the migrate command and
 * _canRestartMigration gates the Back command.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.Forms.Migration.Resources;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Diagnostics;

namespace VALNEVIK.Huxley.Forms.Migration.UI
{
    /// <summary>
    /// The migrator window.
    /// </summary>
    public partial class MigratorWindow : Window
    {
        /// <summary>
        /// Stays null until a folder is loaded, and each successful load replaces it with a new
        /// list.
        /// </summary>
        private List<PremierForm> _premierForms;        
        
        /// <summary>
        /// Read by CanBackCommandExecute: false while a run is active, so the user cannot leave the
        /// migrate tab mid-run.
        /// </summary>
        private volatile bool _canRestartMigration = true;
        private Thread _migrationThread;

        /// <summary>
        /// Written on the UI thread and polled by the worker between forms. It is cleared only by
        /// ResetMigration.
        /// </summary>
        private volatile bool _cancelMigration;        
        private readonly Object _lockObject = new Object();

        /// <summary>
        /// Only ResetMigration makes this true. Starting or finishing a run sets it false again, so
        /// every new run needs a pass through Next.
        /// </summary>
        private volatile bool _canMigrate;
        /// <summary>
        /// Read only by RefreshNoteText, so the caller sets it before calling that method.
        /// </summary>
        public int ProductCodeAsInt;
        public ComplianceRegion ProductComplianceRegion;


        /// <summary>
        /// Creates a new instance of <see cref="MigratorWindow"/>.
        /// </summary>
        public MigratorWindow(ComplianceRegion productComplianceRegion)
        {                        
            InitializeComponent();
            // Assigned before SetUpMigratingHelp, because that method picks the help link from the
            // region.
            ProductComplianceRegion = productComplianceRegion;
            SetUpMigratingHelp();
            // The form list stays disabled until ResetMigration enables it on the migrate tab.
            premierFormsItemsControl.IsEnabled = false;
            Closing += MigratorWindowClosing;
        }

        public void RefreshNoteText()
        {
            var noteStr = "Note: Customised pay slips and cheques cannot be migrated.";
            // Canada, and product codes 10 and 20 in other regions, get the cheques-only note.
            // Every other case keeps the pay-slips-and-cheques note.
            if(ProductComplianceRegion == ComplianceRegion.Canada)
            {
                noteStr = "Note: Customised cheques cannot be migrated.";
            }
            else if (ProductCodeAsInt == 10 || ProductCodeAsInt == 20)
            {
                noteStr = "Note: Customised cheques cannot be migrated.";
            }
            txtCustomisationNote.Text = noteStr;
        }

        public void SetUpMigratingHelp()
        {
            // Get the current executing assembly version.
            var assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version.Major;
            // The link embeds the executing assembly's major version. For example, version 12.3
            // yields a path segment of ar12.
            var AUHelpLink = "http://help.au.example/ar" + assemblyVersion + "/cusforms_migrate.htm";
            var NZHelpLink = "http://help.nz.example/ar" + assemblyVersion + "/cusforms_migrate.htm";
            // The Canada region is given the second link, and every other region gets the first.
            if (ProductComplianceRegion == ComplianceRegion.Canada)
            {
                LnkHelpMigrating.NavigateUri = new Uri(NZHelpLink);
            }else
            {
                LnkHelpMigrating.NavigateUri = new Uri(AUHelpLink);
            }            
        }

        //register for the link and navigate to the link
        private void HyperlinkRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            if (e.Uri != null)
            {
                // Hands the URI to the shell so that it opens in the default handler. Marking the
                // event handled stops WPF from trying to navigate itself.
                Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            }
            e.Handled = true;
        }

        #region private methods

        /// <summary>
        /// Prompts while the worker thread is alive, also while it waits on the Dispatcher; a
        /// finished or never-started run lets the window close at once.
        /// </summary>
        private void MigratorWindowClosing(object sender, CancelEventArgs e)
        {
            if (_migrationThread == null || !_migrationThread.IsAlive)
            {
                return;
            }

            var result = MessageBox.Show(
                "Forms migration is in progress. " + Environment.NewLine +"Do you want exit?",
                "Forms Migration",
                MessageBoxButton.YesNo,
                MessageBoxImage.Question
                );
            if (result == MessageBoxResult.Yes)
            {
                // Sets the cancel flag first and then aborts and clears the worker, so the window
                // can close without waiting for the current form.
                MigrationProcessCancelationRequested();
                DestroyMigrationThread();
            }
            else
            {
                // Answering No cancels the close, and the migration keeps running.
                e.Cancel = true;
            }
        }

        private void OnLoadPremierFormButtonClicked(object sender, RoutedEventArgs e)
        {
            var folderDialog = new System.Windows.Forms.FolderBrowserDialog()
                                   {
                                       Description = "Select the location of your custom forms",
                                       ShowNewFolderButton = false
                                   };
            var result = folderDialog.ShowDialog();
            if (result != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            // The path text is updated even if the folder turns out not to exist. In that case the
            // previously loaded list is kept.
            txtFormPath.Text = folderDialog.SelectedPath;
            var rootDirectory = new DirectoryInfo(folderDialog.SelectedPath);
            if (!rootDirectory.Exists)
            {
                return;
            }

            // Searches only the top level of the folder. Because the pattern has a three-character
            // extension, Windows also matches longer extensions that begin with frm.
            var formFiles = rootDirectory.GetFiles("*.frm");
            // The list is not bound to the item control here. ResetMigration binds it when the
            // user presses Next.
            _premierForms = new List<PremierForm>();
            foreach (var formFile in formFiles)
            {
                _premierForms.Add(new PremierForm(formFile));
            }
        }

        private void OnCloseButtonClicked(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void CanReadPremierFormCommandExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Migration needs at least one selected form and a prior ResetMigration that has not
            // been used up by a run.
            var canExecute = _premierForms != null && _premierForms.Count(f => f.IsSelected) > 0;
            e.CanExecute = canExecute && _canMigrate;
        }

        private void OnReadPremierFormCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The UI is switched into its running state before the thread starts, so the command
            // cannot be executed twice.
            btnShowMigratedForms.IsEnabled = false;
            premierFormsItemsControl.AllowSelection = false;
            panelProgressInfo.Visibility = Visibility.Visible;            
            _canMigrate = false;
            txtMessage.Text = string.Empty;
            txtMessage.Foreground = Brushes.Black;
            _canRestartMigration = false;

            // This is a deferred query. Its Count and its foreach in PerformMigration both re-read
            // IsSelected on the worker thread.
            var selectedForms = _premierForms.Where(f => f.IsSelected);
            _migrationThread = new Thread(() => PerformMigration(selectedForms));
            // The worker is set to STA before it starts, because the apartment state cannot be
            // changed once a thread is running.
            _migrationThread.SetApartmentState(ApartmentState.STA);
            _migrationThread.Start();
        }

        private void PerformMigration(IEnumerable<PremierForm> selectedForms)
        {
            if (selectedForms == null)
            {
                return;
            }
            // For example, with 3 selected forms, progress reaches 33, 66 and 100 after each form
            // that reads successfully.
            var totalForms = selectedForms.Count();
            var totalFormsMigrated = 0;

            foreach (var premierForm in selectedForms)
            {
                // Cancellation is checked only between forms, so a form that is already being read
                // or migrated finishes first.
                if (_cancelMigration)
                {
                    MigrationCompleted(true);
                    return;
                }

                Premier.FormDefinition formDefinition = null;
                // The reader is disposed when this block ends, before MigrateForm runs on the
                // definition it produced.
                using (var formReader = new Premier.FormHeaderReader(premierForm.FormFile.FullName).GetFormReader())
                {
                    List<string> errorStrings = new List<string>();
                    try
                    {
                        formDefinition = formReader.Read();
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        errorStrings.Add(string.Format("Need proper read permission to access file {0}", premierForm.FormFile.FullName));

                        // On Windows 7, a hint about elevation is inserted between the path line
                        // and the exception message, framed by blank lines.
                        if (Utilities.General.GeneralHelper.GetOSInfo().IsWin7)
                        {
                            errorStrings.Add("");
                            errorStrings.Add("If this is Windows 7 operating system and you have Administrator access right, you need to run this program with \"Run as Administrator\" elevated permission.");
                            errorStrings.Add("");
                        }

                        errorStrings.Add(string.Format("Error: {0}", ex.Message));
                    }
                    catch (Exception ex)
                    {
                        errorStrings.Add(string.Format("Failed to read file {0}", premierForm.FormFile.FullName));
                        errorStrings.Add(string.Format("Error: {0}", ex.Message));
                    }

                    // On a read error, the message lines are joined onto the form's ErrorString,
                    // and the form is skipped without migrating or advancing the progress count.
                    if (errorStrings.Count > 0)
                    {
                        StringBuilder fullErrorMessage = new StringBuilder();
                        foreach (string item in errorStrings)
                        {
                            fullErrorMessage.AppendLine(item);
                        }
                        premierForm.ErrorString = fullErrorMessage.ToString();
                        continue;
                    }
                }
                
                // A reader that returns null without throwing leaves the form untouched and
                // uncounted.
                if (formDefinition != null)
                {
                    var oldFormIdentifier = Path.GetFileNameWithoutExtension(premierForm.FormFile.Name);
                    var succeed = FormMigrator.MigrateForm(formDefinition, oldFormIdentifier);
                    premierForm.HasMigrated = succeed;

                    // Counts every form that was attempted, whether MigrateForm returned true or
                    // false. The percentage is truncated to an int when reported.
                    totalFormsMigrated++;

                    var progress = ((double)totalFormsMigrated/totalForms)*100;
                    ReportMigrationProgress((int) progress);
                }
            }
            MigrationCompleted(false);
        }


        /// <summary>
        /// Runs on the worker thread. Dispatcher.Invoke blocks until the UI thread applies the
        /// finished state. A cancelled run then gets a second update that overwrites the completion
        /// message with the cancellation text in red.
        /// </summary>
        private void MigrationCompleted(bool canceledByUser)
        {            
            Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                                                                            {
                                                                                premierFormsItemsControl.AllowSelection = false;
                                                                                panelProgressInfo.Visibility = Visibility.Hidden;
                                                                                _canMigrate = false;
                                                                                txtMessage.Foreground = Brushes.Blue;
                                                                                txtMessage.Text = "Migration Completed.";
                                                                                _canRestartMigration = true;                                                                                
                                                                                btnShowMigratedForms.IsEnabled = true;
                                                                            }
                                                   ));
            if (canceledByUser)
            {
                Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                                                                                {
                                                                                    txtMessage.Text = "Canceled by user.";
                                                                                    txtMessage.Foreground = Brushes.Red;
                                                                                    _canRestartMigration = true;
                                                                                    
                                                                                }));
                DestroyMigrationThread();
            }
        }

        private void ReportMigrationProgress(int progressPercentage)
        {
            // Marshals the value to the UI thread, because the progress bar cannot be touched from
            // the worker. The call waits until the update runs.
            Dispatcher.Invoke(DispatcherPriority.Background,
                              new Action(() =>
                                             {
                                                 progressMigration.Value= progressPercentage;
                                             }));
        }

        /// <summary>
        /// Only raises the flag. The worker stops at its next check in PerformMigration.
        /// </summary>
        private void MigrationProcessCancelationRequested()
        {
            lock (_lockObject)
            {
                _cancelMigration = true;
            }
        }

        private void OnCancelMigrationButtonClicked(object sender, RoutedEventArgs e)
        {
            MigrationProcessCancelationRequested();
        }

        private void DestroyMigrationThread()
        {
            // The null check makes repeated calls harmless. Clearing the field lets
            // MigratorWindowClosing treat the migration as finished.
            if(_migrationThread == null)
            {
                return;
            }
            _migrationThread.Abort();
            _migrationThread = null;
        }

        /// <summary>
        /// Prepares a fresh run. It first clears selection, results and errors on the currently
        /// bound forms and then binds the current list, whose newly loaded items already start
        /// unselected. Finally, it re-enables selection and the migrate command.
        /// </summary>
        private void ResetMigration()
        {
            progressMigration.Value = 0;
            premierFormsItemsControl.IsEnabled = true;
            premierFormsItemsControl.Reset();
            premierFormsItemsControl.SetItemSource(_premierForms);
            panelProgressInfo.Visibility = Visibility.Hidden;
            premierFormsItemsControl.AllowSelection = true;
            _cancelMigration = false;
            _canMigrate = true;            
            txtMessage.Text = string.Empty;
            DestroyMigrationThread();
        }

        #endregion


        private void CanNextCommandExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Next is available only once a folder has produced at least one form file.
            e.CanExecute = _premierForms != null && _premierForms.Count > 0;
        }

        private void OnNextButtonClick(object sender, RoutedEventArgs e)
        {
            ResetMigration();         
            tabMigrate.IsSelected = true;
        }

        private void CanBackCommandExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Back stays disabled from the start of a run until MigrationCompleted sets the flag
            // again.
            e.CanExecute = _canRestartMigration;
        }

        private void OnBackButtonClick(object sender, RoutedEventArgs e)
        {
            tabSelectFolder.IsSelected = true;
        }

        private void OnReadResButtonClicked(object sender, RoutedEventArgs e)
        {
            // The window is shown modelessly, so it can stay open alongside the wizard.
            var mappingGenWindow = new Tools.MappingsGenWindow();
            mappingGenWindow.Show();
        }

        /// <summary>
        /// Lists the forms whose last run migrated them, one a line.
        /// </summary>
        private void OnShowMigratedFormsButtonClick(object sender, RoutedEventArgs e)
        {
            // HasMigrated == true leaves out forms that were never attempted (null) and forms
            // whose migration returned false.
            var migratedForms = (_premierForms ?? new List<PremierForm>()).Where(f => f.HasMigrated == true).Select(f => f.FormName);
            MessageBox.Show(string.Join(Environment.NewLine, migratedForms), "Migrated Forms");
        }
    }

    public class PremierForm: INotifyPropertyChanged
    {
        private bool _isSelected;
        /// <summary>
        /// Has three states: null means not yet attempted, and true or false holds MigrateForm's
        /// result.
        /// </summary>
        private bool? _hasMigrated;
        private string _errorString;

        public PremierForm(FileInfo formFileInfo)
        {
            // A null file leaves FormFile and FormName null rather than throwing.
            if(formFileInfo == null)
            {
                return;
            }
            FormFile = formFileInfo;
            FormName = Path.GetFileNameWithoutExtension(formFileInfo.Name);
        }

        public FileInfo FormFile { get; private set; }
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Each setter raises PropertyChanged only when the value actually changes, so
                // re-assigning the same value does not update bindings.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChangedEvent("IsSelected");
                }
            }
        }

        public string FormName { get; private set; }

        public bool? HasMigrated
        {
            get { return _hasMigrated; }
            set
            {
                if(_hasMigrated != value)
                {
                    _hasMigrated = value;
                    RaisePropertyChangedEvent("HasMigrated");
                }
            }
        }

        public string ErrorString
        {
            get { return _errorString; }
            set
            {
                if (_errorString != value)
                {
                    _errorString = value;
                    RaisePropertyChangedEvent("ErrorString");
                }
            }
        }

        private void RaisePropertyChangedEvent(string propertyName)
        {
            if(PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// Returns the form to its just-loaded state, so that a new run starts without stale
        /// results or errors.
        /// </summary>
        internal void Reset()
        {
            IsSelected = false;
            HasMigrated = null;
            ErrorString = null;
        }
    }

    public class DoubleToVisibilityConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// The value must be a boxed double. The result is Visible only strictly between 0 and 100,
        /// so 0 and 100 both give Hidden, while 50 gives Visible.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if(value != null)
            {
                var doubleValue = (double)value;
                if (doubleValue > 0 && doubleValue < 100)
                {
                    return Visibility.Visible;
                }                
            }
            return Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class BoolToVisibilityConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                // A null value and false both give Collapsed, so the element takes no layout
                // space.
                return (bool) value ? Visibility.Visible : Visibility.Collapsed;
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
