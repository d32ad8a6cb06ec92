/*
 * Provides the list control for the migration wizard's form items. MigratorWindow binds the items
 * through SetItemSource and toggles the AllowSelection dependency property, which defaults to
 * false. The select-all checkbox handlers set or clear IsSelected on every bound PremierForm, and
 * each change raises that form's PropertyChanged. Reset clears the state of each bound form and
 * unchecks select-all before a new migration run.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.Forms.Migration.UI
{
    /// <summary>
    /// Interaction logic for PremierFormsItemsControl.xaml
    /// </summary>
    public partial class PremierFormsItemsControl
    {
        public static readonly DependencyProperty AllowSelectionProperty = DependencyProperty.Register("AllowSelection", typeof(bool), typeof(PremierFormsItemsControl), new UIPropertyMetadata(false));

        public PremierFormsItemsControl()
        {
            InitializeComponent();
        }

        internal void SetItemSource(IEnumerable<PremierForm> premierForms)
        {
            itemsControlForms.ItemsSource = premierForms;
        }

        private void ChkBoxSelectAllChecked(object sender, RoutedEventArgs e)
        {
            // If the bound source is not a PremierForm sequence, the as-cast yields null, and the
            // handler does nothing.
            var forms = itemsControlForms.ItemsSource as IEnumerable<PremierForm>;
            if(forms != null)
            {
                foreach (var form in forms)
                {
                    form.IsSelected = true;
                }
            }
        }

        private void ChkBoxSelectAllUnchecked(object sender, RoutedEventArgs e)
        {
            var forms = itemsControlForms.ItemsSource as IEnumerable<PremierForm>;
            if (forms != null)
            {
                foreach (var form in forms)
                {
                    form.IsSelected = false;
                }
            }
        }

        public bool AllowSelection
        {
            get { return (bool)GetValue(AllowSelectionProperty); }
            set { SetValue(AllowSelectionProperty, value); }
        }

        internal void Reset()
        {
            var formCollection = itemsControlForms.ItemsSource as IEnumerable<PremierForm>;
            if(formCollection != null)
            {
                // Goes through the ForEach extension from the utilities namespace, so each form
                // drops its selection, result and error.
                formCollection.ForEach(f => f.Reset()); 
            }
            // Unchecks select-all so that it matches the now-unselected forms.
            chkBoxSelectAll.IsChecked = false;
        }
    }  

}
