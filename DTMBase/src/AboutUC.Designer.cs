namespace DTMBase
{
    partial class AboutUC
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

        private void InitializeComponent()
        {
            this.picDevice = new System.Windows.Forms.PictureBox();
            this.picVendor = new System.Windows.Forms.PictureBox();
            this.lblCoreName = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lblCoreVersion = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.lblExtProductCode = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.lblInstanceVersion = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.lblVendor = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.lblDescriptor = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.lblLongName = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.picDevice)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picVendor)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // picDevice
            // 
            this.picDevice.Location = new System.Drawing.Point(8, 8);
            this.picDevice.Margin = new System.Windows.Forms.Padding(8, 6, 8, 6);
            this.picDevice.MinimumSize = new System.Drawing.Size(125, 116);
            this.picDevice.Name = "picDevice";
            this.picDevice.Size = new System.Drawing.Size(125, 116);
            this.picDevice.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picDevice.TabIndex = 3;
            this.picDevice.TabStop = false;
            // 
            // picVendor
            // 
            this.picVendor.BackColor = System.Drawing.SystemColors.Control;
            this.picVendor.Location = new System.Drawing.Point(360, 17);
            this.picVendor.Margin = new System.Windows.Forms.Padding(8, 6, 8, 6);
            this.picVendor.MinimumSize = new System.Drawing.Size(179, 79);
            this.picVendor.Name = "picVendor";
            this.picVendor.Size = new System.Drawing.Size(179, 88);
            this.picVendor.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picVendor.TabIndex = 4;
            this.picVendor.TabStop = false;
            // 
            // lblCoreName
            // 
            this.lblCoreName.Location = new System.Drawing.Point(164, 32);
            this.lblCoreName.Name = "lblCoreName";
            this.lblCoreName.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblCoreName.Size = new System.Drawing.Size(352, 17);
            this.lblCoreName.TabIndex = 6;
            this.lblCoreName.Text = "lblCoreName";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(16, 32);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(45, 17);
            this.label4.TabIndex = 5;
            this.label4.Text = "label4";
            this.label4.Click += new System.EventHandler(this.label4_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lblCoreVersion);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.lblCoreName);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Location = new System.Drawing.Point(8, 397);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(531, 113);
            this.groupBox1.TabIndex = 7;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "groupBox1";
            // 
            // lblCoreVersion
            // 
            this.lblCoreVersion.Location = new System.Drawing.Point(164, 74);
            this.lblCoreVersion.Name = "lblCoreVersion";
            this.lblCoreVersion.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblCoreVersion.Size = new System.Drawing.Size(352, 17);
            this.lblCoreVersion.TabIndex = 8;
            this.lblCoreVersion.Text = "lblCoreVersion";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(16, 74);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(56, 17);
            this.label3.TabIndex = 7;
            this.label3.Text = "label3";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.lblExtProductCode);
            this.groupBox2.Controls.Add(this.label11);
            this.groupBox2.Controls.Add(this.lblInstanceVersion);
            this.groupBox2.Controls.Add(this.label10);
            this.groupBox2.Controls.Add(this.lblVendor);
            this.groupBox2.Controls.Add(this.label8);
            this.groupBox2.Controls.Add(this.lblDescriptor);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.lblLongName);
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Location = new System.Drawing.Point(8, 142);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(531, 238);
            this.groupBox2.TabIndex = 9;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "groupBox2";
            // 
            // lblExtProductCode
            // 
            this.lblExtProductCode.Location = new System.Drawing.Point(159, 205);
            this.lblExtProductCode.Name = "lblExtProductCode";
            this.lblExtProductCode.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblExtProductCode.Size = new System.Drawing.Size(352, 17);
            this.lblExtProductCode.TabIndex = 14;
            this.lblExtProductCode.Text = "lblExtProductCode";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(11, 205);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(117, 17);
            this.label11.TabIndex = 13;
            this.label11.Text = "label11";
            // 
            // lblInstanceVersion
            // 
            this.lblInstanceVersion.Location = new System.Drawing.Point(159, 162);
            this.lblInstanceVersion.Name = "lblInstanceVersion";
            this.lblInstanceVersion.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblInstanceVersion.Size = new System.Drawing.Size(352, 17);
            this.lblInstanceVersion.TabIndex = 12;
            this.lblInstanceVersion.Text = "lblInstanceVersion";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(11, 162);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(90, 17);
            this.label10.TabIndex = 11;
            this.label10.Text = "label10";
            // 
            // lblVendor
            // 
            this.lblVendor.Location = new System.Drawing.Point(159, 119);
            this.lblVendor.Name = "lblVendor";
            this.lblVendor.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblVendor.Size = new System.Drawing.Size(352, 17);
            this.lblVendor.TabIndex = 10;
            this.lblVendor.Text = "lblVendor";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(11, 119);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(54, 17);
            this.label8.TabIndex = 9;
            this.label8.Text = "label8";
            // 
            // lblDescriptor
            // 
            this.lblDescriptor.Location = new System.Drawing.Point(159, 76);
            this.lblDescriptor.Name = "lblDescriptor";
            this.lblDescriptor.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblDescriptor.Size = new System.Drawing.Size(352, 17);
            this.lblDescriptor.TabIndex = 8;
            this.lblDescriptor.Text = "lblDescriptor";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(11, 76);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(73, 17);
            this.label5.TabIndex = 7;
            this.label5.Text = "label5";
            // 
            // lblLongName
            // 
            this.lblLongName.Location = new System.Drawing.Point(159, 33);
            this.lblLongName.Name = "lblLongName";
            this.lblLongName.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblLongName.Size = new System.Drawing.Size(352, 43);
            this.lblLongName.TabIndex = 6;
            this.lblLongName.Text = "lblLongName";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(11, 33);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(45, 17);
            this.label7.TabIndex = 5;
            this.label7.Text = "label7";
            // 
            // AboutUC
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.picDevice);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.picVendor);
            this.Name = "AboutUC";
            this.Size = new System.Drawing.Size(555, 531);
            ((System.ComponentModel.ISupportInitialize)(this.picDevice)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picVendor)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.PictureBox picDevice;
        private System.Windows.Forms.PictureBox picVendor;
        private System.Windows.Forms.Label lblCoreName;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label lblCoreVersion;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label lblDescriptor;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label lblLongName;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label lblInstanceVersion;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label lblVendor;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label lblExtProductCode;
        private System.Windows.Forms.Label label11;
    }
}
