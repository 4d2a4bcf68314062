namespace AlbumDownloader
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.albumUrlTB = new System.Windows.Forms.TextBox();
            this.listBT = new System.Windows.Forms.Button();
            this.downloadBT = new System.Windows.Forms.Button();
            this.dateFromCB = new System.Windows.Forms.CheckBox();
            this.dateFromDTP = new System.Windows.Forms.DateTimePicker();
            this.dateTillCB = new System.Windows.Forms.CheckBox();
            this.dateTillDTP = new System.Windows.Forms.DateTimePicker();
            this.numCB = new System.Windows.Forms.CheckBox();
            this.numNUD = new System.Windows.Forms.NumericUpDown();
            this.prefixCB = new System.Windows.Forms.CheckBox();
            this.prefixTB = new System.Windows.Forms.TextBox();
            this.summaryCB = new System.Windows.Forms.CheckBox();
            this.albumInfoLB = new System.Windows.Forms.Label();
            this.infoLB = new System.Windows.Forms.Label();
            this.imageListView = new System.Windows.Forms.ListView();
            this.previewPB = new System.Windows.Forms.PictureBox();
            this.downloadListView = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
            ((System.ComponentModel.ISupportInitialize)(this.numNUD)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.previewPB)).BeginInit();
            this.SuspendLayout();
            // 
            // albumUrlTB
            // 
            this.albumUrlTB.Location = new System.Drawing.Point(12, 12);
            this.albumUrlTB.Size = new System.Drawing.Size(600, 20);
            this.albumUrlTB.Name = "albumUrlTB";
            // 
            // listBT
            // 
            this.listBT.Location = new System.Drawing.Point(620, 10);
            this.listBT.Size = new System.Drawing.Size(120, 24);
            this.listBT.Text = "List album";
            this.listBT.Name = "listBT";
            this.listBT.Click += new System.EventHandler(this.listBT_Click);
            // 
            // downloadBT
            // 
            this.downloadBT.Location = new System.Drawing.Point(750, 10);
            this.downloadBT.Size = new System.Drawing.Size(120, 24);
            this.downloadBT.Text = "Download";
            this.downloadBT.Name = "downloadBT";
            this.downloadBT.Click += new System.EventHandler(this.downloadBT_Click);
            // 
            // dateFromCB
            // 
            this.dateFromCB.Location = new System.Drawing.Point(12, 44);
            this.dateFromCB.Size = new System.Drawing.Size(60, 20);
            this.dateFromCB.Text = "From";
            this.dateFromCB.Name = "dateFromCB";
            // 
            // dateFromDTP
            // 
            this.dateFromDTP.Location = new System.Drawing.Point(75, 42);
            this.dateFromDTP.Size = new System.Drawing.Size(150, 20);
            this.dateFromDTP.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateFromDTP.CustomFormat = "dd.MM.yyyy HH:mm:ss";
            this.dateFromDTP.Name = "dateFromDTP";
            // 
            // dateTillCB
            // 
            this.dateTillCB.Location = new System.Drawing.Point(240, 44);
            this.dateTillCB.Size = new System.Drawing.Size(55, 20);
            this.dateTillCB.Text = "Till";
            this.dateTillCB.Name = "dateTillCB";
            // 
            // dateTillDTP
            // 
            this.dateTillDTP.Location = new System.Drawing.Point(300, 42);
            this.dateTillDTP.Size = new System.Drawing.Size(150, 20);
            this.dateTillDTP.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTillDTP.CustomFormat = "dd.MM.yyyy HH:mm:ss";
            this.dateTillDTP.Name = "dateTillDTP";
            // 
            // numCB
            // 
            this.numCB.Location = new System.Drawing.Point(465, 44);
            this.numCB.Size = new System.Drawing.Size(65, 20);
            this.numCB.Text = "Count";
            this.numCB.Name = "numCB";
            // 
            // numNUD
            // 
            this.numNUD.Location = new System.Drawing.Point(530, 42);
            this.numNUD.Size = new System.Drawing.Size(70, 20);
            this.numNUD.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numNUD.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.numNUD.Name = "numNUD";
            // 
            // prefixCB
            // 
            this.prefixCB.Location = new System.Drawing.Point(615, 44);
            this.prefixCB.Size = new System.Drawing.Size(65, 20);
            this.prefixCB.Text = "Prefix";
            this.prefixCB.Name = "prefixCB";
            // 
            // prefixTB
            // 
            this.prefixTB.Location = new System.Drawing.Point(680, 42);
            this.prefixTB.Size = new System.Drawing.Size(90, 20);
            this.prefixTB.Name = "prefixTB";
            // 
            // summaryCB
            // 
            this.summaryCB.Location = new System.Drawing.Point(785, 44);
            this.summaryCB.Size = new System.Drawing.Size(85, 20);
            this.summaryCB.Text = "Captions";
            this.summaryCB.Name = "summaryCB";
            // 
            // albumInfoLB
            // 
            this.albumInfoLB.Location = new System.Drawing.Point(12, 74);
            this.albumInfoLB.Size = new System.Drawing.Size(600, 20);
            this.albumInfoLB.Name = "albumInfoLB";
            // 
            // infoLB
            // 
            this.infoLB.Location = new System.Drawing.Point(620, 74);
            this.infoLB.Size = new System.Drawing.Size(250, 20);
            this.infoLB.Name = "infoLB";
            // 
            // imageListView
            // 
            this.imageListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader5});
            this.imageListView.FullRowSelect = true;
            this.imageListView.MultiSelect = false;
            this.imageListView.View = System.Windows.Forms.View.Details;
            this.imageListView.Location = new System.Drawing.Point(12, 100);
            this.imageListView.Size = new System.Drawing.Size(700, 280);
            this.imageListView.Name = "imageListView";
            this.imageListView.SelectedIndexChanged += new System.EventHandler(this.imageListView_SelectedIndexChanged);
            // 
            // previewPB
            // 
            this.previewPB.Location = new System.Drawing.Point(726, 100);
            this.previewPB.Size = new System.Drawing.Size(144, 144);
            this.previewPB.Name = "previewPB";
            // 
            // downloadListView
            // 
            this.downloadListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader6,
            this.columnHeader7,
            this.columnHeader8});
            this.downloadListView.View = System.Windows.Forms.View.Details;
            this.downloadListView.Location = new System.Drawing.Point(12, 390);
            this.downloadListView.Size = new System.Drawing.Size(858, 170);
            this.downloadListView.Name = "downloadListView";
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "No.";
            this.columnHeader1.Width = 40;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Date";
            this.columnHeader2.Width = 130;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Address";
            this.columnHeader3.Width = 300;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Seq.";
            this.columnHeader4.Width = 40;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Caption";
            this.columnHeader5.Width = 180;
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "No.";
            this.columnHeader6.Width = 40;
            // 
            // columnHeader7
            // 
            this.columnHeader7.Text = "Date";
            this.columnHeader7.Width = 130;
            // 
            // columnHeader8
            // 
            this.columnHeader8.Text = "File";
            this.columnHeader8.Width = 300;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(884, 572);
            this.Controls.Add(this.downloadListView);
            this.Controls.Add(this.previewPB);
            this.Controls.Add(this.imageListView);
            this.Controls.Add(this.infoLB);
            this.Controls.Add(this.albumInfoLB);
            this.Controls.Add(this.summaryCB);
            this.Controls.Add(this.prefixTB);
            this.Controls.Add(this.prefixCB);
            this.Controls.Add(this.numNUD);
            this.Controls.Add(this.numCB);
            this.Controls.Add(this.dateTillDTP);
            this.Controls.Add(this.dateTillCB);
            this.Controls.Add(this.dateFromDTP);
            this.Controls.Add(this.dateFromCB);
            this.Controls.Add(this.downloadBT);
            this.Controls.Add(this.listBT);
            this.Controls.Add(this.albumUrlTB);
            this.Name = "MainForm";
            this.Text = "AlbumDownloader";
            ((System.ComponentModel.ISupportInitialize)(this.numNUD)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.previewPB)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        internal System.Windows.Forms.TextBox albumUrlTB;
        internal System.Windows.Forms.Button listBT;
        internal System.Windows.Forms.Button downloadBT;
        internal System.Windows.Forms.CheckBox dateFromCB;
        internal System.Windows.Forms.DateTimePicker dateFromDTP;
        internal System.Windows.Forms.CheckBox dateTillCB;
        internal System.Windows.Forms.DateTimePicker dateTillDTP;
        internal System.Windows.Forms.CheckBox numCB;
        internal System.Windows.Forms.NumericUpDown numNUD;
        internal System.Windows.Forms.CheckBox prefixCB;
        internal System.Windows.Forms.TextBox prefixTB;
        internal System.Windows.Forms.CheckBox summaryCB;
        internal System.Windows.Forms.Label albumInfoLB;
        internal System.Windows.Forms.Label infoLB;
        internal System.Windows.Forms.ListView imageListView;
        internal System.Windows.Forms.PictureBox previewPB;
        internal System.Windows.Forms.ListView downloadListView;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.ColumnHeader columnHeader6;
        private System.Windows.Forms.ColumnHeader columnHeader7;
        private System.Windows.Forms.ColumnHeader columnHeader8;
    }
}
