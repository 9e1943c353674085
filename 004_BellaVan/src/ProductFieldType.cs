using System;
using System.Collections.Generic;

namespace BellaVan
{
    /// <summary>نوع مقدار یک فیلد سفارشی (ستون FieldType از نوع TINYINT). فیلد تازه همیشه Text می‌گیرد.</summary>
    public enum ProductFieldType : byte
    {
        None = 0,
        Text = 1,
        Number = 2,
        Amount = 3,
        Date = 4,
        YesNo = 5,
        List = 6,
        MultiLine = 7
    }

    /// <summary>بخش‌هایی از برنامه که فیلد در آن‌ها دیده می‌شود (ستون Sections؛ پیش‌فرض ۱۵ = همه).</summary>
    [Flags]
    public enum ProductFieldSections
    {
        None = 0,
        ProductForm = 1,
        InvoicePrint = 2,
        ReportBuilder = 4,
        CustomerKardex = 8,
        All = ProductForm | InvoicePrint | ReportBuilder | CustomerKardex
    }

    /// <summary>جای فیلد در فاکتور؛ به ترتیب گزینه‌های کادر «جای فیلد».</summary>
    public enum InvoiceFieldPlace : byte
    {
        Rows = 0,
        Header = 1,
        Footer = 2
    }

    /// <summary>چند مقدار برای هر ردیف فاکتور؛ به ترتیب گزینه‌های کادر «مقدار در لیست».</summary>
    public enum InvoiceFieldRepeat : byte
    {
        OncePerRow = 0,
        PerUnit1 = 1,
        PerUnit2 = 2,
        PerUnit3 = 3
    }

    /// <summary>جای نگهداری تعریف فیلدهای سفارشی (کالا، اشخاص، دوره‌ها) برای فرم ویرایش فیلد.</summary>
    public interface ICustomFieldStore
    {
        List<ProductCustomField> AllFields();
        int ValueCount(int fieldId);
        void SaveField(ProductCustomField field);
    }
}
