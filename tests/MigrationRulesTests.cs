/*
 * Checks the fixed rules of the migration. These are the category, sub-category and mapping file
 * each Premier form type gets, how Premier print options become control print options, and which
 * template view model a category and MPS flag pick. The last test checks that a null definition is
 * refused. Each rule is driven through its public entry point with inline data.
 */
namespace VALNEVIK.Huxley.Forms.Migration.Tests
{
    using System;
    using VALNEVIK.Huxley.Forms.Migration.Premier;
    using VALNEVIK.Huxley.RF.API.FormTemplates;
    using VALNEVIK.Huxley.RF.Forms.Controls;
    using VALNEVIK.Huxley.RF.Forms.ViewModels.Invoices.Item;
    using VALNEVIK.Huxley.RF.Forms.ViewModels.MailingLabels;
    using VALNEVIK.Huxley.RF.Forms.ViewModels.Statements;
    using Xunit;

    public class MigrationRulesTests
    {
        [Theory]
        [InlineData(PremierCustomFormTypes.MCF_SERVINV, FormCategories.Invoice, FormSubCategories.Service, "Invoices.Service.ServiceInvoice.xml")]
        [InlineData(PremierCustomFormTypes.MCF_TIMEINVLABEL, FormCategories.Invoice, FormSubCategories.TimeBillingShippingLabel, "Invoices.TimeBilling.TimeBillingInvoiceShipingLabel.xml")]
        [InlineData(PremierCustomFormTypes.MCF_ITEMPO, FormCategories.PurchaseOrder, FormSubCategories.ItemPurchaseOrder, "PurchaseOrders.Item.ItemPurchaseOrder.xml")]
        [InlineData(PremierCustomFormTypes.MCF_ACTSTAT, FormCategories.Statement, FormSubCategories.ActivityStatement, "Statements.ActivityStatement.xml")]
        [InlineData(PremierCustomFormTypes.MCF_LABELS, FormCategories.MailingLabels, FormSubCategories.None, "MailingLabels.MailingLabel.xml")]
        [InlineData(PremierCustomFormTypes.MCF_REMITCREDIT, FormCategories.RemittanceAdvice, FormSubCategories.CreditsRefunds, "RemittanceAdvice.CreditRefundRemittanceAdvice.xml")]
        [InlineData(PremierCustomFormTypes.MCF_CHECKS, FormCategories.Cheque, FormSubCategories.None, null)]
        [InlineData(PremierCustomFormTypes.MCF_PAYSLIP, FormCategories.PaySlips, FormSubCategories.None, null)]
        [InlineData(PremierCustomFormTypes.MCF_P60, FormCategories.None, FormSubCategories.None, null)]
        [InlineData(PremierCustomFormTypes.MCF_W2S, FormCategories.None, FormSubCategories.None, null)]
        public void FormTypesMapToCategoryAndMappingFile(PremierCustomFormTypes formType, FormCategories category, FormSubCategories subCategory, string path)
        {
            // Cheques and payslips keep a category but name no mapping file. The P60 and W2S types
            // get None for both categories and no file.
            var formDef = formType.ToHuxleyFormDefinition();

            Assert.Equal(category, formDef.Category);
            Assert.Equal(subCategory, formDef.SubCategory);
            // The path is relative; MappingResourceTests adds the Resources.Australia prefix in
            // front of it.
            Assert.Equal(path, formDef.MappingResourceFileRelativePath);
        }

        [Theory]
        [InlineData(PremierFormFieldPrintOption.EveryPage, FormControlPrintOption.FormControlPrintOptionAlways)]
        [InlineData(PremierFormFieldPrintOption.DetailLine, FormControlPrintOption.FormControlPrintOptionAlways)]
        [InlineData(PremierFormFieldPrintOption.DetailCopy, FormControlPrintOption.FormControlPrintOptionAlways)]
        [InlineData(PremierFormFieldPrintOption.LastPage, FormControlPrintOption.FormControlPrintOptionLastPage)]
        [InlineData(PremierFormFieldPrintOption.DetailLastPage, FormControlPrintOption.FormControlPrintOptionLastPage)]
        [InlineData(PremierFormFieldPrintOption.FirstPage, FormControlPrintOption.FormControlPrintOptionFirstPage)]
        [InlineData((PremierFormFieldPrintOption)7, FormControlPrintOption.FormControlPrintOptionNever)]
        public void PrintOptionsMapToControlPrintOptions(PremierFormFieldPrintOption option, FormControlPrintOption expected)
        {
            // Every-page and both detail options that are not last-page print always, and both
            // last-page options print on the last page only. The value 7, cast straight into the
            // enum, gives Never.
            Assert.Equal(expected, option.ToFormControlPrintOption());
        }

        [Theory]
        [InlineData(FormCategories.Statement, FormSubCategories.ActivityStatement, true, typeof(MPoweredStatementActivityWorkspaceViewModel))]
        [InlineData(FormCategories.Statement, FormSubCategories.ActivityStatement, false, typeof(PlainPaperStatementActivityWorkspaceViewModel))]
        [InlineData(FormCategories.Statement, FormSubCategories.InvoiceStatement, true, typeof(MPoweredStatementInvoiceWorkspaceViewModel))]
        [InlineData(FormCategories.Statement, FormSubCategories.InvoiceStatement, false, typeof(PlainPaperStatementInvoiceWorkspaceViewModel))]
        [InlineData(FormCategories.Invoice, FormSubCategories.Item, false, typeof(ItemPrePrintedInvoiceWorkspaceViewModel))]
        [InlineData(FormCategories.MailingLabels, FormSubCategories.None, false, typeof(_2UpMailingLabelsWorkspaceViewModel))]
        [InlineData(FormCategories.Invoice, FormSubCategories.Undefined, false, null)]
        [InlineData(FormCategories.PaySlips, FormSubCategories.None, false, null)]
        public void CategoriesChooseTheirTemplateViewModel(FormCategories category, FormSubCategories subCategory, bool isMpsForm, Type expected)
        {
            var formDef = new HuxleyFormDefinition { Category = category, SubCategory = subCategory };

            // The MPS flag is set only in the statement cases. There it picks the MPowered view
            // model over the plain-paper one for both statement sub-categories.
            var viewModel = PremierMigrationUtilities.GetFormWorkspaceVM(formDef, isMpsForm);

            // The null-conditional lets the cases with no view model expect null. Those are an
            // invoice with an Undefined sub-category and payslips.
            Assert.Equal(expected, viewModel?.GetType());
        }

        [Fact]
        public void NoDefinitionIsNotMigrated()
        {
            // A null definition must give false rather than throw.
            Assert.False(FormMigrator.MigrateForm(null, "Invoice"));
        }
    }
}
