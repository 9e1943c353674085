/*
 * Lets a user pick an image file to display and clear it again, and keeps the chosen path in a
 * public field. The open button loads the file through MainImage and records ImagePath, and the
 * delete button resets both. MainImage keeps the picture box and the stored image in step:
 * whenever no image is held, the picture box shows the NoPhoto resource instead.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using System.ComponentModel;
using ObvaVo.Properties;

namespace ObvaVo
{
    public partial class Image_UserControl : UserControl
    {
        /// <summary>
        /// Full path of the file last loaded by the open button, set to null by the delete button.
        /// Assigning MainImage from code does not change it, so the two can differ.
        /// </summary>
        public string ImagePath;

        #region private_property

        private string _imagecaption = "تصویر";
        private Color _imagecaptionbackcolor = Color.PaleVioletRed;
        private Image _mainimage = null;

        #endregion

        #region Designer Form Codes

        public Image_UserControl()
        {
            InitializeComponent();
            // Copies the field defaults into the caption label. MainImage is then set to null, so
            // the control starts with _mainimage empty and the NoPhoto placeholder shown.
            lblCaption.Text = Image_Caption;
            lblCaption.BackColor = Image_Caption_BackColor;
            Selected_Image.BackgroundImageLayout = ImageLayout.Stretch;
            MainImage = null;
        }

        #endregion

        #region event

        private void btnOpenImage_Click(object sender, EventArgs e)
        {
            OpenFileDialog FileDialog = new OpenFileDialog();
            FileDialog.Filter = "jpg File(*.jpg)|*.jpg|Bmp File (*.Bmp)|*.Bmp|Png File (*.Png)|*.png";
            // On cancel, FileName stays empty, so the empty check returns before anything changes.
            FileDialog.ShowDialog();
            if (string.IsNullOrEmpty(FileDialog.FileName))
                return;
            // The image is loaded before the path is stored, so ImagePath is updated only when
            // Image.FromFile returns.
            MainImage = Image.FromFile(FileDialog.FileName);
            ImagePath = FileDialog.FileName;
        }

        private void btnDeleteImage_Click(object sender, EventArgs e)
        {
            // MainImage = null follows this line, and its setter puts the NoPhoto placeholder
            // back.
            Selected_Image.BackgroundImage = null;
            MainImage = null;
            ImagePath = null;
        }

        #endregion

        #region property

        [DefaultValue("تصویر")]
        [DisplayName("Image Caption")]
        [Description("این فیلد مربوط به لیبل یوزر کنترل میباشد")]
        [Category("Fennezo Image User Control")]
        public string Image_Caption
        {
            get
            {
                return _imagecaption;
            }
            set
            {
                // The text goes to the label at once, so a change made in the designer or at run
                // time shows immediately.
                _imagecaption = value;
                lblCaption.Text = _imagecaption;
            }
        }

        [DefaultValue("PaleVioletRed")]
        [DisplayName("Image Caption Back Color")]
        [Description("این فیلد مربوط به رنگ پس زمینه لیبل یوزر کنترل میباشد")]
        [Category("Fennezo Image User Control")]
        public System.Drawing.Color Image_Caption_BackColor
        {
            get
            {
                return _imagecaptionbackcolor;
            }
            set
            {
                _imagecaptionbackcolor = value;
                lblCaption.BackColor = value;
            }
        }

        [DefaultValue(null)]
        [DisplayName("Main Image")]
        [Description("این فیلد مربوط به تصویر میباشد")]
        [Category("Fennezo Image User Control")]
        public Image MainImage
        {
            get 
            {
                // Reading the property also restores the placeholder if the background was cleared
                // elsewhere. It returns _mainimage, which is null while the placeholder shows, so
                // callers can test for null to see that no image is chosen.
                if (Selected_Image.BackgroundImage == null)
                    Selected_Image.BackgroundImage = Resources.NoPhoto;
                return _mainimage; 
            }
            set
            {
                // Example: assigning a loaded image shows it, and assigning null stores null and
                // shows NoPhoto.
                _mainimage = value;
                Selected_Image.BackgroundImage = value;
                if (_mainimage == null)
                    Selected_Image.BackgroundImage = Resources.NoPhoto;
            }
        }
        #endregion

        private void Selected_Image_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(ImagePath))
                Process.Start(ImagePath);
            else
                PersianMessageBox.MessageBox.Show("عکسی جهت نمایش پیدا نشد.", "پیغام سیستم", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

    }
}
