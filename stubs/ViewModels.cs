// Stand-in for the host product's template view models: each names its template and data model,
// and FormWorkspaceViewModel does the work. Not the host's code.
namespace VALNEVIK.Huxley.RF.Forms.ViewModels.Invoices.Item
{
    using VALNEVIK.Huxley.RF.API.FormTemplates;
    using VALNEVIK.Huxley.RF.API.FormTemplates.WorkspaceViewModel;
    using VALNEVIK.Huxley.RF.Data.Models.FormsDataModels;

    public class ItemPrePrintedInvoiceWorkspaceViewModel : FormWorkspaceViewModel
    {
        public ItemPrePrintedInvoiceWorkspaceViewModel() : base(FormTemplateType.ItemPrePrintedInvoice, typeof(InvoiceModel))
        {
        }
    }

    public class ItemPlainPaperPackingSlipInvoiceWorkspaceViewModel : FormWorkspaceViewModel
    {
        public ItemPlainPaperPackingSlipInvoiceWorkspaceViewModel() : base(FormTemplateType.ItemPlainPaperPackingSlipInvoice, typeof(InvoiceModel))
        {
        }
    }

    public class Item2UpShippingLabelInvoiceWorkspaceViewModel : FormWorkspaceViewModel
    {
        public Item2UpShippingLabelInvoiceWorkspaceViewModel() : base(FormTemplateType.Item2UpShippingLabelInvoice, typeof(InvoiceModel))
        {
        }
    }
}

namespace VALNEVIK.Huxley.RF.Forms.ViewModels.Invoices.Service
{
    using VALNEVIK.Huxley.RF.API.FormTemplates;
    using VALNEVIK.Huxley.RF.API.FormTemplates.WorkspaceViewModel;
    using VALNEVIK.Huxley.RF.Data.Models.FormsDataModels;

    public class ServicePlainPaperInvoiceWorkspaceViewModel : FormWorkspaceViewModel
    {
        public ServicePlainPaperInvoiceWorkspaceViewModel() : base(FormTemplateType.ServicePlainPaperInvoice, typeof(InvoiceModel))
        {
        }
    }

    public class ServicePlainPaperPackingSlipInvoiceWorkspaceViewModel : FormWorkspaceViewModel
    {
        public ServicePlainPaperPackingSlipInvoiceWorkspaceViewModel() : base(FormTemplateType.ServicePlainPaperPackingSlipInvoice, typeof(InvoiceModel))
        {
        }
    }

    public class Service2UpShippingLabelInvoiceWorkspaceViewModel : FormWorkspaceViewModel
    {
        public Service2UpShippingLabelInvoiceWorkspaceViewModel() : base(FormTemplateType.Service2UpShippingLabelInvoice, typeof(InvoiceModel))
        {
        }
    }
}

namespace VALNEVIK.Huxley.RF.Forms.ViewModels.Invoices.Professional
{
    using VALNEVIK.Huxley.RF.API.FormTemplates;
    using VALNEVIK.Huxley.RF.API.FormTemplates.WorkspaceViewModel;
    using VALNEVIK.Huxley.RF.Data.Models.FormsDataModels;

    public class ProfessionalPlainPaperInvoiceWorkspaceViewModel : FormWorkspaceViewModel
    {
        public ProfessionalPlainPaperInvoiceWorkspaceViewModel() : base(FormTemplateType.ProfessionalPlainPaperInvoice, typeof(InvoiceModel))
        {
        }
    }

    public class ProfessionalPlainPaperPackingSlipInvoiceWorkspaceViewModel : FormWorkspaceViewModel
    {
        public ProfessionalPlainPaperPackingSlipInvoiceWorkspaceViewModel() : base(FormTemplateType.ProfessionalPlainPaperPackingSlipInvoice, typeof(InvoiceModel))
        {
        }
    }

    public class Professional2UpShippingLabelInvoiceWorkspaceViewModel : FormWorkspaceViewModel
    {
        public Professional2UpShippingLabelInvoiceWorkspaceViewModel() : base(FormTemplateType.Professional2UpShippingLabelInvoice, typeof(InvoiceModel))
        {
        }
    }
}

namespace VALNEVIK.Huxley.RF.Forms.ViewModels.Invoices.TimeBilling
{
    using VALNEVIK.Huxley.RF.API.FormTemplates;
    using VALNEVIK.Huxley.RF.API.FormTemplates.WorkspaceViewModel;
    using VALNEVIK.Huxley.RF.Data.Models.FormsDataModels;

    public class TimeBillingPlainPaperInvoiceWorkspaceViewModel : FormWorkspaceViewModel
    {
        public TimeBillingPlainPaperInvoiceWorkspaceViewModel() : base(FormTemplateType.TimeBillingPlainPaperInvoice, typeof(InvoiceModel))
        {
        }
    }

    public class TimeBilling2UpShippingLabelInvoiceWorkspaceViewModel : FormWorkspaceViewModel
    {
        public TimeBilling2UpShippingLabelInvoiceWorkspaceViewModel() : base(FormTemplateType.TimeBilling2UpShippingLabelInvoice, typeof(InvoiceModel))
        {
        }
    }
}

namespace VALNEVIK.Huxley.RF.Forms.ViewModels.PurchaseOrders
{
    using VALNEVIK.Huxley.RF.API.FormTemplates;
    using VALNEVIK.Huxley.RF.API.FormTemplates.WorkspaceViewModel;
    using VALNEVIK.Huxley.RF.Data.Models.FormsDataModels;

