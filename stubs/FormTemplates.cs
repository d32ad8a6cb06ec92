// Stand-in for the host product's form template kinds: plain replacements that let the migration
// run. Not the host's code.
namespace VALNEVIK.Huxley.RF.API.FormTemplates
{
    public enum FormCategories
    {
        Undefined,
        None,
        Unknown,
        DISMS,
        Cheque,
        ChequeForms,
        ChequeRemittance,
        Invoice,
        InvoiceForms,
        PurchaseOrder,
        Statement,
        MailingLabels,
        Receipt,
        RemittanceAdvice,
        PaySlips
    }

    public enum FormSubCategories
    {
        Undefined,
        None,
        Item,
        Service,
        Professional,
        TimeBilling,
        ItemPackingSlip,
        ServicePackingSlip,
        ProfessionalPackingSlip,
        ItemShippingLabel,
        ServiceShippingLabel,
        ProfessionalShippingLabel,
        TimeBillingShippingLabel,
        ItemPurchaseOrder,
        ServicePurchaseOrder,
        ProfessionalPurchaseOrder,
        InvoiceStatement,
        ActivityStatement,
        PayBills,
        SpendMoney,
        CreditsRefunds,
        PurchaseRemittanceSlip,
        SalesRemittanceSlip,
        QuoteRemittanceSlip,
        OrderRemittanceSlip
    }

    /// <summary>
    /// One template a workspace view model.
    /// </summary>
    public enum FormTemplateType
    {
        LaserCheque,
        ItemPrePrintedInvoice,
        ItemPlainPaperPackingSlipInvoice,
        Item2UpShippingLabelInvoice,
        ServicePlainPaperInvoice,
        ServicePlainPaperPackingSlipInvoice,
        Service2UpShippingLabelInvoice,
        ProfessionalPlainPaperInvoice,
        ProfessionalPlainPaperPackingSlipInvoice,
        Professional2UpShippingLabelInvoice,
        TimeBillingPlainPaperInvoice,
        TimeBilling2UpShippingLabelInvoice,
        ItemPlainPaperPurchaseOrder,
        ServicePlainPaperPurchaseOrder,
        ProfessionalPlainPaperPurchaseOrder,
        PlainPaperStatementActivity,
        PlainPaperStatementInvoice,
        MPoweredStatementActivity,
        MPoweredStatementInvoice,
        PlainPaperReceipt,
        RemittanceAdvicePayBills,
        RemittanceAdviceSpendMoney,
        RemittanceAdviceCreditRefunds,
        TwoUpMailingLabels
    }
}
