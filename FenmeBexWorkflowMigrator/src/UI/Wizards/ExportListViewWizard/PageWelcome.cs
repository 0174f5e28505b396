/*
 * First wizard page, where the user picks an output file and a format. The wizard constructor
 * builds the three format objects once. The radio buttons switch which of them is stored in
 * Wizard.ExportFormat and rebuild the save-dialog filter. The typed path is copied to
 * Wizard.ExportPath when the user moves forward. The page is valid only while the path is
 * non-blank and its directory exists, and every edit of the path asks the wizard to revalidate.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PelriRia.ExchangeSearch.Controls;
using NLog;
using Path = System.IO.Path;

namespace FenmeBex.WorkflowMigrator.UI.Wizards.ExportListViewWizard
{
    public class PageWelcome : WizardPage
    {
        private readonly ILogger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Built once in the wizard constructor, so switching formats back and forth reuses the
        /// same instances; the parameterless constructor leaves them null.
        /// </summary>
        private readonly CsvExportFormat csvExportFormat;
        private readonly XmlExportFormat xmlExportFormat;
        private readonly HtmlExportFormat htmlExportFormat;
        /// <summary>
        /// Save-dialog filter for the current format, rebuilt by ChangeFormat.
        /// </summary>
        private string filter;

        private IContainer components;
        private Label labelLocation;
        private TextBox textLocation;
        private Button buttonBrowse;
        private Label label1;
        private RadioButton radioCsv;
        private RadioButton radioXml;
        private SaveFileDialog saveFileDialog;
        private RadioButton radioHtml;

        public PageWelcome()
        {
            InitializeComponent();
        }

        public PageWelcome(Wizard wizard)
            : base(wizard)
        {
            InitializeComponent();

            csvExportFormat = new CsvExportFormat();
            xmlExportFormat = new XmlExportFormat(wizard.ExportedListType);
            htmlExportFormat = new HtmlExportFormat(
                () => EmbeddedResourceStream.ExportListViewHtmlTemplate,
                wizard.SourceSite,
                wizard.ExportedListType);
            // The default file name is the list type's name, and its extension is added when the
            // user browses.
            saveFileDialog.FileName = wizard.ExportedListType.ToString();
            // InitializeComponent sets radioCsv.Checked before attaching its handler, so no event
            // fires then; CSV is selected here by calling the handler directly.
            RadioCsv_CheckedChanged(this, new EventArgs());
        }

        public override bool IsDataValid
        {
            get
            {
                // Blocks the base validity check whenever the target directory is missing.
                if (!CheckIfDirectoryExists())
                {
                    return false;
                }

                return base.IsDataValid;
            }
        }

        protected new Wizard Wizard => (Wizard)base.Wizard;
        /// <summary>
        /// Reads and writes go straight to the owning Wizard, which PageProgress reads later.
        /// </summary>
        protected IExportFormat ExportFormat { get => Wizard.ExportFormat; set => Wizard.ExportFormat = value; }

        protected string ExportPath { get => Wizard.ExportPath; set => Wizard.ExportPath = value; }

        #region Public methods

        public override void Activated()
        {
            base.Activated();

            Wizard.NextButtonText = Properties.Resources.StrExport;
            // Revalidates on entry so the Next button reflects the current path.
            Wizard.ValidatePage(this);
        }

        public override bool Deactivated()
        {
            // The typed path reaches ExportPath only when Wizard.MoveForward is true.
            if (Wizard.MoveForward)
            {
                ExportPath = textLocation.Text;
            }

            return base.Deactivated();
        }

        #endregion

        #region Event handlers and their methods

        private void ButtonBrowse_Click(object sender, EventArgs e)
        {
            // Forces the suggested name to the current extension, so Workflows becomes
            // Workflows.csv while CSV is selected.
            saveFileDialog.FileName = Path.ChangeExtension(saveFileDialog.FileName, ExportFormat.Extension);
            saveFileDialog.Filter = filter;
            saveFileDialog.DefaultExt = ExportFormat.Extension;

            // Only an OK result changes the text box, and that change triggers revalidation
            // through TextLocation_TextChanged.
            if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                textLocation.Text = saveFileDialog.FileName;
            }
        }

        private void ChangeFormat(IExportFormat exportFormat, string formatTitle)
        {
            ExportFormat = exportFormat;
            // For example, CSV with the extension .csv gives the filter "CSV (*.csv)|*.csv".
            filter = formatTitle + " (*" + ExportFormat.Extension + ")|*" + ExportFormat.Extension;

            // if the file name has an extension, use the proper one in advance
            if (!string.IsNullOrEmpty(textLocation.Text))
            {
                // ChangeExtension replaces an existing extension or appends one, so
                // C:\out\list.csv becomes C:\out\list.xml when XML is chosen.
                textLocation.Text = Path.ChangeExtension(textLocation.Text, ExportFormat.Extension);
            }
        }

        /// <summary>
        /// Returns false for blank text, for a missing directory, or for any exception from the
        /// path calls, which it logs. A bare name such as list.csv has an empty directory part, so
        /// Directory.Exists returns false and the page stays invalid.
        /// </summary>
        private bool CheckIfDirectoryExists()
        {
            if (string.IsNullOrWhiteSpace(textLocation.Text))
            {
                return false;
            }

            try
            {
                if (!Directory.Exists(Path.GetDirectoryName(textLocation.Text)))
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                logger.Error(e, $"Could not check that path exists at '{textLocation.Text}' [List Export].");
                return false;
            }

            return true;
        }

        private void RadioCsv_CheckedChanged(object sender, EventArgs e)
        {
            ChangeFormat(csvExportFormat, radioCsv.Text);
        }

        private void RadioXml_CheckedChanged(object sender, EventArgs e)
        {
            ChangeFormat(xmlExportFormat, radioXml.Text);
        }

        private void RadioHtml_CheckedChanged(object sender, EventArgs e)
        {
            ChangeFormat(htmlExportFormat, radioHtml.Text);
        }

        private void TextLocation_TextChanged(object sender, EventArgs e)
        {
            // Runs on every keystroke so the Next button tracks the path as it is typed.
            Wizard.ValidatePage(this);
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            labelLocation = new Label();
            textLocation = new TextBox();
            buttonBrowse = new Button();
            label1 = new Label();
            radioCsv = new RadioButton();
            radioXml = new RadioButton();
            saveFileDialog = new SaveFileDialog();
            radioHtml = new RadioButton();
            SuspendLayout();

            // labelLocation
            labelLocation.AutoSize = true;
            labelLocation.Location = new Point(14, 4);
            labelLocation.Name = "labelLocation";
            labelLocation.Size = new Size(110, 13);
            labelLocation.TabIndex = 0;
            labelLocation.Text = "Export list into this file:";

            // textLocation
            textLocation.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            textLocation.Location = new Point(17, 20);
            textLocation.Name = "textLocation";
            textLocation.Size = new Size(376, 20);
            textLocation.TabIndex = 1;
            textLocation.TextChanged += TextLocation_TextChanged;

            // buttonBrowse
            buttonBrowse.Location = new Point(399, 18);
            buttonBrowse.Name = "buttonBrowse";
            buttonBrowse.Size = new Size(38, 23);
            buttonBrowse.TabIndex = 2;
            buttonBrowse.Text = "...";
            buttonBrowse.UseVisualStyleBackColor = true;
            buttonBrowse.Click += ButtonBrowse_Click;

            // label1
            label1.AutoSize = true;
            label1.Location = new Point(14, 55);
            label1.Name = "label1";
            label1.Size = new Size(132, 13);
            label1.TabIndex = 3;
            label1.Text = "Format of the exported file:";

            // radioCsv
            radioCsv.AutoSize = true;
            radioCsv.Checked = true;
            radioCsv.Location = new Point(17, 74);
            radioCsv.Name = "radioCsv";
            radioCsv.Size = new Size(46, 17);
            radioCsv.TabIndex = 4;
            radioCsv.TabStop = true;
            radioCsv.Text = "CSV";
            radioCsv.UseVisualStyleBackColor = true;
            radioCsv.CheckedChanged += RadioCsv_CheckedChanged;

            // radioXml
            radioXml.AutoSize = true;
            radioXml.Location = new Point(17, 97);
            radioXml.Name = "radioXml";
            radioXml.Size = new Size(47, 17);
            radioXml.TabIndex = 4;
            radioXml.Text = "XML";
            radioXml.UseVisualStyleBackColor = true;
            radioXml.CheckedChanged += RadioXml_CheckedChanged;

            // radioHtml
            radioHtml.AutoSize = true;
            radioHtml.Location = new Point(17, 120);
            radioHtml.Name = "radioHtml";
            radioHtml.Size = new Size(55, 17);
            radioHtml.TabIndex = 4;
            radioHtml.Text = "HTML";
            radioHtml.UseVisualStyleBackColor = true;
            radioHtml.CheckedChanged += RadioHtml_CheckedChanged;

            // PageWelcome
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(radioHtml);
            Controls.Add(radioXml);
            Controls.Add(radioCsv);
            Controls.Add(label1);
            Controls.Add(buttonBrowse);
            Controls.Add(textLocation);
            Controls.Add(labelLocation);
            Description = "Choose the location and format for the exported file.";
            Name = "PageWelcome";
            Title = "File Format";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
