/*
 * Shows a bordered, info-colored strip with an image beside a label; the constructor builds both
 * through InitializeComponent, and callers set the message through WarningText.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FenmeBex.WorkflowMigrator.Properties;

namespace FenmeBex.WorkflowMigrator.MigrateWizard
{
    public class TrialWarningControl : UserControl
    {
        private IContainer components;
        private PictureBox pictureWarning;
        private Label labelWarning;

        public TrialWarningControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads and writes the label's text directly, with no copy held here, so a value set here
        /// is what the strip displays.
        /// </summary>
        public string WarningText
        {
            get { return labelWarning.Text; }
            set { labelWarning.Text = value; }
        }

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
            pictureWarning = new PictureBox();
            labelWarning = new Label();
            ((ISupportInitialize)pictureWarning).BeginInit();
            SuspendLayout();
            // 
            // pictureWarning
            // 
            pictureWarning.Image = Resources.ImgContentTypeInformation32;
            pictureWarning.Location = new Point(0, -1);
            pictureWarning.Name = "pictureWarning";
            pictureWarning.Size = new Size(34, 31);
            pictureWarning.SizeMode = PictureBoxSizeMode.CenterImage;
            pictureWarning.TabIndex = 0;
            pictureWarning.TabStop = false;
            // 
            // labelWarning
            // 
            labelWarning.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            labelWarning.ForeColor = SystemColors.InfoText;
            labelWarning.Location = new Point(37, 0);
            labelWarning.Name = "labelWarning";
            labelWarning.Size = new Size(341, 29);
            labelWarning.TabIndex = 1;
            labelWarning.Text = "labelWarning";
            labelWarning.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // TrialWarningControl
            // 
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Info;
            BorderStyle = BorderStyle.FixedSingle;
            Controls.Add(labelWarning);
            Controls.Add(pictureWarning);
            Name = "TrialWarningControl";
            Size = new Size(377, 31);
            ((ISupportInitialize)pictureWarning).EndInit();
            ResumeLayout(false);
        }
    }
}
