using System;
using System.Windows;
using System.Windows.Forms;
using System.Drawing;

namespace WindowsFormsApplication1 {
    partial class FormSkeletonCapture : System.Windows.Forms.Form{
        private System.Windows.Forms.Button buttonStart;
        private System.Windows.Forms.Label labelSensorInfo;
        private System.Windows.Forms.Button buttonStop;
        private System.Windows.Forms.Label labelStatus;
        private System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.TextBox textBoxFileName;
        private System.Windows.Forms.Label labelTrackingStatus;
        private System.Windows.Forms.TextBox textBoxDirectoryPath;
        private System.Windows.Forms.Label labelDirectory;
        private System.Windows.Forms.Label labelFilename;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Label label2;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent() {
            buttonStart = new System.Windows.Forms.Button();
            labelSensorInfo = new System.Windows.Forms.Label();
            buttonStop = new System.Windows.Forms.Button();
            labelStatus = new System.Windows.Forms.Label();
            buttonSave = new System.Windows.Forms.Button();
            textBoxFileName = new System.Windows.Forms.TextBox();
            labelTrackingStatus = new System.Windows.Forms.Label();
            textBoxDirectoryPath = new System.Windows.Forms.TextBox();
            labelDirectory = new System.Windows.Forms.Label();
            labelFilename = new System.Windows.Forms.Label();
            panel1 = new System.Windows.Forms.Panel();
            label1 = new System.Windows.Forms.Label();
            panel2 = new System.Windows.Forms.Panel();
            label2 = new System.Windows.Forms.Label();
            button1 = new System.Windows.Forms.Button();
            button2 = new System.Windows.Forms.Button();
            panel1.SuspendLayout();
            panel2.SuspendLayout();
            SuspendLayout();
            // 
            // buttonStart
            // 
            buttonStart.Location = new System.Drawing.Point(15, 107);
            buttonStart.Name = "buttonStart";
            buttonStart.Size = new System.Drawing.Size(143, 23);
            buttonStart.TabIndex = 0;
            buttonStart.Text = "Start";
            buttonStart.UseVisualStyleBackColor = true;
            buttonStart.Click += new System.EventHandler(this.buttonStart_Click);
            // 
            // labelSensorInfo
            // 
            labelSensorInfo.AutoSize = true;
            labelSensorInfo.Location = new System.Drawing.Point(26, 45);
            labelSensorInfo.Name = "labelSensorInfo";
            labelSensorInfo.Size = new System.Drawing.Size(80, 13);
            labelSensorInfo.TabIndex = 1;
            labelSensorInfo.Text = "labelSensorInfo";
            // 
            // buttonStop
            // 
            buttonStop.Location = new System.Drawing.Point(168, 107);
            buttonStop.Name = "buttonStop";
            buttonStop.Size = new System.Drawing.Size(143, 23);
            buttonStop.TabIndex = 2;
            buttonStop.Text = "Stop";
            buttonStop.UseVisualStyleBackColor = true;
            buttonStop.Click += new System.EventHandler(this.buttonStop_Click);
            // 
            // labelStatus
            // 
            labelStatus.AutoSize = true;
            labelStatus.Location = new System.Drawing.Point(26, 70);
            labelStatus.Name = "labelStatus";
            labelStatus.Size = new System.Drawing.Size(59, 13);
            labelStatus.TabIndex = 4;
            labelStatus.Text = "labelStatus";
            // 
            // buttonSave
            // 
            buttonSave.Location = new System.Drawing.Point(29, 256);
            buttonSave.Name = "buttonSave";
            buttonSave.Size = new System.Drawing.Size(124, 23);
            buttonSave.TabIndex = 5;
            buttonSave.Text = "Save To File";
            buttonSave.UseVisualStyleBackColor = true;
            buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // textBoxFileName
            // 
            textBoxFileName.Location = new System.Drawing.Point(86, 231);
            textBoxFileName.Name = "textBoxFileName";
            textBoxFileName.Size = new System.Drawing.Size(233, 20);
            textBoxFileName.TabIndex = 6;
            textBoxFileName.Leave += new System.EventHandler(this.textBoxFileName_Leave);
            // 
            // labelTrackingStatus
            // 
            labelTrackingStatus.AutoSize = true;
            labelTrackingStatus.Location = new System.Drawing.Point(26, 96);
            labelTrackingStatus.Name = "labelTrackingStatus";
            labelTrackingStatus.Size = new System.Drawing.Size(101, 13);
            labelTrackingStatus.TabIndex = 7;
            labelTrackingStatus.Text = "labelTrackingStatus";
            // 
            // textBoxDirectoryPath
            // 
            textBoxDirectoryPath.Location = new System.Drawing.Point(86, 205);
            textBoxDirectoryPath.Name = "textBoxDirectoryPath";
            textBoxDirectoryPath.Size = new System.Drawing.Size(233, 20);
            textBoxDirectoryPath.TabIndex = 8;
            textBoxDirectoryPath.Leave += new System.EventHandler(this.textBoxDirectoryPath_Leave);
            // 
            // labelDirectory
            // 
            labelDirectory.AutoSize = true;
            labelDirectory.Location = new System.Drawing.Point(29, 211);
            labelDirectory.Name = "labelDirectory";
            labelDirectory.Size = new System.Drawing.Size(52, 13);
            labelDirectory.TabIndex = 9;
            labelDirectory.Text = "Directory:";
            // 
            // labelFilename
            // 
            labelFilename.AutoSize = true;
            labelFilename.Location = new System.Drawing.Point(29, 234);
            labelFilename.Name = "labelFilename";
            labelFilename.Size = new System.Drawing.Size(52, 13);
            labelFilename.TabIndex = 10;
            labelFilename.Text = "Filename:";
            // 
            // panel1
            // 
            panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            panel1.Controls.Add(label1);
            panel1.Controls.Add(buttonStop);
            panel1.Controls.Add(buttonStart);
            panel1.Location = new System.Drawing.Point(12, 12);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(327, 148);
            panel1.TabIndex = 11;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label1.Location = new System.Drawing.Point(12, 7);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(77, 15);
            label1.TabIndex = 3;
            label1.Text = "Run Kinect";
            // 
            // panel2
            // 
            panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            panel2.Controls.Add(label2);
            panel2.Controls.Add(button1);
            panel2.Controls.Add(button2);
            panel2.Location = new System.Drawing.Point(12, 166);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(327, 125);
            panel2.TabIndex = 12;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label2.Location = new System.Drawing.Point(15, 11);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(90, 15);
            label2.TabIndex = 3;
            label2.Text = "Save last run";
            // 
            // button1
            // 
            button1.Location = new System.Drawing.Point(183, 124);
            button1.Name = "button1";
            button1.Size = new System.Drawing.Size(124, 23);
            button1.TabIndex = 2;
            button1.Text = "Stop";
            button1.UseVisualStyleBackColor = true;
            // 
            // button2
            // 
            button2.Location = new System.Drawing.Point(17, 124);
            button2.Name = "button2";
            button2.Size = new System.Drawing.Size(124, 23);
            button2.TabIndex = 0;
            button2.Text = "Start";
            button2.UseVisualStyleBackColor = true;
            // 
            // FormSkeletonCapture
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(351, 303);
            Controls.Add(labelFilename);
            Controls.Add(labelDirectory);
            Controls.Add(textBoxDirectoryPath);
            Controls.Add(labelTrackingStatus);
            Controls.Add(textBoxFileName);
            Controls.Add(buttonSave);
            Controls.Add(labelStatus);
            Controls.Add(labelSensorInfo);
            Controls.Add(panel1);
            Controls.Add(panel2);
            Name = "FormSkeletonCapture";
            Text = "Kinect Skeleton Capture Application";
            Activated += new System.EventHandler(FormSkeletonCapture_Activated);
            FormClosed += new System.Windows.Forms.FormClosedEventHandler(FormSkeletonCapture_FormClosed);
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
