namespace Norrotec
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    partial class FormMain : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.MenuStrip MenuStrip;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.PictureBox PictureBoxFooter;
        private System.Windows.Forms.PictureBox PictureBoxHeader;

        private System.Windows.Forms.Label LabelLed;

        private System.Windows.Forms.PictureBox PictureBoxLED;
        private System.Windows.Forms.RadioButton RadioButtonRed;
        private System.Windows.Forms.RadioButton RadioButtonAmber;
        private System.Windows.Forms.RadioButton RadioButtonGreen;
        private System.Windows.Forms.RadioButton RadioButtonOff;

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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.MenuStrip = new System.Windows.Forms.MenuStrip();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();

            this.PictureBoxHeader = new System.Windows.Forms.PictureBox();
            this.PictureBoxFooter = new System.Windows.Forms.PictureBox();

            this.LabelLed = new System.Windows.Forms.Label();
            this.PictureBoxLED = new System.Windows.Forms.PictureBox();
            this.RadioButtonRed = new System.Windows.Forms.RadioButton();
            this.RadioButtonAmber = new System.Windows.Forms.RadioButton();
            this.RadioButtonGreen = new System.Windows.Forms.RadioButton();
            this.RadioButtonOff = new System.Windows.Forms.RadioButton();

            this.MenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBoxHeader)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBoxFooter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBoxLED)).BeginInit();
            this.SuspendLayout();
            // 
            // MenuStrip
            // 
            this.MenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem});
            this.MenuStrip.Location = new Point(0, 0);
            this.MenuStrip.Name = "MenuStrip";
            this.MenuStrip.Size = new Size(294, 24);
            this.MenuStrip.TabIndex = 1;
            this.MenuStrip.Text = "menuStrip1";
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new Size(52, 20);
            this.aboutToolStripMenuItem.Text = "About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // PictureBoxHeader
            // 
            this.PictureBoxHeader.Image = global::Norrotec.Properties.Resources.Norrotec_1341x151;
            this.PictureBoxHeader.Location = new Point(68, 0); 
            this.PictureBoxHeader.Name = "PictureBoxHeader";
            this.PictureBoxHeader.Size = new Size(230, 24);  
            this.PictureBoxHeader.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.PictureBoxHeader.TabIndex = 3;
            this.PictureBoxHeader.TabStop = false;
            // 
            // PictureBoxFooter
            // 
            this.PictureBoxFooter.Image = global::Norrotec.Properties.Resources.honeycomb_316x190;
            this.PictureBoxFooter.Location = new Point(108, 73);
            this.PictureBoxFooter.Name = "PictureBoxFooter";
            this.PictureBoxFooter.Size = new Size(316, 190);
            this.PictureBoxFooter.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.PictureBoxFooter.TabIndex = 2;
            this.PictureBoxFooter.TabStop = false;
            // 
            // LabelLed
            // 
            this.LabelLed.AutoSize = true;
            this.LabelLed.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LabelLed.ForeColor = System.Drawing.Color.SteelBlue;
            this.LabelLed.Location = new System.Drawing.Point(12, 27);
            this.LabelLed.Name = "LabelLed";
            this.LabelLed.Size = new System.Drawing.Size(107, 20);
            this.LabelLed.TabIndex = 30;
            this.LabelLed.Text = "LED Control";
            // 
            // PictureBoxLED
            // 
            this.PictureBoxLED.Image = global::Norrotec.Properties.Resources.led_off;
            this.PictureBoxLED.Location = new System.Drawing.Point(141, 55);
            this.PictureBoxLED.Name = "PictureBoxLED";
            this.PictureBoxLED.Size = new System.Drawing.Size(86, 86);
            this.PictureBoxLED.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.PictureBoxLED.TabIndex = 35;
            this.PictureBoxLED.TabStop = false;
            // 
            // RadioButtonRed
            // 
            this.RadioButtonRed.AutoSize = true;
            this.RadioButtonRed.ForeColor = System.Drawing.Color.SteelBlue;
            this.RadioButtonRed.Location = new System.Drawing.Point(79, 124);
            this.RadioButtonRed.Name = "RadioButtonRed";
            this.RadioButtonRed.Size = new System.Drawing.Size(45, 17);
            this.RadioButtonRed.TabIndex = 34;
            this.RadioButtonRed.TabStop = true;
            this.RadioButtonRed.Text = "Red";
            this.RadioButtonRed.UseVisualStyleBackColor = true;
            this.RadioButtonRed.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
            // 
            // RadioButtonAmber
            // 
            this.RadioButtonAmber.AutoSize = true;
            this.RadioButtonAmber.ForeColor = System.Drawing.Color.SteelBlue;
            this.RadioButtonAmber.Location = new System.Drawing.Point(79, 101);
            this.RadioButtonAmber.Name = "RadioButtonAmber";
            this.RadioButtonAmber.Size = new System.Drawing.Size(55, 17);
            this.RadioButtonAmber.TabIndex = 33;
            this.RadioButtonAmber.TabStop = true;
            this.RadioButtonAmber.Text = "Amber";
            this.RadioButtonAmber.UseVisualStyleBackColor = true;
            this.RadioButtonAmber.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
            // 
            // RadioButtonGreen
            // 
            this.RadioButtonGreen.AutoSize = true;
            this.RadioButtonGreen.ForeColor = System.Drawing.Color.SteelBlue;
            this.RadioButtonGreen.Location = new System.Drawing.Point(79, 78);
            this.RadioButtonGreen.Name = "RadioButtonGreen";
            this.RadioButtonGreen.Size = new System.Drawing.Size(54, 17);
            this.RadioButtonGreen.TabIndex = 32;
            this.RadioButtonGreen.TabStop = true;
            this.RadioButtonGreen.Text = "Green";
            this.RadioButtonGreen.UseVisualStyleBackColor = true;
            this.RadioButtonGreen.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
            // 
            // RadioButtonOff
            // 
            this.RadioButtonOff.AutoSize = true;
            this.RadioButtonOff.ForeColor = System.Drawing.Color.SteelBlue;
            this.RadioButtonOff.Location = new System.Drawing.Point(79, 55);
            this.RadioButtonOff.Name = "RadioButtonOff";
            this.RadioButtonOff.Size = new System.Drawing.Size(39, 17);
            this.RadioButtonOff.TabIndex = 31;
            this.RadioButtonOff.TabStop = true;
            this.RadioButtonOff.Text = "Off";
            this.RadioButtonOff.UseVisualStyleBackColor = true;
            this.RadioButtonOff.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(294, 147);
            this.Controls.Add(this.PictureBoxLED);           
            this.Controls.Add(this.RadioButtonRed);
            this.Controls.Add(this.RadioButtonAmber);
            this.Controls.Add(this.RadioButtonGreen);
            this.Controls.Add(this.RadioButtonOff);

            this.Controls.Add(this.LabelLed);

            this.Controls.Add(this.PictureBoxHeader);
            this.Controls.Add(this.MenuStrip);
            this.Controls.Add(this.PictureBoxFooter);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.MenuStrip;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(310, 185);
            this.MinimumSize = new System.Drawing.Size(310, 185);
            this.Name = "FormMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Sample Taldeto I2C-LED";
            this.Load += new System.EventHandler(this.FormMain_Load);
            this.MenuStrip.ResumeLayout(false);
            this.MenuStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBoxHeader)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBoxFooter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBoxLED)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
