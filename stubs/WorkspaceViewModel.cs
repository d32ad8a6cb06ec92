// Stand-in for the host product's form workspace: a plain replacement that binds a form view to its
// data model and saves it as a custom form. Not the host's code.
namespace VALNEVIK.Huxley.RF.API.FormTemplates.WorkspaceViewModel
{
    using System;
    using System.IO;
    using VALNEVIK.Huxley.RF.API.FormTemplates.Views;

    public interface IFormWorkspaceViewModel
    {
        FormTemplateType FormTemplate { get; }
        FormDataContext Context { get; }
        object View { get; }
        void Bind();
        bool SaveAsCustom(string name, bool overwrite);
    }

    /// <summary>
    /// The data context of a template; DataModelsUtil reads field and table information through it.
    /// </summary>
    public class FormDataContext
    {
    }

    /// <summary>
    /// Does the work of every template's view model; each of them names its template and data model.
    /// </summary>
    public abstract class FormWorkspaceViewModel : IFormWorkspaceViewModel
    {
        internal static readonly string CustomFormsFolder =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Huxley", "Custom Forms");

        private readonly Type _dataModelType;

        protected FormWorkspaceViewModel(FormTemplateType formTemplate, Type dataModelType)
        {
            FormTemplate = formTemplate;
            _dataModelType = dataModelType;
        }

        public FormTemplateType FormTemplate { get; }
        public FormDataContext Context { get; } = new FormDataContext();
        public object View { get; private set; }

        /// <summary>
        /// Creates the template's view on Letter paper, portrait.
        /// </summary>
        public void Bind()
        {
            View = new FormView(this, _dataModelType) { PageMediaSize = RFPageInfoFactory.GetPageMediaSize("Letter") };
        }

        /// <summary>
        /// Writes the view as name.xaml into the custom forms folder; false when there is no view,
        /// or when that form exists and may not be overwritten.
        /// </summary>
        public bool SaveAsCustom(string name, bool overwrite)
        {
            var view = View as FormView;
            var path = Path.Combine(CustomFormsFolder, name + ".xaml");
            if (view == null || (!overwrite && File.Exists(path)))
            {
                return false;
            }

            Directory.CreateDirectory(CustomFormsFolder);
            File.WriteAllText(path, view.ToXaml());
            return true;
        }
    }
}
