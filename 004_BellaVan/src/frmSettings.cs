/*
 * Two adapters let settings code manage product and customer custom fields through the same
 * ICustomFieldStore interface, each forwarding listing, value counting and saving to its own
 * static customization class. Both use ProductCustomField as the field type, so customer fields
 * share that shape.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace BellaVan
{
    public sealed class ProductFieldStore : ICustomFieldStore
    {
        public List<ProductCustomField> AllFields()
        {
            return clsProductCustomization.AllFields();
        }

        public int ValueCount(int fieldId)
        {
            return clsProductCustomization.ValueCount(fieldId);
        }

        public void SaveField(ProductCustomField field)
        {
            clsProductCustomization.SaveField(field);
        }
    }

    public sealed class CustomerFieldStore : ICustomFieldStore
    {
        public List<ProductCustomField> AllFields()
        {
            return clsCustomerCustomization.AllFields();
        }

        public int ValueCount(int fieldId)
        {
            return clsCustomerCustomization.ValueCount(fieldId);
        }

        public void SaveField(ProductCustomField field)
        {
            clsCustomerCustomization.SaveField(field);
        }
    }
}
