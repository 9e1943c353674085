/*
 * A fixed-width card control for one attached file, made of a colored title strip with a type
 * icon, a description box, an index label, and view and delete buttons. Assigning FileType_Ugly
 * sets the button caption and button image. It also sets the title and icon through the Title and
 * FileTypeImage setters, which push them to lblTitr. The view button opens FilePath+FileName with
 * the shell when that file exists; otherwise it writes FileData into a folder named after the type
 * under the startup directory and opens that copy. Property setters write straight into child
 * controls, so they only work after InitializeComponent has run.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using Telerik.WinControls.Primitives;

namespace ObvaVo
{
    public  class FileTypeSelect : UserControl
    {

        /// <summary>
        /// The view button reads this only when FilePath+FileName is not on disk; if it is null
        /// there, the warning box is shown instead of writing a copy.
        /// </summary>
        [DefaultValue(null)]
        [DisplayName("Binary File Data")]
        [Description("فایل به صورت باینری در این قسمت ذخیره و بازیابی میشود")]
        [Category("ObvaVo www.controls.example")]
        public byte[] FileData { get; set; }

        /// <summary>
        /// Joined to FileName by plain string concatenation, so it needs its own trailing
        /// separator, e.g. C:\docs\ plus a.pdf; when null or empty the view button returns at once,
        /// even if FileData is set.
        /// </summary>
        [DefaultValue(null)]
        [DisplayName("File Path")]
        [Description("مسیر فایلی که میخواهیم اجرا شود پاس داده شود")]
        [Category("ObvaVo www.controls.example")]
        public string FilePath { get; set; }
        
        /// <summary>
        /// Kept in step with txtDescription both ways: the setter fills the box, and
        /// txtDescription_Validating writes the user's edit back through this setter.
        /// </summary>
        [DefaultValue(null)]
        [DisplayName("File Description")]
        [Description("توضیحات داخل متن")]
        [Category("ObvaVo www.controls.example")]
        public string FileDescription {
            get { return _fileDescription; }
            set {
                _fileDescription = value;
                txtDescription.Text = value;
            }
        }

        [DefaultValue(1)]
        [DisplayName("Control Index")]
        [Description("این کنترل چندمین کنترل است که در فرم ایجاد شدهه")]
        [Category("ObvaVo www.controls.example")]
        public int ControlIndex
        {
            get { return _intcontrolIndex; }
            set {
                _intcontrolIndex = value;
                lblControlIndex.Text = value.ToString();
            }
        }

        [DefaultValue(null)]
        [DisplayName("File Name")]
        [Description("نام فایلی که میخواهیم اجرا شود پاس داده شود")]
        [Category("ObvaVo www.controls.example")]
        public string FileName { get; set; }

        /// <summary>
        /// These backing values start equal to what the constructor pushes to lblTitr and panel1,
        /// so the getters and the visible colors agree before any set.
        /// </summary>
        private Color _titleForeColor=Color.Black;

        [DefaultValue(typeof(Color), "Black")]
        [DisplayName("Title ForeColor")]
        [Description("رنگ تیتر")]
        [Category("ObvaVo www.controls.example")]
        public Color TitleForeColor
        {
            get { return _titleForeColor; }
            set { 
                _titleForeColor = value;
                lblTitr.ForeColor = value;
            }
        }

        private Color _titleBackColor=Color.Salmon;

        [DefaultValue(typeof(Color), "Salmon")]
        [DisplayName("Title BackColor")]
        [Description("رنگ پس زمینه تیتر")]
        [Category("ObvaVo www.controls.example")]
        public Color TitleBackColor
        {
            get { return _titleBackColor; }
            set { 
                _titleBackColor = value;
                panel1.BackColor = value;
            }
        }

        /// <summary>
        /// Title starts null and the constructor does not push it, so lblTitr keeps its designer
        /// text until Title or FileType_Ugly is assigned.
        /// </summary>
        private string _title=null;

        [DefaultValue(null)]
        [DisplayName("Title")]
        [Description("تیتر یوزر کنترل")]
        [Category("ObvaVo www.controls.example")]
        public string  Title {
            get { return _title; }
            set { 
                _title = value;
                lblTitr.Text=value;
            }
        }

        /// <summary>
        /// Forwarded to txtDescription.NullableText; the constructor re-applies this null default
        /// over the designer's empty string.
        /// </summary>
        private string _NullableText =null;

        [DefaultValue(null)]
        [DisplayName("NullableText")]
        [Description("اگر در تکست مقداری وارد نشود آنرا نمایش میدهد")]
        [Category("ObvaVo www.controls.example")]
        public string  NullableText {
            get { return _NullableText; }
            set { 
                _NullableText =value;
                txtDescription.NullableText = value;                
            }
        }

        /// <summary>
        /// Assigning null here clears the icon on lblTitr, which the None case of FileType_Ugly
        /// relies on.
        /// </summary>
        private System.Drawing.Image _FileTypeImage=null;

        [DefaultValue(null)]
        [DisplayName("File Type Image")]
        [Description("این فیلد مربوط به تصویر نوع فایل : میباشد")]
        [Category("ObvaVo www.controls.example")]
        public System.Drawing.Image FileTypeImage {
            get { return _FileTypeImage; }
            set {
                _FileTypeImage =value;
                
                lblTitr.Image=value;
            }
        }

        [DefaultValue(null)]
        [DisplayName("Description Text")]
        [Description("توضیح مریوط به فایل انتخابی")]
        [Category("ObvaVo www.controls.example")]
        public string Description { get; set; }

        private FileType file_type;

          [DisplayName("File Type Picture")]
          [Category("ObvaVo www.controls.example")]
          [Description("عکس کنار فایل را بر اساس نوع آن نمایش میدهد")]
        public FileType FileType_Ugly
        {
            get { return file_type; }
            set
            {
                file_type = value;

                switch (value)
                {
                    case FileType.None:
                    Title = "نوع فایل : انتخاب نشده است";
                    btnView.Image = ObvaVo.Properties.Resources.selection;
                    btnView.Text = "مشاهده";
                    FileTypeImage = null;

                    break;

                    case FileType.Picture:
                    btnView.Text="مشاهده";
                    Title = "نوع فایل : تصویر";
                     btnView.Image=ObvaVo.Properties.Resources.view1;
                    FileTypeImage = ObvaVo.Properties.Resources.camera2;
                    break;

                    case FileType.Audio:
                      btnView.Image = ObvaVo.Properties.Resources.music;
                      btnView.Text = "پخش";
                      Title = "نوع فایل : صوت";
                      FileTypeImage = ObvaVo.Properties.Resources.loudspeaker;
                      break;

                    case FileType.Video:
                      btnView.Text = "پخش";
                      btnView.Image = ObvaVo.Properties.Resources.media_play;
                      Title = "نوع فایل : فیلم";
                      FileTypeImage = ObvaVo.Properties.Resources.film;
                      break;

                    case FileType.ExcelFile:
                      btnView.Text = "ملاحظه";
                      btnView.Image = ObvaVo.Properties.Resources.text_rich_colored;
                      Title = "نوع فایل : اکسل";
                      FileTypeImage = ObvaVo.Properties.Resources.excel;
                      break;

                    case FileType.WordFile:
                      btnView.Text = "مطالعه";
                      btnView.Image = ObvaVo.Properties.Resources.text_rich_colored;
                      Title = "نوع فایل : وورد";
                      FileTypeImage = ObvaVo.Properties.Resources.ms_word_2;
                      break;

                    case FileType.PdfFile:
                      btnView.Text = "مطالعه";
                      btnView.Image = ObvaVo.Properties.Resources.text_rich_colored;
                      Title = "نوع فایل : پی دی اف";
                      FileTypeImage = ObvaVo.Properties.Resources.filetype_pdf;
                      break;

                    case FileType.PowerPointFile:
                      btnView.Text = "مشاهده";
                      btnView.Image = ObvaVo.Properties.Resources.media_play;
                      Title = "نوع فایل : پاورپوینت";
                      FileTypeImage = ObvaVo.Properties.Resources.powerpoint;
                      break;

                    case FileType.TextFile:
                      btnView.Text = "مطالعه";
                      btnView.Image = ObvaVo.Properties.Resources.text_rich_colored;
                      Title = "نوع فایل : متن";
                      FileTypeImage = ObvaVo.Properties.Resources.accessories_text_editor;
                      break;

                    case FileType.OtherFile:
                      btnView.Text = "مشاهده";
                      btnView.Image = ObvaVo.Properties.Resources.view1;
                      Title = "نوع فایل : فرمت ناشناخته";
                      FileTypeImage = ObvaVo.Properties.Resources.unknown;
                      break;

                    // Keeps the current Title and FileTypeImage and only re-applies them to
                    // lblTitr, so a custom title and picture set through those properties survive
                    // choosing this member.
                    case FileType.SelectCustomeImage:
                      btnView.Image = ObvaVo.Properties.Resources.view1;
                      lblTitr.Text = Title;
                      lblTitr.Image = FileTypeImage;
                      break;

                }
            }
        }

        /// <summary>
        /// InitializeComponent must come first because the following lines and every mirroring
        /// setter touch child controls; the rest copies the backing-field defaults onto them.
        /// </summary>
        public FileTypeSelect()
      {
          InitializeComponent();

          
          lblTitr.Image = FileTypeImage;
          panel1.BackColor = TitleBackColor;
          lblTitr.ForeColor = TitleForeColor;
          txtDescription.NullableText = NullableText;
      }

        private void button1_Click(object sender, EventArgs e)
        {

          
            if (string.IsNullOrEmpty(FilePath)) return;
            string filepath = null;
                      
            // A file on disk wins over embedded data: with FilePath C:\f\ and FileName a.pdf, an
            // existing C:\f\a.pdf is handed to the shell and FileData is ignored.
            if (File.Exists(FilePath + FileName))
            {
                filepath = FilePath + FileName;
                System.Diagnostics.Process.Start(filepath);
            }
            else if (FileData != null)
            {
                string dir_name = FileType_Ugly.ToString();
                // Directory.CreateDirectory does nothing when the folder already exists, so
                // repeated views reuse it. The folder name is the enum member's name, or "0" if
                // FileType_Ugly was never set.
                Directory.CreateDirectory(System.Windows.Forms.Application.StartupPath + "\\" + dir_name);
                

                filepath = System.Windows.Forms.Application.StartupPath + "\\" + dir_name + "\\" + FileName;


                // The old copy must go first because FileMode.CreateNew throws IOException when
                // the file already exists, so each view rewrites the copy from FileData.
                if (System.IO.File.Exists(filepath))
                    System.IO.File.Delete(filepath);

                System.IO.FileStream str;
                str = new System.IO.FileStream(filepath, System.IO.FileMode.CreateNew);

                byte[] BLOB = FileData.ToArray();

                str.Write(BLOB, 0, BLOB.Length);
                str.Close();
                // Process.Start with a file path opens it with the program associated with its
                // extension.
                System.Diagnostics.Process.Start(filepath);

            }
            else
            {
                PersianMessageBox.MessageBox.Show("فایل شناسایی نشد.", "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

        }

        /// <summary>
        /// Button2 is the default, so pressing Enter answers No and keeps the control; on Yes the
        /// control disposes itself, which also removes it from its parent's Controls.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            if (PersianMessageBox.MessageBox.Show("آیا این بخش را پاک میکنید؟", "", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) == DialogResult.No)
                return;

            this.Dispose();
            
        }

        private string _fileDescription;
        private int _intcontrolIndex;
      

        private void FileTypeSelect_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Copies the typed text back into FileDescription; the setter then writes the same text
        /// into the box again, leaving it unchanged.
        /// </summary>
        private void txtDescription_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            FileDescription = txtDescription.Text;
        }

        private System.Windows.Forms.Panel panel1;
        private ObvaVo.Windows.Forms.Label lblTitr;
        private ObvaVo.Windows.Forms.TextBox txtDescription;
        private System.Windows.Forms.Button btnView;
        private ObvaVo.Windows.Forms.Label lblControlIndex;
        public System.Windows.Forms.Button btnDelete;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Standard designer disposal of the components container before the base control cleans up
        /// the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Docked children are laid out from the last added to the first. So panel1 takes the top
        /// strip, txtDescription sits under it, btnView and btnDelete stack from the right, and
        /// lblControlIndex takes the left edge. MaximumSize and MinimumSize both fix the width at
        /// 237.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblTitr = new ObvaVo.Windows.Forms.Label();
            this.txtDescription = new ObvaVo.Windows.Forms.TextBox();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnView = new System.Windows.Forms.Button();
            this.lblControlIndex = new ObvaVo.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Salmon;
            this.panel1.Controls.Add(this.lblTitr);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(235, 37);
            this.panel1.TabIndex = 0;
            // 
            // lblTitr
            // 
            this.lblTitr.BackColor = System.Drawing.Color.Transparent;
            this.lblTitr.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTitr.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblTitr.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitr.Location = new System.Drawing.Point(0, 0);
            this.lblTitr.Name = "lblTitr";
            this.lblTitr.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTitr.Size = new System.Drawing.Size(235, 37);
            this.lblTitr.TabIndex = 0;
            this.lblTitr.Text = "label1";
            this.lblTitr.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblTitr.UseCompatibleTextRendering = true;
            // 
            // txtDescription
            // 
            this.txtDescription.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtDescription.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtDescription.DisableCopyAndPaste = false;
            this.txtDescription.DisablePasteString = false;
            this.txtDescription.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtDescription.ForeColor = System.Drawing.Color.DimGray;
            this.txtDescription.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtDescription.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
            this.txtDescription.Is_Require = false;
            this.txtDescription.Location = new System.Drawing.Point(0, 37);
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.NullableText = "";
            this.txtDescription.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtDescription.Size = new System.Drawing.Size(235, 23);
            this.txtDescription.TabIndex = 1;
            this.txtDescription.Validating += new System.ComponentModel.CancelEventHandler(this.txtDescription_Validating);
            // 
            // btnDelete
            // 
            this.btnDelete.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnDelete.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnDelete.FlatAppearance.BorderSize = 0;
            this.btnDelete.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnDelete.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnDelete.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDelete.Image = ObvaVo.Properties.Resources.delete2;
            this.btnDelete.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnDelete.Location = new System.Drawing.Point(47, 60);
            this.btnDelete.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(82, 41);
            this.btnDelete.TabIndex = 12;
            this.btnDelete.Text = "حذف";
            this.btnDelete.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnDelete.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.button2_Click);
            // 
            // btnView
            // 
            this.btnView.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnView.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnView.FlatAppearance.BorderSize = 0;
            this.btnView.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnView.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnView.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnView.Image = ObvaVo.Properties.Resources.photo_scenery;
            this.btnView.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnView.Location = new System.Drawing.Point(129, 60);
            this.btnView.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnView.Name = "btnView";
            this.btnView.Size = new System.Drawing.Size(106, 41);
            this.btnView.TabIndex = 11;
            this.btnView.Text = "مشاهده";
            this.btnView.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnView.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnView.UseVisualStyleBackColor = true;
            this.btnView.Click += new System.EventHandler(this.button1_Click);
            // 
            // lblControlIndex
            // 
            this.lblControlIndex.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblControlIndex.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblControlIndex.Location = new System.Drawing.Point(0, 60);
            this.lblControlIndex.Name = "lblControlIndex";
            this.lblControlIndex.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblControlIndex.Size = new System.Drawing.Size(38, 41);
            this.lblControlIndex.TabIndex = 13;
            this.lblControlIndex.Text = "0";
            this.lblControlIndex.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // FileTypeSelect
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.lblControlIndex);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnView);
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximumSize = new System.Drawing.Size(237, 150);
            this.MinimumSize = new System.Drawing.Size(237, 2);
            this.Name = "FileTypeSelect";
            this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.Size = new System.Drawing.Size(235, 101);
            this.Load += new System.EventHandler(this.FileTypeSelect_Load);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Numbering starts at 1, leaving the default 0 unnamed, and FileType_Ugly has no case for
        /// it.
        /// </summary>
        public enum FileType
        {
            None = 1,
            Picture = 2,
            Audio = 3,
            Video = 4,
            ExcelFile = 5,
            WordFile = 6,
            PdfFile = 7,
            PowerPointFile = 8,
            TextFile = 9,
            OtherFile = 10,
            SelectCustomeImage = 11
        }
    }
}
