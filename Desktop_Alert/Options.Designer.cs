namespace LobbyCentral.Online.Desktop_Alert
{
    partial class Options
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Options));
            this.cmdSave = new System.Windows.Forms.Button();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.apptCheckIn = new System.Windows.Forms.CheckBox();
            this.cmdBrowse = new System.Windows.Forms.Button();
            this.filename = new System.Windows.Forms.TextBox();
            this.showAtStartup = new System.Windows.Forms.CheckBox();
            this.summaryOnTop = new System.Windows.Forms.CheckBox();
            this.playSound = new System.Windows.Forms.CheckBox();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.location = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.companyID = new System.Windows.Forms.TextBox();
            this.password = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.username = new System.Windows.Forms.TextBox();
            this.showUserOnly = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmdSave
            // 
            this.cmdSave.Location = new System.Drawing.Point(310, 334);
            this.cmdSave.Name = "cmdSave";
            this.cmdSave.Size = new System.Drawing.Size(75, 23);
            this.cmdSave.TabIndex = 2;
            this.cmdSave.Text = "Save";
            this.cmdSave.UseVisualStyleBackColor = true;
            this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
            // 
            // cmdCancel
            // 
            this.cmdCancel.Location = new System.Drawing.Point(391, 334);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(75, 23);
            this.cmdCancel.TabIndex = 3;
            this.cmdCancel.Text = "Cancel";
            this.cmdCancel.UseVisualStyleBackColor = true;
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.showUserOnly);
            this.groupBox1.Controls.Add(this.apptCheckIn);
            this.groupBox1.Controls.Add(this.cmdBrowse);
            this.groupBox1.Controls.Add(this.filename);
            this.groupBox1.Controls.Add(this.showAtStartup);
            this.groupBox1.Controls.Add(this.summaryOnTop);
            this.groupBox1.Controls.Add(this.playSound);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(455, 168);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Preferences";
            // 
            // apptCheckIn
            // 
            this.apptCheckIn.AutoSize = true;
            this.apptCheckIn.Location = new System.Drawing.Point(28, 111);
            this.apptCheckIn.Name = "apptCheckIn";
            this.apptCheckIn.Size = new System.Drawing.Size(251, 17);
            this.apptCheckIn.TabIndex = 10;
            this.apptCheckIn.Text = "Notify me when appointment or visitor checks in";
            this.apptCheckIn.UseVisualStyleBackColor = true;
            // 
            // cmdBrowse
            // 
            this.cmdBrowse.Enabled = false;
            this.cmdBrowse.Location = new System.Drawing.Point(353, 37);
            this.cmdBrowse.Name = "cmdBrowse";
            this.cmdBrowse.Size = new System.Drawing.Size(75, 23);
            this.cmdBrowse.TabIndex = 9;
            this.cmdBrowse.Text = "Browse";
            this.cmdBrowse.UseVisualStyleBackColor = true;
            this.cmdBrowse.Click += new System.EventHandler(this.cmdBrowse_Click);
            // 
            // filename
            // 
            this.filename.Enabled = false;
            this.filename.Location = new System.Drawing.Point(28, 39);
            this.filename.Name = "filename";
            this.filename.Size = new System.Drawing.Size(319, 20);
            this.filename.TabIndex = 8;
            // 
            // showAtStartup
            // 
            this.showAtStartup.AutoSize = true;
            this.showAtStartup.Location = new System.Drawing.Point(28, 88);
            this.showAtStartup.Name = "showAtStartup";
            this.showAtStartup.Size = new System.Drawing.Size(186, 17);
            this.showAtStartup.TabIndex = 7;
            this.showAtStartup.Text = "Show summary window at start-up";
            this.showAtStartup.UseVisualStyleBackColor = true;
            // 
            // summaryOnTop
            // 
            this.summaryOnTop.AutoSize = true;
            this.summaryOnTop.Location = new System.Drawing.Point(28, 65);
            this.summaryOnTop.Name = "summaryOnTop";
            this.summaryOnTop.Size = new System.Drawing.Size(167, 17);
            this.summaryOnTop.TabIndex = 6;
            this.summaryOnTop.Text = "Keep summary window on top";
            this.summaryOnTop.UseVisualStyleBackColor = true;
            // 
            // playSound
            // 
            this.playSound.AutoSize = true;
            this.playSound.Location = new System.Drawing.Point(28, 19);
            this.playSound.Name = "playSound";
            this.playSound.Size = new System.Drawing.Size(192, 17);
            this.playSound.TabIndex = 5;
            this.playSound.Text = "Play sound when queue is updated";
            this.playSound.UseVisualStyleBackColor = true;
            this.playSound.CheckedChanged += new System.EventHandler(this.playSound_CheckedChanged);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            this.openFileDialog1.Filter = "Audio|*.wav";
            this.openFileDialog1.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialog1_FileOk);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.label3);
            this.groupBox3.Controls.Add(this.label2);
            this.groupBox3.Controls.Add(this.location);
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Controls.Add(this.companyID);
            this.groupBox3.Controls.Add(this.password);
            this.groupBox3.Controls.Add(this.label1);
            this.groupBox3.Controls.Add(this.username);
            this.groupBox3.Location = new System.Drawing.Point(12, 186);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(454, 142);
            this.groupBox3.TabIndex = 12;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "LobbyCentral Online";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(25, 25);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(100, 23);
            this.label3.TabIndex = 22;
            this.label3.Text = "Company ID:";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(225, 25);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(100, 23);
            this.label2.TabIndex = 13;
            this.label2.Text = "Username:";
            // 
            // location
            // 
            this.location.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.location.FormattingEnabled = true;
            this.location.Location = new System.Drawing.Point(28, 102);
            this.location.Name = "location";
            this.location.Size = new System.Drawing.Size(175, 21);
            this.location.TabIndex = 21;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(25, 77);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(51, 13);
            this.label4.TabIndex = 20;
            this.label4.Text = "Location:";
            // 
            // companyID
            // 
            this.companyID.Location = new System.Drawing.Point(28, 51);
            this.companyID.Name = "companyID";
            this.companyID.Size = new System.Drawing.Size(175, 20);
            this.companyID.TabIndex = 19;
            this.companyID.Leave += new System.EventHandler(this.companyID_Leave);
            // 
            // password
            // 
            this.password.Location = new System.Drawing.Point(228, 103);
            this.password.Name = "password";
            this.password.PasswordChar = '*';
            this.password.Size = new System.Drawing.Size(175, 20);
            this.password.TabIndex = 17;
            this.password.TextChanged += new System.EventHandler(this.password_TextChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(225, 76);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(56, 13);
            this.label1.TabIndex = 16;
            this.label1.Text = "Password:";
            // 
            // username
            // 
            this.username.Location = new System.Drawing.Point(228, 51);
            this.username.Name = "username";
            this.username.Size = new System.Drawing.Size(175, 20);
            this.username.TabIndex = 13;
            // 
            // showUserOnly
            // 
            this.showUserOnly.AutoSize = true;
            this.showUserOnly.Location = new System.Drawing.Point(28, 134);
            this.showUserOnly.Name = "showUserOnly";
            this.showUserOnly.Size = new System.Drawing.Size(270, 17);
            this.showUserOnly.TabIndex = 11;
            this.showUserOnly.Text = "Only show total and notify for tickets assigned to me";
            this.showUserOnly.UseVisualStyleBackColor = true;
            // 
            // Options
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(479, 372);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdSave);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Options";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Monitoring Options";
            this.Load += new System.EventHandler(this.Options_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button cmdSave;
        private System.Windows.Forms.Button cmdCancel;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button cmdBrowse;
        private System.Windows.Forms.TextBox filename;
        private System.Windows.Forms.CheckBox showAtStartup;
        private System.Windows.Forms.CheckBox summaryOnTop;
        private System.Windows.Forms.CheckBox playSound;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.CheckBox apptCheckIn;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.TextBox username;
        private System.Windows.Forms.TextBox companyID;
        private System.Windows.Forms.TextBox password;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox location;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox showUserOnly;
    }
}
