/*
 * A fixed-size dialog that passes a typed filter ID to the shared Core object for removal and then
 * closes, while Cancel just closes it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace LinkExtractor
{
    public class Form3 : Form
    {
        private IContainer components = null;
        private Button removeFilterButton;
        private Button cancelButton;
        private Panel backgroundPanel;
        private Label label;
        private TextBox filterIdTB;

        /// <summary>
        /// Set from Core.getInstance in the constructor and used by the Remove handler.
        /// </summary>
        private Core coreInstance;

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(350, 100);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Name = "Form3";
            this.Text = "Remove a filter";
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);

            this.backgroundPanel = new Panel();
            this.backgroundPanel.BackColor = Color.Gray;
            this.backgroundPanel.Location = new Point(0, 0);
            this.backgroundPanel.Size = new Size(350, 100);

            this.Controls.Add(this.backgroundPanel);

            this.label = new Label();
            this.label.Location = new Point(7, 30);
            this.label.Size = new Size(170, 30);
            this.label.Text = "Enter filter ID:";
            this.label.Font = new Font("Arial", 12, FontStyle.Bold);
            this.label.ForeColor = Color.White;

            this.backgroundPanel.Controls.Add(this.label);

            this.filterIdTB = new TextBox();
            this.filterIdTB.Location = new Point(180, 25);
            this.filterIdTB.Size = new Size(160, 30);
            this.filterIdTB.Font = new Font("Arial", 12, FontStyle.Bold);
            this.filterIdTB.Enabled = true;

            this.backgroundPanel.Controls.Add(this.filterIdTB);

            this.removeFilterButton = new Button();
            this.removeFilterButton.Location = new Point(90, 65);
            this.removeFilterButton.Size = new Size(70, 30);
            this.removeFilterButton.Font = new Font("Arial", 9);
            this.removeFilterButton.Text = "Remove";
            this.removeFilterButton.UseVisualStyleBackColor = true;
            this.removeFilterButton.Click += new EventHandler(removeFilterButton_Click);

            this.backgroundPanel.Controls.Add(this.removeFilterButton);

            this.cancelButton = new Button();
            this.cancelButton.Location = new Point(180, 65);
            this.cancelButton.Size = new Size(70, 30);
            this.cancelButton.Font = new Font("Arial", 9);
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new EventHandler(cancelButton_Click);

            this.backgroundPanel.Controls.Add(this.cancelButton);
        }

        public Form3()
        {
            this.InitializeComponent();

            this.coreInstance = Core.getInstance();
        }

        private void removeFilterButton_Click(object sender, EventArgs e)
        {
            // The raw text box contents are passed as the ID, even when empty, and the dialog
            // closes once removeFilter returns.
            this.coreInstance.removeFilter(this.filterIdTB.Text);
            this.Close();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
