using SELLELOR.Applications.MainDialog;
using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace SELLELOR.Applications.MonitoringFolder.GUI
{
    public class UserDlg : Form
    {
        #region declaration

        /// <summary>
        /// User names, matched by index with m_lstDomains. The constructor replaces both initial
        /// lists with the caller's lists.
        /// </summary>
        private List<string> m_lstUsers = new List<string>();

        private List<string> m_lstDomains = new List<string>();

        /// <summary>
        /// One account name per list entry, built in the constructor. checkExistingAccount compares
        /// these by SID, not by text.
        /// </summary>
        private List<string> m_lstAccountName;

        /// <summary>
        /// Copied into the form caption on Load and compared with resource titles to choose the
        /// help topic.
        /// </summary>
        private string m_dialogTitle = "";

        /// <summary>
        /// A second provider, so the domain label can show its own error icon next to the username
        /// label's.
        /// </summary>
        private CustomErrorProvider errorProvider2;

        /// <summary>
        /// The account shown when the dialog loaded; checkEditedUser compares against it.
        /// </summary>
        private string originalUser = "";

        private IContainer components;

        private Label labelUsername;

        private TextBox textBoxUsername;

        private Label labelDomain;

        private TextBox textBoxDomain;

        private Label label5;

        private Button buttonCancel;

        private Button buttonOk;

        /// <summary>
        /// Created by the designer, then replaced by a CustomErrorProvider in initErrorProvider.
        /// </summary>
        private ErrorProvider errorProvider1;

        /// <summary>
        /// Selects which duplicate check buttonOk_Click applies.
        /// </summary>
        public enum mode
        {
            ADD_USER = 0,
            EDIT_USER = 1
        }

        #endregion

        #region constructor
        /// <summary>
        /// lstUsers must have at least as many entries as lstDomains, or indexing it inside the
        /// loop fails. For example, user "bob" with domain "PC01" on machine PC01 gives "PC01\bob",
        /// and with domain "CORP" gives "bob@CORP".
        /// </summary>
        public UserDlg(List<String> lstUsers, List<String> lstDomains)
        {
            // Controls must exist before initErrorProvider and Resize_Dialog touch them.
            InitializeComponent();
            this.initErrorProvider();

			// This measures the designer caption; DialogTitle is not applied until Load.
			Resize_Dialog();
            this.m_lstUsers = lstUsers;
            this.m_lstDomains = lstDomains;

            m_lstAccountName = new List<string>();
            for (int i = 0; i < m_lstDomains.Count; i++)
            {
                string strTempAccountName = "";
                if (m_lstDomains[i].Equals(System.Environment.MachineName))
                {
                    strTempAccountName = m_lstDomains[i] + "\\" + m_lstUsers[i];
                }
                else
                {
                    strTempAccountName = m_lstUsers[i] + "@" + m_lstDomains[i];
                }

                this.m_lstAccountName.Add(strTempAccountName);

            }
        }

        #endregion

        #region member

        public mode Mode { get; set; }

        /// <summary>
        /// Written only by buttonOk_Click. It is true only when an edit switches to a different
        /// account that is not already in the list.
        /// </summary>
        public bool ValueChanged { get; set; }

        public String Username
        {
            get { return this.textBoxUsername.Text; }
            set { textBoxUsername.Text = value; }
        }

        public String Domain
        {
            get { return this.textBoxDomain.Text; }
            set { textBoxDomain.Text = value; }
        }

        public String DialogTitle
        {
            get { return this.m_dialogTitle; }
            set { this.m_dialogTitle = value; }
        }

        #endregion

        #region event handlers

		/// <summary>
		/// An empty domain is treated as the local machine, matching the rule in the constructor
		/// and buttonOk_Click, so SIDs are resolved from names built the same way.
		/// </summary>
		private void UserDlg_Load(object sender, EventArgs e)
        {
            this.Text = this.m_dialogTitle;

            string strInputUserDomain = this.textBoxDomain.Text;

            string strInputUserName = this.textBoxUsername.Text;

            if (strInputUserDomain.Equals("") || strInputUserDomain.Equals(null) || strInputUserDomain.Equals(System.Environment.MachineName))
            {
                strInputUserDomain = System.Environment.MachineName;
                this.originalUser = strInputUserDomain + "\\" + strInputUserName;
            }
            else
            {
                this.originalUser = strInputUserName + "@" + strInputUserDomain;
            }
        }

        /// <summary>
        /// OK stays disabled until the username has a non-whitespace character.
        /// </summary>
        private void textBoxUsername_TextChanged(object sender, EventArgs e)
        {
            if (String.IsNullOrWhiteSpace(this.textBoxUsername.Text)) this.buttonOk.Enabled = false;
            else this.buttonOk.Enabled = true;

            // The class covers every UTF-16 code unit from U+0001 to U+FFFF, so only U+0000
            // characters are stripped.
            Regex match = new Regex(@"^[\u0001-\uFFFF]*$");

            for (int i = 0; i < ((TextBox)sender).TextLength; i++)
            {
                if (!match.IsMatch(((TextBox)sender).Text[i].ToString()))
                {
                    ((TextBox)sender).Text = ((TextBox)sender).Text.Remove(i, 1);
                    ((TextBox)sender).SelectionStart = i;
                }
            }
        }

        /// <summary>
        /// Same NUL-stripping filter as the username box. An empty domain is allowed and later
        /// means the local machine.
        /// </summary>
        private void textBoxDomain_TextChanged(object sender, EventArgs e)
        {

            Regex match = new Regex(@"^[\u0001-\uFFFF]*$");

            for (int i = 0; i < ((TextBox)sender).TextLength; i++)
            {
                if (!match.IsMatch(((TextBox)sender).Text[i].ToString()))
                {
                    ((TextBox)sender).Text = ((TextBox)sender).Text.Remove(i, 1);
                    ((TextBox)sender).SelectionStart = i;
                }
            }
        }

        /// <summary>
        /// Translates the name to a SID and returns its binary form. Any exception during
        /// translation, such as an unmapped name, yields null.
        /// </summary>
        private static byte[] CreateSidBinary(string accountName)
        {
            try
            {
                var accountNameAcctObj = new NTAccount(accountName);
                var sid = (SecurityIdentifier)accountNameAcctObj.Translate(typeof(SecurityIdentifier));
                var sidBinary = new byte[sid.BinaryLength];
                sid.GetBinaryForm(sidBinary, 0);
                return sidBinary;
            }
            catch (Exception)
            {
                return null;
            }
        }


        /// <summary>
        /// Returns true if the input and any list entry resolve to the same SID, so two spellings
        /// of one account count as a duplicate. Any exception, including a list entry that no
        /// longer resolves, returns true and is reported as a duplicate.
        /// </summary>
        private Boolean checkExistingAccount(string accountNameInput)
        { 


            try {

                Boolean rt = false;
                NTAccount accountNameInputAccount = new NTAccount(accountNameInput);
                var sidInput = (SecurityIdentifier)accountNameInputAccount.Translate(typeof(SecurityIdentifier));
                
                
                foreach (string item in this.m_lstAccountName)
                {
                    var accountNameAccount = new NTAccount(item);
                    var sidExisting = (SecurityIdentifier)accountNameAccount.Translate(typeof(SecurityIdentifier));
                    if (sidExisting == sidInput) rt = true;
                }

                return rt;

            }
            catch (Exception)
            {
                return true;
            }

        }

        /// <summary>
        /// Returns false only when the input resolves to the same SID as originalUser, meaning the
        /// edit kept the same account. A resolution failure returns true.
        /// </summary>
        private Boolean checkEditedUser(string accountNameInput)
        {
            try
            {
                NTAccount accountNameInputAccount = new NTAccount(accountNameInput);
                var sidInput = (SecurityIdentifier)accountNameInputAccount.Translate(typeof(SecurityIdentifier));

                NTAccount originalNameAccount = new NTAccount(originalUser);
                var sidOriginalUser = (SecurityIdentifier)originalNameAccount.Translate(typeof(SecurityIdentifier));

                if (sidOriginalUser == sidInput) return false;
                return true;

            }
            catch (Exception)
            {
                return true;
            }

        }

        /// <summary>
        /// True when CreateSidBinary can resolve the name.
        /// </summary>
        private Boolean isUserValid(string accountName) {

            if (CreateSidBinary(accountName) == null) return false;
                return true;
        }


        /// <summary>
        /// Closes the dialog with OK only after the account resolves and passes the duplicate check
        /// for the current mode. Otherwise it sets DialogResult to None and shows a localized error
        /// on both labels.
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
 
            string strInputUserDomain = this.textBoxDomain.Text;

            string strInputUserName = this.textBoxUsername.Text;

            string accountNameInput = "";

            if (strInputUserDomain.Equals("") || strInputUserDomain.Equals(null) || strInputUserDomain.Equals(System.Environment.MachineName))
            {
                strInputUserDomain = System.Environment.MachineName;
                accountNameInput = strInputUserDomain + "\\" + strInputUserName;
            }
            else
            {
                accountNameInput = strInputUserName + "@" + strInputUserDomain;
            }

            // checking existing account
            Boolean showExistError = false;
            // In edit mode an unchanged account skips the duplicate check, so an entry is never
            // reported as a duplicate of itself. The else branch also runs in add mode, where it
            // resets ValueChanged to false.
            if (Mode == mode.EDIT_USER && checkEditedUser(accountNameInput))
            {

                if (checkExistingAccount(accountNameInput))
                {
                    showExistError = true;
                }
                else { this.ValueChanged = true; }
            }
            else {
                this.ValueChanged = false;
            }

            // In add mode any SID match in the list is a duplicate.
            if (Mode == mode.ADD_USER && checkExistingAccount(accountNameInput))
            {
                showExistError = true;
            }


            // check a windows authorized account
            if (!isUserValid(accountNameInput))
            {
                this.errorProvider1.BlinkStyle = ErrorBlinkStyle.NeverBlink;
                this.errorProvider2.BlinkStyle = ErrorBlinkStyle.NeverBlink;
                this.errorProvider1.SetError(labelUsername, MonitoringFolderDlg.resmgr.GetString("exc_unknown_user"));
                this.errorProvider2.SetError(labelDomain, MonitoringFolderDlg.resmgr.GetString("exc_unknown_user"));
                // None keeps the modal dialog open for correction, because the OK button itself
                // sets no result.
                this.DialogResult = DialogResult.None;
                return;

            }


            
            if (showExistError)
            {
                this.errorProvider1.BlinkStyle = ErrorBlinkStyle.NeverBlink;
                this.errorProvider2.BlinkStyle = ErrorBlinkStyle.NeverBlink;
                this.errorProvider1.SetError(labelUsername, MonitoringFolderDlg.resmgr.GetString("exc_list_overwrite_combination"));
                this.errorProvider2.SetError(labelDomain, MonitoringFolderDlg.resmgr.GetString("exc_list_overwrite_combination"));
                this.DialogResult = DialogResult.None;
                return;
            }

            // Clears the error text on both labels before closing with OK.
            this.errorProvider1.BlinkRate = 0;
            this.errorProvider2.BlinkRate = 0;
            this.errorProvider1.SetError(labelUsername, "");
            this.errorProvider2.SetError(labelDomain, "");
            this.DialogResult = DialogResult.OK;
        }
        #endregion

        #region help
        private void UserDlg_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            showHELP();
        }

        /// <summary>
        /// The help file path is the application base directory plus a resource string. A topic is
        /// shown only when DialogTitle equals the add or edit title resource. Any exception from
        /// lookup or display is ignored.
        /// </summary>
        private void showHELP()
        {
            try
            {
                String chmPath = System.AppDomain.CurrentDomain.BaseDirectory + MonitoringFolderDlg.resmgr.GetString("help_path");

                if (this.DialogTitle.Equals(MonitoringFolderDlg.resmgr.GetString("ADD_USER_TITLE")))
                {
                    Help.ShowHelp(this, chmPath, HelpNavigator.Topic, "107845.html");
                }
                else if (this.DialogTitle.Equals(MonitoringFolderDlg.resmgr.GetString("EDIT_USER_TITLE")))
                {
                    Help.ShowHelp(this, chmPath, HelpNavigator.Topic, "107874.html");
                }

                
            }
            catch (Exception)
            {
            }


        }

        private void UserDlg_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            showHELP();
        }

        #endregion

        #region util

        /// <summary>
        /// Both providers are added to components, so Dispose releases them with the form. In
        /// right-to-left layout the icons sit left of their labels.
        /// </summary>
        private void initErrorProvider()
        {
            this.errorProvider1 = new MainDialog.CustomErrorProvider(this.components);
            this.errorProvider2 = new MainDialog.CustomErrorProvider(this.components);

            this.errorProvider1.ContainerControl = this;
            this.errorProvider2.ContainerControl = this;

            this.errorProvider1.RightToLeft = this.RightToLeftLayout;
            this.errorProvider2.RightToLeft = this.RightToLeftLayout;

            if (this.RightToLeftLayout)
            {
                this.errorProvider1.SetIconAlignment(this.labelUsername, ErrorIconAlignment.MiddleLeft);
                this.errorProvider2.SetIconAlignment(this.labelDomain, ErrorIconAlignment.MiddleLeft);
            }
        }

		/// <summary>
		/// Widens the form when the caption needs more than the client width minus 150 px. Example:
		/// a client width of 300 and text 200 px wide gives 150 &lt; 200, so Width becomes 350,
		/// both boxes 320, OK at x 174 and Cancel at x 255.
		/// </summary>
		private void Resize_Dialog()
		{
			SizeF textSize;
			// IntPtr.Zero gives a Graphics for the screen, so text can be measured before the
			// form's handle is used.
			using (Graphics gr = Graphics.FromHwnd(IntPtr.Zero))
			textSize = gr.MeasureString(this.Text, SystemFonts.DefaultFont);

			if ((this.ClientSize.Width - 150) < textSize.Width)
			{
				this.Width = (int)textSize.Width + 150;
				label5.Width = this.Width;
				textBoxUsername.Width = this.Width - 30;
				textBoxDomain.Width = this.Width - 30;
				buttonOk.Location = new System.Drawing.Point(this.Width - 176, buttonOk.Location.Y);
				buttonCancel.Location = new System.Drawing.Point(this.Width - 95, buttonCancel.Location.Y);

			}

		}

		#endregion

        #region designer

        /// <summary>
        /// components holds the error providers created in initErrorProvider and
        /// InitializeComponent.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Localized text, sizes and positions come from the form's resources through
        /// ApplyResources; the event hookups here wire the text filters, the OK check, Load and
        /// help.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserDlg));
            this.labelUsername = new System.Windows.Forms.Label();
            this.textBoxUsername = new System.Windows.Forms.TextBox();
            this.labelDomain = new System.Windows.Forms.Label();
            this.textBoxDomain = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // labelUsername
            // 
            resources.ApplyResources(this.labelUsername, "labelUsername");
            this.labelUsername.Name = "labelUsername";
            // 
            // textBoxUsername
            // 
            this.textBoxUsername.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.textBoxUsername.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            resources.ApplyResources(this.textBoxUsername, "textBoxUsername");
            this.textBoxUsername.Name = "textBoxUsername";
            this.textBoxUsername.TextChanged += new System.EventHandler(this.textBoxUsername_TextChanged);
            // 
            // labelDomain
            // 
            resources.ApplyResources(this.labelDomain, "labelDomain");
            this.labelDomain.Name = "labelDomain";
            // 
            // textBoxDomain
            // 
            this.textBoxDomain.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.textBoxDomain.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.textBoxDomain.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            resources.ApplyResources(this.textBoxDomain, "textBoxDomain");
            this.textBoxDomain.Name = "textBoxDomain";
            this.textBoxDomain.TextChanged += new System.EventHandler(this.textBoxDomain_TextChanged);
            // 
            // label5
            // 
            this.label5.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOk
            // 
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // UserDlg
            // 
            this.AcceptButton = this.buttonOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.textBoxDomain);
            this.Controls.Add(this.labelDomain);
            this.Controls.Add(this.textBoxUsername);
            this.Controls.Add(this.labelUsername);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UserDlg";
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.UserDlg_HelpButtonClicked);
            this.Load += new System.EventHandler(this.UserDlg_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.UserDlg_HelpRequested);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

	}
}
