namespace AliV2CR
{
    partial class FrmWaitEvmetor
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmWaitEvmetor));
            this.lblLoading = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.bwTrans = new System.ComponentModel.BackgroundWorker();
            this.bwQuery = new System.ComponentModel.BackgroundWorker();
            this.lblMsg = new System.Windows.Forms.Label();
            this.bwRefund = new System.ComponentModel.BackgroundWorker();
            this.bwPrecreate = new System.ComponentModel.BackgroundWorker();
            this.lblTick = new System.Windows.Forms.Label();
            this.btnExit = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.pnlMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblLoading
            // 
            this.lblLoading.AutoSize = true;
            this.lblLoading.BackColor = System.Drawing.Color.Transparent;
            this.lblLoading.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblLoading.Location = new System.Drawing.Point(22, 73);
            this.lblLoading.Name = "lblLoading";
            this.lblLoading.Size = new System.Drawing.Size(128, 16);
            this.lblLoading.TabIndex = 1;
            this.lblLoading.Text = "正在创建交易...";
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // bwTrans
            // 
            this.bwTrans.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bwTrans_DoWork);
            this.bwTrans.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bwTrans_RunWorkerCompleted);
            // 
            // bwQuery
            // 
            this.bwQuery.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bwQuery_DoWork);
            this.bwQuery.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bwQuery_RunWorkerCompleted);
            // 
            // lblMsg
            // 
            this.lblMsg.AutoSize = true;
            this.lblMsg.BackColor = System.Drawing.Color.Transparent;
            this.lblMsg.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold);
            this.lblMsg.Location = new System.Drawing.Point(22, 124);
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Size = new System.Drawing.Size(391, 48);
            this.lblMsg.TabIndex = 6;
            this.lblMsg.Text = "如果超过6秒，交易未结束，可能需要顾客在手机上\r\n输入密码！请与顾客确认！\r\n（顾客输入密码后本窗口自动关闭）";
            this.lblMsg.Visible = false;
            // 
            // bwRefund
            // 
            this.bwRefund.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bwRefund_DoWork);
            this.bwRefund.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bwRefund_RunWorkerCompleted);
            // 
            // bwPrecreate
            // 
            this.bwPrecreate.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bwPrecreate_DoWork);
            this.bwPrecreate.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bwPrecreate_RunWorkerCompleted);
            // 
            // lblTick
            // 
            this.lblTick.AutoSize = true;
            this.lblTick.BackColor = System.Drawing.Color.Transparent;
            this.lblTick.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblTick.Location = new System.Drawing.Point(240, 73);
            this.lblTick.Name = "lblTick";
            this.lblTick.Size = new System.Drawing.Size(32, 16);
            this.lblTick.TabIndex = 7;
            this.lblTick.Text = "...";
            // 
            // btnExit
            // 
            this.btnExit.BackColor = System.Drawing.SystemColors.Control;
            this.btnExit.Enabled = false;
            this.btnExit.ForeColor = System.Drawing.Color.Black;
            this.btnExit.Location = new System.Drawing.Point(285, 304);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(90, 35);
            this.btnExit.TabIndex = 0;
            this.btnExit.Text = "取消(&N)";
            this.btnExit.UseVisualStyleBackColor = false;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // btnOK
            // 
            this.btnOK.BackColor = System.Drawing.SystemColors.Control;
            this.btnOK.ForeColor = System.Drawing.Color.Black;
            this.btnOK.Location = new System.Drawing.Point(189, 304);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(90, 35);
            this.btnOK.TabIndex = 8;
            this.btnOK.Text = "确定(&Y)";
            this.btnOK.UseVisualStyleBackColor = false;
            this.btnOK.Visible = false;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.btnExit);
            this.pnlMain.Controls.Add(this.btnOK);
            this.pnlMain.Controls.Add(this.lblLoading);
            this.pnlMain.Controls.Add(this.lblMsg);
            this.pnlMain.Controls.Add(this.lblTick);
            this.pnlMain.Location = new System.Drawing.Point(12, 12);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(455, 370);
            this.pnlMain.TabIndex = 9;
            // 
            // FrmWaitEvmetor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(127, 206, 245);
            this.ClientSize = new System.Drawing.Size(484, 396);
            this.Controls.Add(this.pnlMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmWaitEvmetor";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "支付宝";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmWaitEvmetor_FormClosing);
            this.Load += new System.EventHandler(this.FrmWaitEvmetor_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FrmWaitEvmetor_KeyDown);
            this.pnlMain.ResumeLayout(false);
            this.pnlMain.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lblLoading;
        private System.Windows.Forms.Timer timer1;
        private System.ComponentModel.BackgroundWorker bwTrans;
        private System.ComponentModel.BackgroundWorker bwQuery;
        private System.Windows.Forms.Label lblMsg;
        private System.ComponentModel.BackgroundWorker bwRefund;
        private System.ComponentModel.BackgroundWorker bwPrecreate;
        private System.Windows.Forms.Label lblTick;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Panel pnlMain;
    }
}
