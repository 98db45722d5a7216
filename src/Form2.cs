/*
 * Shows a small fixed dialog that asks for one filter keyword. Add passes the typed text to the
 * shared Core instance's addFilter and then closes the dialog. Validation and messages happen in
 * Core and appear on the main form. Cancel only closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace LinkExtractor
{
    public class Form2 : Form
    {
        private Core coreInstance;

        private System.ComponentModel.IContainer components = null;
        private Button addFilterButton;
        private Button cancelButton;
        private System.Windows.Forms.Panel backgroundPanel;
        private Label label;
        private TextBox filterNameTB;

        public Form2()
        {
            InitializeComponent();
            coreInstance = Core.getInstance();
        }

        private void addFilterButton_Click(object sender, EventArgs e)
        {
            // The dialog closes whatever addFilter reports, so a rejected keyword has to be
            // entered again through a new dialog.
            coreInstance.addFilter(filterNameTB.Text);
            this.Close();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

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
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(350, 100);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Name = "Form2";
            this.Text = "Adding a filter";
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);

            backgroundPanel = new System.Windows.Forms.Panel();
            backgroundPanel.BackColor = System.Drawing.Color.Gray;
            backgroundPanel.Location = new Point(0, 0);
            backgroundPanel.Size = new Size(350, 100);
            this.Controls.Add(backgroundPanel);

            label = new Label();
            label.Location = new Point(7, 30);
            label.Size = new Size(170, 30);
            label.Text = "Enter filter keyword:";
            label.Font = new System.Drawing.Font("Arial", 12F, ((FontStyle.Bold)));
            label.ForeColor = Color.White;
            backgroundPanel.Controls.Add(label);

            filterNameTB = new TextBox();
            filterNameTB.Location = new Point(180, 25);
            filterNameTB.Size = new Size(160, 30);
            filterNameTB.Font = new System.Drawing.Font("Arial", 12F, ((FontStyle.Bold)));
            filterNameTB.Enabled = true;
            backgroundPanel.Controls.Add(filterNameTB);

            addFilterButton = new System.Windows.Forms.Button();
            addFilterButton.Location = new Point(90, 65);
            addFilterButton.Size = new Size(70, 30);
            addFilterButton.Font = new System.Drawing.Font("Arial", 9F);
            addFilterButton.Text = "Add";
            addFilterButton.UseVisualStyleBackColor = true;
            addFilterButton.Click += new System.EventHandler(this.addFilterButton_Click);
            backgroundPanel.Controls.Add(addFilterButton);

            cancelButton = new System.Windows.Forms.Button();
            cancelButton.Location = new Point(180, 65);
            cancelButton.Size = new Size(70, 30);
            cancelButton.Font = new System.Drawing.Font("Arial", 9F);
            cancelButton.Text = "Cancel";
            cancelButton.UseVisualStyleBackColor = true;
            cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            backgroundPanel.Controls.Add(cancelButton);

        }
    }
}
