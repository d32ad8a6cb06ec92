// Stand-in for the host product's form data models and their field information: plain replacements
// with the properties that the mapping resources name. Not the host's code.
namespace VALNEVIK.Huxley.RF.Data.Models.DataModels.Base
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using VALNEVIK.Huxley.RF.API.FormTemplates;
    using VALNEVIK.Huxley.RF.API.FormTemplates.WorkspaceViewModel;

    public abstract class RFDataModel
    {
    }

    public class FormDataFieldInfo
    {
        public string BindingStringFormat { get; set; }
    }

    public class FormDataTableInfo
    {
        public string PropertyName { get; set; }
        public Type PropertyType { get; set; }
    }

    public static class DataModelsUtil
    {
        /// <summary>
        /// The T of an array or IEnumerable&lt;T&gt;; null for a string or any other type.
        /// </summary>
        public static Type GetElementType(Type type)
        {
            if (type == typeof(string))
            {
                return null;
            }

            if (type.IsArray)
            {
                return type.GetElementType();
            }

            var enumerable = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>)
                ? type
                : type.GetInterface(typeof(IEnumerable<>).Name);
            return enumerable == null ? null : enumerable.GetGenericArguments()[0];
        }

        /// <summary>
        /// Null when the model has no such property; amounts show two decimals and dates the
        /// short date.
        /// </summary>
        public static FormDataFieldInfo GetFieldInfo(this FormDataContext context, FormTemplateType formTemplate, Type modelType, string propertyName)
        {
            var property = modelType == null ? null : modelType.GetProperty(propertyName);
            if (property == null)
            {
                return null;
            }

            var type = property.PropertyType;
            return new FormDataFieldInfo
            {
                BindingStringFormat = type == typeof(decimal) ? "{0:N2}" : type == typeof(DateTime) ? "{0:d}" : null
            };
        }

        public static FormDataFieldInfo GetTableColumnInfo(this FormDataContext context, FormTemplateType formTemplate, Type lineModelType, string fieldName)
        {
            return GetFieldInfo(context, formTemplate, lineModelType, fieldName);
        }

        /// <summary>
        /// A model's tables are its collection properties.
        /// </summary>
        public static IEnumerable<FormDataTableInfo> GetTableInfos(this FormDataContext context, FormTemplateType formTemplate, Type dataModelType)
        {
            return from property in dataModelType.GetProperties()
                   where GetElementType(property.PropertyType) != null
                   select new FormDataTableInfo { PropertyName = property.Name, PropertyType = property.PropertyType };
        }
    }
}

namespace VALNEVIK.Huxley.RF.Data.Models.FormsDataModels.Base
{
    using VALNEVIK.Huxley.RF.Data.Models.DataModels.Base;

    public abstract class FormBaseModel : RFDataModel
    {
    }
}

namespace VALNEVIK.Huxley.RF.Data.Models.FormsDataModels
{
    using System;
    using System.Collections.Generic;
    using VALNEVIK.Huxley.RF.Data.Models.FormsDataModels.Base;

    /// <summary>
    /// What a card's document shows at its head, and its lines.
    /// </summary>
    public abstract class DocumentModel<TLine> : FormBaseModel
    {
        public string CardName { get; set; }
        public string CardAddress { get; set; }
        public string Number { get; set; }
        public DateTime Date { get; set; }
        public decimal TotalAmount { get; set; }
        public string Memo { get; set; }
        public List<TLine> Lines { get; set; }
    }

    public class InvoiceModel : DocumentModel<InvoiceLineModel>
    {
        public string ShipToAddress { get; set; }
        public string CustomerPONumber { get; set; }
        public decimal Subtotal { get; set; }
        public decimal TaxAmount { get; set; }
        public decimal BalanceDue { get; set; }
    }

    public class PurchaseOrderModel : DocumentModel<PurchaseOrderLineModel>
    {
        public string ShipToAddress { get; set; }
        public decimal Subtotal { get; set; }
        public decimal TaxAmount { get; set; }
    }

    public class StatementModel : DocumentModel<StatementLineModel>
    {
        public decimal BalanceDue { get; set; }
        public string StatementBarcode { get; set; }
        public string StatementReference { get; set; }
        public string CustomerReference { get; set; }
    }

    public class ReceiptModel : DocumentModel<ReceiptLineModel>
    {
    }

    public class RemittanceAdviceModel : DocumentModel<RemittanceAdviceLineModel>
    {
    }

    public class ChequeModel : DocumentModel<RemittanceAdviceLineModel>
    {
    }

    public class MailingLabelModel : FormBaseModel
    {
        public string CardName { get; set; }
        public string CardAddress { get; set; }
    }

    public abstract class LineModel : FormBaseModel
    {
        public DateTime Date { get; set; }
        public string Reference { get; set; }
        public string Description { get; set; }
        public decimal Amount { get; set; }
    }

    public class InvoiceLineModel : LineModel
    {
        public string ItemNumber { get; set; }
        public decimal Quantity { get; set; }
        public decimal UnitPrice { get; set; }
        public string TaxCode { get; set; }
    }

    public class PurchaseOrderLineModel : InvoiceLineModel
    {
    }

    public class StatementLineModel : LineModel
    {
        public decimal Balance { get; set; }
    }

    public class ReceiptLineModel : LineModel
    {
    }

    public class RemittanceAdviceLineModel : LineModel
    {
    }
}
