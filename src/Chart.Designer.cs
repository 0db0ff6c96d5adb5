namespace Charting
{
    partial class Chart
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pb = new System.Windows.Forms.PictureBox();
            this.ttInfo = new System.Windows.Forms.ToolTip(this.components);
            this.pbLegend = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pb)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbLegend)).BeginInit();
            this.SuspendLayout();
            // 
            // pb
            // 
            this.pb.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pb.Location = new System.Drawing.Point(0, 0);
            this.pb.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pb.Name = "pb";
            this.pb.Size = new System.Drawing.Size(366, 207);
            this.pb.TabIndex = 1;
            this.pb.TabStop = false;
            this.pb.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pb_MouseMove);
            this.pb.Paint += new System.Windows.Forms.PaintEventHandler(this.pb_Paint);
            this.pb.Resize += new System.EventHandler(this.pb_Resize);
            // 
            // ttInfo
            // 
            this.ttInfo.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            // 
            // pbLegend
            // 
            this.pbLegend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pbLegend.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pbLegend.Location = new System.Drawing.Point(263, 145);
            this.pbLegend.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pbLegend.Name = "pbLegend";
            this.pbLegend.Size = new System.Drawing.Size(100, 59);
            this.pbLegend.TabIndex = 2;
            this.pbLegend.TabStop = false;
            this.pbLegend.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbLegend_MouseDown);
            this.pbLegend.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pbLegend_MouseMove);
            this.pbLegend.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pbLegend_MouseUp);
            // 
            // Chart
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.Controls.Add(this.pbLegend);
            this.Controls.Add(this.pb);
            this.ForeColor = System.Drawing.Color.Black;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "Chart";
            this.Size = new System.Drawing.Size(366, 207);
            ((System.ComponentModel.ISupportInitialize)(this.pb)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbLegend)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PictureBox pb;
        private System.Windows.Forms.ToolTip ttInfo;
        private System.Windows.Forms.PictureBox pbLegend;
    }
}
