/*
 * Asks for one text value and accepts it only if it is not already in the caller's list. OK stays
 * disabled until the box holds non-whitespace text. Pressing OK, or Enter since it is the
 * AcceptButton, checks the list: on a duplicate it shows an error and keeps the dialog open,
 * otherwise it sets OK, which closes the dialog. Cancel closes it without any check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace SELLELOR.Applications.MainDialog.Application
{
    public class InputDlg : Form
    {
        #region declaration

        /// <summary>
        /// The caller's list is held by reference, not copied. It is searched with List.Contains on
        /// the exact text, so "Log" is not a duplicate of "log" here.
        /// </summary>
        private List<string> m_inputValues;

        private IContainer components;

        protected TextBox textBoxValue;

        private Button buttonOk;

        private Button buttonCancel;

        private CustomErrorProvider errorProvider;

        #endregion

        #region constructor

        public InputDlg(List<string> inputValues)
        {
            InitializeComponent();
            this.m_inputValues = inputValues;
            attachedHandlers();
        }

        #endregion

        #region member

        public String Value
        {
            get { return this.textBoxValue.Text; }
            set { this.textBoxValue.Text = value; }
        }

        #endregion

        #region event handlers

        /// <summary>
        /// Called from the constructor after InitializeComponent, so an override runs before the
        /// subclass constructor body. An override that skips the base call leaves OK without the
        /// duplicate check.
        /// </summary>
        public virtual void attachedHandlers()
        {
            this.buttonOk.Click += new EventHandler(buttonOk_Click);
            this.textBoxValue.TextChanged += new EventHandler(textBoxValue_TextChanged);
        }

        private void textBoxValue_TextChanged(object sender, EventArgs e)
        {
            this.buttonOk.Enabled = !String.IsNullOrWhiteSpace(this.textBoxValue.Text);
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            if (this.m_inputValues.Contains(this.textBoxValue.Text))
            {
                this.errorProvider.SetError(this.textBoxValue, "This value is already listed.");
                this.DialogResult = DialogResult.None;
                return;
            }

            this.errorProvider.SetError(this.textBoxValue, "");
            this.DialogResult = DialogResult.OK;
        }

        #endregion

        #region designer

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
            this.components = new System.ComponentModel.Container();
            this.textBoxValue = new System.Windows.Forms.TextBox();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.errorProvider = new CustomErrorProvider(this.components);
            this.SuspendLayout();
            // 
            // textBoxValue
            // 
            this.textBoxValue.Location = new System.Drawing.Point(12, 12);
            this.textBoxValue.Name = "textBoxValue";
            this.textBoxValue.Size = new System.Drawing.Size(240, 20);
            this.textBoxValue.TabIndex = 0;
            // 
            // buttonOk
            // 
            this.buttonOk.Enabled = false;
            this.buttonOk.Location = new System.Drawing.Point(96, 48);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.TabIndex = 1;
            this.buttonOk.Text = "OK";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(177, 48);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            // 
            // errorProvider
            // 
            this.errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProvider.ContainerControl = this;
            // 
            // InputDlg
            // 
            this.AcceptButton = this.buttonOk;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(280, 83);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.textBoxValue);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InputDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Input";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
