/*
 * Main window that lays out its controls in code and hands user input to the shared Core instance.
 * Core reports back through the public methods, which set the message, the filter list, the Remove
 * and Reset buttons and the working overlay. Filters are added and removed through the modal Form2
 * and Form3 dialogs. Reset and the include/exclude choice go straight to Core. Save turns the
 * dialog choice into a dotted format, strips a matching extension from the chosen name, and passes
 * both on with the lowercase action and the two checkbox states.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LinkExtractor
{
    /// <summary>
    /// Main window. Core reports every result here; the dialogs and buttons pass their input on to
    /// Core.
    /// </summary>
    public class Form1 : Form
    {
        /// <summary>
        /// Core.getInstance returns one shared object, so the Form1 that registered most recently
        /// is the one that receives Core's reports.
        /// </summary>
        private Core coreInstance;

        private Panel backgroundPanel;
        private PictureBox iconPictureBox;
        private Label messageLabel;
        private Label sourceLabel;
        private TextBox sourceTB;
        private Button browseButton;
        private Label filterHeaderLabel;
        private TextBox filterTB;
        private Button addFilterButton;
        private Button removeFilterButton;
        private Button resetFiltersButton;
        private RadioButton includeRB;
        private RadioButton excludeRB;
        private CheckBox skipDuplicatesCB;
        private CheckBox numerateLinksCB;
        private Button saveButton;
        private Panel workingPanel;
        private Label workingLabel;

        public Form1()
        {
            // Controls must exist before registering with Core, because any callback from Core
            // writes straight to these fields.
            InitializeComponent();
            coreInstance = Core.getInstance();
            coreInstance.setFormInstance(this);
        }

        /// <summary>
        /// One label carries both kinds of message, so only its colour tells a notice from an
        /// error.
        /// </summary>
        public void displayNotificationMessage(String message)
        {
            messageLabel.ForeColor = Color.White;
            messageLabel.Text = message;
        }

        public void displayErrorMessage(String message)
        {
            messageLabel.ForeColor = Color.DarkRed;
            messageLabel.Text = message;
        }

        /// <summary>
        /// Replaces the whole list text with the rows Core formats; the tests expect an ID, the
        /// action and the keyword on each row.
        /// </summary>
        public void displayFilter(String filterText)
        {
            filterTB.Text = filterText;
        }

        public void enableRemoveAndResetButtons()
        {
            removeFilterButton.Enabled = true;
            resetFiltersButton.Enabled = true;
        }

        public void disableRemoveAndResetButtons()
        {
            removeFilterButton.Enabled = false;
            resetFiltersButton.Enabled = false;
        }

        public void showWorkingPanel()
        {
            // The working panel also fills the client area, and BringToFront keeps it above
            // backgroundPanel so the inputs are covered while Core works.
            workingPanel.Visible = true;
            workingPanel.BringToFront();
        }

        public void removeWorkingPanel()
        {
            workingPanel.Visible = false;
        }

        public void workingPanelText(String text)
        {
            workingLabel.Text = text;
        }

        private void addFilterButton_Click(object sender, EventArgs e)
        {
            // Modal: the dialog's result reaches this window only through Core's callbacks, not
            // through a return value.
            new Form2().ShowDialog(this);
        }

        private void removeFilterButton_Click(object sender, EventArgs e)
        {
            new Form3().ShowDialog(this);
        }

        /// <summary>
        /// Core clears the list; disabling the buttons is left to the window.
        /// </summary>
        private void resetFiltersButton_Click(object sender, EventArgs e)
        {
            coreInstance.resetAllFilters();
            disableRemoveAndResetButtons();
        }

        private void includeRB_CheckedChanged(object sender, EventArgs e)
        {
            // Checking excludeRB unchecks includeRB, so this one handler covers both buttons. The
            // value only affects filters added afterwards.
            coreInstance.FilterAction = includeRB.Checked ? "INCLUDE" : "EXCLUDE";
        }

        private void browseButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // The "All files" choice lets any extension through, which is why supportedFileFormat
            // is checked below. The tests expect ".TXT" to pass and "notes.txt.html" to fail.
            openFileDialog.Filter = "Text file (*.txt)|*.txt|All files (*.*)|*.*";
            if (openFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                if (coreInstance.supportedFileFormat(openFileDialog.FileName))
                {
                    // The box is read-only, so a browse is the only way the source path is set.
                    sourceTB.Text = openFileDialog.FileName;
                }
                else
                {
                    displayErrorMessage("Only .txt source files are supported.");
                }
            }
        }

        /// <summary>
        /// Core compares the format with its dot and the action in lowercase, and appends the format
        /// to the file name itself.
        /// </summary>
        private void saveButton_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "Text file (*.txt)|*.txt|HTML file (*.html)|*.html";
            if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                // FilterIndex counts from 1, so 2 is the HTML entry. Example: with HTML chosen,
                // "links.HTML" lowercases to end in ".html" and becomes "links". A name typed as
                // "links.txt" under the HTML entry is kept whole, so Core writes "links.txt.html".
                String destinationFileFormat = saveFileDialog.FilterIndex == 2 ? ".html" : ".txt";
                String destinationFileName = saveFileDialog.FileName;
                if (destinationFileName.ToLower().EndsWith(destinationFileFormat))
                {
                    destinationFileName = destinationFileName.Substring(0, destinationFileName.Length - destinationFileFormat.Length);
                }
                String filterAction = includeRB.Checked ? "include" : "exclude";
                coreInstance.saveFile(sourceTB.Text, destinationFileName, destinationFileFormat, filterAction, skipDuplicatesCB.Checked, numerateLinksCB.Checked);
            }
        }

        /// <summary>
        /// Remove and Reset start disabled and are enabled only by Core once a filter exists.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(500, 380);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Name = "Form1";
            this.Text = "Link Extractor";
            this.Icon = Properties.Resources.icon1;
            this.MaximizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);

            workingPanel = new Panel();
            workingPanel.BackColor = Color.DimGray;
            workingPanel.Dock = DockStyle.Fill;
            workingPanel.Visible = false;
            this.Controls.Add(workingPanel);

            workingLabel = new Label();
            workingLabel.Location = new Point(0, 170);
            workingLabel.Size = new Size(500, 40);
            workingLabel.TextAlign = ContentAlignment.MiddleCenter;
            workingLabel.Text = "Working";
            workingLabel.Font = new Font("Arial", 16F, FontStyle.Bold);
            workingLabel.ForeColor = Color.White;
            workingPanel.Controls.Add(workingLabel);

            backgroundPanel = new Panel();
            backgroundPanel.BackColor = Color.Gray;
            backgroundPanel.Dock = DockStyle.Fill;
            this.Controls.Add(backgroundPanel);

            iconPictureBox = new PictureBox();
            iconPictureBox.Location = new Point(10, 10);
            iconPictureBox.Size = new Size(48, 48);
            iconPictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            iconPictureBox.Image = Properties.Resources.Icon;
            backgroundPanel.Controls.Add(iconPictureBox);

            messageLabel = new Label();
            messageLabel.Location = new Point(70, 20);
            messageLabel.Size = new Size(420, 30);
            messageLabel.Font = new Font("Arial", 11F, FontStyle.Bold);
            backgroundPanel.Controls.Add(messageLabel);

            sourceLabel = new Label();
            sourceLabel.Location = new Point(7, 73);
            sourceLabel.Size = new Size(100, 25);
            sourceLabel.Text = "Source file:";
            sourceLabel.Font = new Font("Arial", 11F, FontStyle.Bold);
            sourceLabel.ForeColor = Color.White;
            backgroundPanel.Controls.Add(sourceLabel);

            sourceTB = new TextBox();
            sourceTB.Location = new Point(110, 70);
            sourceTB.Size = new Size(290, 25);
            sourceTB.Font = new Font("Arial", 9F);
            sourceTB.ReadOnly = true;
            backgroundPanel.Controls.Add(sourceTB);

            browseButton = new Button();
            browseButton.Location = new Point(410, 67);
            browseButton.Size = new Size(80, 28);
            browseButton.Font = new Font("Arial", 9F);
            browseButton.Text = "Browse";
            browseButton.UseVisualStyleBackColor = true;
            browseButton.Click += new EventHandler(this.browseButton_Click);
            backgroundPanel.Controls.Add(browseButton);

            filterHeaderLabel = new Label();
            filterHeaderLabel.Location = new Point(7, 110);
            filterHeaderLabel.Size = new Size(370, 20);
            filterHeaderLabel.Text = "ID              ACTION                KEYWORD";
            filterHeaderLabel.Font = new Font("Arial", 9F, FontStyle.Bold);
            filterHeaderLabel.ForeColor = Color.White;
            backgroundPanel.Controls.Add(filterHeaderLabel);

            filterTB = new TextBox();
            filterTB.Location = new Point(10, 130);
            filterTB.Size = new Size(370, 180);
            filterTB.Font = new Font("Arial", 9F);
            filterTB.Multiline = true;
            filterTB.ReadOnly = true;
            filterTB.ScrollBars = ScrollBars.Vertical;
            backgroundPanel.Controls.Add(filterTB);

            addFilterButton = new Button();
            addFilterButton.Location = new Point(390, 130);
            addFilterButton.Size = new Size(100, 30);
            addFilterButton.Font = new Font("Arial", 9F);
            addFilterButton.Text = "Add filter";
            addFilterButton.UseVisualStyleBackColor = true;
            addFilterButton.Click += new EventHandler(this.addFilterButton_Click);
            backgroundPanel.Controls.Add(addFilterButton);

            removeFilterButton = new Button();
            removeFilterButton.Location = new Point(390, 170);
            removeFilterButton.Size = new Size(100, 30);
            removeFilterButton.Font = new Font("Arial", 9F);
            removeFilterButton.Text = "Remove filter";
            removeFilterButton.UseVisualStyleBackColor = true;
            removeFilterButton.Enabled = false;
            removeFilterButton.Click += new EventHandler(this.removeFilterButton_Click);
            backgroundPanel.Controls.Add(removeFilterButton);

            resetFiltersButton = new Button();
            resetFiltersButton.Location = new Point(390, 210);
            resetFiltersButton.Size = new Size(100, 30);
            resetFiltersButton.Font = new Font("Arial", 9F);
            resetFiltersButton.Text = "Reset filters";
            resetFiltersButton.UseVisualStyleBackColor = true;
            resetFiltersButton.Enabled = false;
            resetFiltersButton.Click += new EventHandler(this.resetFiltersButton_Click);
            backgroundPanel.Controls.Add(resetFiltersButton);

            includeRB = new RadioButton();
            includeRB.Location = new Point(395, 250);
            includeRB.Size = new Size(95, 25);
            includeRB.Text = "Include";
            includeRB.Font = new Font("Arial", 9F, FontStyle.Bold);
            includeRB.ForeColor = Color.White;
            includeRB.Checked = true;
            includeRB.CheckedChanged += new EventHandler(this.includeRB_CheckedChanged);
            backgroundPanel.Controls.Add(includeRB);

            excludeRB = new RadioButton();
            excludeRB.Location = new Point(395, 275);
            excludeRB.Size = new Size(95, 25);
            excludeRB.Text = "Exclude";
            excludeRB.Font = new Font("Arial", 9F, FontStyle.Bold);
            excludeRB.ForeColor = Color.White;
            backgroundPanel.Controls.Add(excludeRB);

            skipDuplicatesCB = new CheckBox();
            skipDuplicatesCB.Location = new Point(10, 330);
            skipDuplicatesCB.Size = new Size(150, 25);
            skipDuplicatesCB.Text = "Skip duplicates";
            skipDuplicatesCB.Font = new Font("Arial", 9F, FontStyle.Bold);
            skipDuplicatesCB.ForeColor = Color.White;
            backgroundPanel.Controls.Add(skipDuplicatesCB);

            numerateLinksCB = new CheckBox();
            numerateLinksCB.Location = new Point(170, 330);
            numerateLinksCB.Size = new Size(150, 25);
            numerateLinksCB.Text = "Numerate links";
            numerateLinksCB.Font = new Font("Arial", 9F, FontStyle.Bold);
            numerateLinksCB.ForeColor = Color.White;
            backgroundPanel.Controls.Add(numerateLinksCB);

            saveButton = new Button();
            saveButton.Location = new Point(390, 325);
            saveButton.Size = new Size(100, 35);
            saveButton.Font = new Font("Arial", 9F, FontStyle.Bold);
            saveButton.Text = "Save";
            saveButton.UseVisualStyleBackColor = true;
            saveButton.Click += new EventHandler(this.saveButton_Click);
            backgroundPanel.Controls.Add(saveButton);
        }
    }
}
