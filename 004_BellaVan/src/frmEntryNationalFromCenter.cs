using System;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// The service office's national cards (Pishkhan): receiving them from the centre, handing them
    /// to their owners and cancelling them. Each card is a serial (its national code) of the card's
    /// product, so the form is the serial entry and exit form with the card kind
    /// (clsPublic.NoeMadrak_Pishkhan: 1 smart card, 2 old card) chosen as its product. The caller
    /// sets lblTitr and Text; they stay after the form loads.
    /// </summary>
    public class frmEntryNationalFromCenter : frmEntryAndExitSerial
    {
        private readonly long lngMadrak;

        /// <summary>The title label of the form's header.</summary>
        public readonly ObvaVo.Windows.Forms.Label lblTitr;

        public frmEntryNationalFromCenter(clsPublic.Serial_Type serialType) : this(serialType, 0L)
        {
        }

        public frmEntryNationalFromCenter(clsPublic.Serial_Type serialType, long madrak) : base(serialType)
        {
            lngMadrak = madrak;
            lblTitr = (ObvaVo.Windows.Forms.Label)Controls.Find("lblTitr", true).FirstOrDefault();
        }

        protected override void OnLoad(EventArgs e)
        {
            string title = lblTitr != null ? lblTitr.Text : null, caption = Text;
            base.OnLoad(e);
            if (lblTitr != null && !string.IsNullOrEmpty(title)) lblTitr.Text = title;
            Text = caption;
            // The card kind is the product of every national code on the form.
            ucProductSelect product = Controls.Find("ucProductSelect1", true).FirstOrDefault() as ucProductSelect;
            if (product != null && lngMadrak > 0
                && clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.Any(p => p.ProductID == lngMadrak))
            {
                product.Get_ProductProperty(lngMadrak);
                product.Enabled = false;
            }
        }
    }
}