    public class ItemPlainPaperPurchaseOrderWorkspaceViewModel : FormWorkspaceViewModel
    {
        public ItemPlainPaperPurchaseOrderWorkspaceViewModel() : base(FormTemplateType.ItemPlainPaperPurchaseOrder, typeof(PurchaseOrderModel))
        {
        }
    }

    public class ServicePlainPaperPurchaseOrderWorkspaceViewModel : FormWorkspaceViewModel
    {
        public ServicePlainPaperPurchaseOrderWorkspaceViewModel() : base(FormTemplateType.ServicePlainPaperPurchaseOrder, typeof(PurchaseOrderModel))
        {
        }
    }

    public class ProfessionalPlainPaperPurchaseOrderWorkspaceViewModel : FormWorkspaceViewModel
    {
        public ProfessionalPlainPaperPurchaseOrderWorkspaceViewModel() : base(FormTemplateType.ProfessionalPlainPaperPurchaseOrder, typeof(PurchaseOrderModel))
        {
        }
    }
}

namespace VALNEVIK.Huxley.RF.Forms.ViewModels.Statements
{
    using VALNEVIK.Huxley.RF.API.FormTemplates;
    using VALNEVIK.Huxley.RF.API.FormTemplates.WorkspaceViewModel;
    using VALNEVIK.Huxley.RF.Data.Models.FormsDataModels;

    public class PlainPaperStatementActivityWorkspaceViewModel : FormWorkspaceViewModel
    {
        public PlainPaperStatementActivityWorkspaceViewModel() : base(FormTemplateType.PlainPaperStatementActivity, typeof(StatementModel))
        {
        }
    }

    public class PlainPaperStatementInvoiceWorkspaceViewModel : FormWorkspaceViewModel
    {
        public PlainPaperStatementInvoiceWorkspaceViewModel() : base(FormTemplateType.PlainPaperStatementInvoice, typeof(StatementModel))
        {
        }
    }

    public class MPoweredStatementActivityWorkspaceViewModel : FormWorkspaceViewModel
    {
        public MPoweredStatementActivityWorkspaceViewModel() : base(FormTemplateType.MPoweredStatementActivity, typeof(StatementModel))
        {
        }
    }

    public class MPoweredStatementInvoiceWorkspaceViewModel : FormWorkspaceViewModel
    {
        public MPoweredStatementInvoiceWorkspaceViewModel() : base(FormTemplateType.MPoweredStatementInvoice, typeof(StatementModel))
        {
        }
    }
}

namespace VALNEVIK.Huxley.RF.Forms.ViewModels.Receipts
{
    using VALNEVIK.Huxley.RF.API.FormTemplates;
    using VALNEVIK.Huxley.RF.API.FormTemplates.WorkspaceViewModel;
    using VALNEVIK.Huxley.RF.Data.Models.FormsDataModels;

    public class PlainPaperReceiptWorkspaceViewModel : FormWorkspaceViewModel
    {
        public PlainPaperReceiptWorkspaceViewModel() : base(FormTemplateType.PlainPaperReceipt, typeof(ReceiptModel))
        {
        }
    }
}

namespace VALNEVIK.Huxley.RF.Forms.ViewModels.RemittanceAdvice
{
    using VALNEVIK.Huxley.RF.API.FormTemplates;
    using VALNEVIK.Huxley.RF.API.FormTemplates.WorkspaceViewModel;
    using VALNEVIK.Huxley.RF.Data.Models.FormsDataModels;

    public class RemittanceAdvicePayBillsWorkspaceViewModel : FormWorkspaceViewModel
    {
        public RemittanceAdvicePayBillsWorkspaceViewModel() : base(FormTemplateType.RemittanceAdvicePayBills, typeof(RemittanceAdviceModel))
        {
        }
    }

    public class RemittanceAdviceSpendMoneyWorkspaceViewModel : FormWorkspaceViewModel
    {
        public RemittanceAdviceSpendMoneyWorkspaceViewModel() : base(FormTemplateType.RemittanceAdviceSpendMoney, typeof(RemittanceAdviceModel))
        {
        }
    }

    public class RemittanceAdviceCreditRefundsWorkspaceViewModel : FormWorkspaceViewModel
    {
        public RemittanceAdviceCreditRefundsWorkspaceViewModel() : base(FormTemplateType.RemittanceAdviceCreditRefunds, typeof(RemittanceAdviceModel))
        {
        }
    }
}

namespace VALNEVIK.Huxley.RF.Forms.ViewModels.MailingLabels
{
    using VALNEVIK.Huxley.RF.API.FormTemplates;
    using VALNEVIK.Huxley.RF.API.FormTemplates.WorkspaceViewModel;
    using VALNEVIK.Huxley.RF.Data.Models.FormsDataModels;

    public class _2UpMailingLabelsWorkspaceViewModel : FormWorkspaceViewModel
    {
        public _2UpMailingLabelsWorkspaceViewModel() : base(FormTemplateType.TwoUpMailingLabels, typeof(MailingLabelModel))
        {
        }
    }
}

namespace VALNEVIK.Huxley.RF.Forms.ViewModels.Cheque.LaserCheque
{
    using VALNEVIK.Huxley.RF.API.FormTemplates;
    using VALNEVIK.Huxley.RF.API.FormTemplates.WorkspaceViewModel;
    using VALNEVIK.Huxley.RF.Data.Models.FormsDataModels;

    public class LaserChequeWorkspaceViewModel : FormWorkspaceViewModel
    {
        public LaserChequeWorkspaceViewModel() : base(FormTemplateType.LaserCheque, typeof(ChequeModel))
        {
        }
    }
}
