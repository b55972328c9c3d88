/*
 * Runs a Windows Forms test window that signs in to the video service through a shared
 * NicoServiceClient, downloads a video and its comments into a chosen folder, and saves the
 * comments as an XML file. Each button handler locks the relevant controls and starts one
 * asynchronous request. The service's completion events, raised through this form, then unlock the
 * controls or chain the next request: a video download leads to a comment fetch, and in
 * comment-only mode a video-info request leads to one. The fields _maxDownload, _videoTitle and
 * _oldComment carry state between these handlers. They split the progress bar into a video span
 * and a comment span, name the XML file, and mark where the add-comments fetch continues from.
 * Settings are read from an XML file in the constructor and written back when the form closes.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Media;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;

using WebServiceClient;
using WebServiceClient.Collections;
using WebServiceClient.NicoVideo;

namespace Test
{
	/// <summary>
	/// The download group starts disabled and is enabled only after a login or a browser
	/// login-state check reports LoggedIn.
	/// </summary>
	public class frmTest : Form
	{
		private IContainer components;
		private Label lblVideoId;
		private TextBox txtVideoId;
		private TextBox txtFolder;
		private Label lblFolder;
		private Button btnFolder;
		private ProgressBar progressBar;
		private Label lblComment;
		private NumericUpDown numComment;
		private Button btnDownload;
		private Button btnCancel;
		private Label lblTitle;
		private CheckBox chkCommentOnly;
		private Label lblEmail;
		private TextBox txtEmail;
		private GroupBox groupLogin;
		private Label lblPassword;
		private TextBox txtPassword;
		private SplitContainer splitContainer1;
		private Button btnLogin;
		private Button btnGetLoginState;
		private GroupBox groupDownload;
		private Button btnComment;
		private Panel panelDownload;
		private PropertyGrid propInfo;
		private CheckBox chkInfo;
		private TableLayoutPanel tableLayoutPanel1;
		private TableLayoutPanel tableLayoutPanel2;
		private DateTimePicker dateComment;
		private Label lblDate2;
		private Label lblDate1;

		/// <summary>
		/// Taken from NicoServiceClient.Instance and configured once in the constructor; every
		/// request in this form goes through it.
		/// </summary>
		private NicoServiceClient _nicoService;
		/// <summary>
		/// One object is reused for the property grid and overwritten by each progress or
		/// completion handler that fills it.
		/// </summary>
		private PropertyInfo _propertyInfo;
		/// <summary>
		/// Boundary on the 0..10000 progress bar between the video span and the comment span; each
		/// start button recomputes it from the requested comment count.
		/// </summary>
		private int _maxDownload;
		/// <summary>
		/// Base name of the comment XML file. It is set before the download and info paths request
		/// comments; btnComment_Click does not set it, so an add-comments fetch reuses the previous
		/// name and merges into the same file.
		/// </summary>
		private string _videoTitle;
		private string _configPath;
		/// <summary>
		/// Earliest comment date of the last saved thread; DateTime.MinValue means there is nothing
		/// to continue from.
		/// </summary>
		private DateTime _oldComment;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout. The progress bar runs to 10000, and the comment count is an up-down
		/// with the default minimum of 0, maximum 30000, step 100 and initial value 1000. The
		/// download group, the three action buttons and the date picker all start disabled.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblVideoId = new Label();
			this.txtVideoId = new TextBox();
			this.txtFolder = new TextBox();
			this.lblFolder = new Label();
			this.btnFolder = new Button();
			this.progressBar = new ProgressBar();
			this.lblComment = new Label();
			this.numComment = new NumericUpDown();
			this.btnDownload = new Button();
			this.btnCancel = new Button();
			this.chkCommentOnly = new CheckBox();
			this.lblTitle = new Label();
			this.lblEmail = new Label();
			this.txtEmail = new TextBox();
			this.groupLogin = new GroupBox();
			this.tableLayoutPanel2 = new TableLayoutPanel();
			this.btnLogin = new Button();
			this.btnGetLoginState = new Button();
			this.splitContainer1 = new SplitContainer();
			this.txtPassword = new TextBox();
			this.lblPassword = new Label();
			this.groupDownload = new GroupBox();
			this.tableLayoutPanel1 = new TableLayoutPanel();
			this.btnComment = new Button();
			this.panelDownload = new Panel();
			this.lblDate2 = new Label();
			this.dateComment = new DateTimePicker();
			this.propInfo = new PropertyGrid();
			this.chkInfo = new CheckBox();
			this.lblDate1 = new Label();
			((ISupportInitialize)(this.numComment)).BeginInit();
			this.groupLogin.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.groupDownload.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.panelDownload.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblVideoId
			// 
			this.lblVideoId.AutoSize = true;
			this.lblVideoId.Location = new Point(3, 32);
			this.lblVideoId.Name = "lblVideoId";
			this.lblVideoId.Size = new Size(46, 12);
			this.lblVideoId.TabIndex = 3;
			this.lblVideoId.Text = "動画ID：";
			// 
			// txtVideoId
			// 
			this.txtVideoId.Location = new Point(53, 29);
			this.txtVideoId.Name = "txtVideoId";
			this.txtVideoId.Size = new Size(76, 19);
			this.txtVideoId.TabIndex = 4;
			this.txtVideoId.TextChanged += new EventHandler(this.txtVideoId_TextChanged);
			// 
			// txtFolder
			// 
			this.txtFolder.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.txtFolder.Location = new Point(53, 3);
			this.txtFolder.Name = "txtFolder";
			this.txtFolder.Size = new Size(251, 19);
			this.txtFolder.TabIndex = 1;
			// 
			// lblFolder
			// 
			this.lblFolder.AutoSize = true;
			this.lblFolder.Location = new Point(2, 6);
			this.lblFolder.Name = "lblFolder";
			this.lblFolder.Size = new Size(47, 12);
			this.lblFolder.TabIndex = 0;
			this.lblFolder.Text = "保存先：";
			// 
			// btnFolder
			// 
			this.btnFolder.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnFolder.Location = new Point(310, 1);
			this.btnFolder.Name = "btnFolder";
			this.btnFolder.Size = new Size(52, 22);
			this.btnFolder.TabIndex = 2;
			this.btnFolder.Text = "参照...";
			this.btnFolder.UseVisualStyleBackColor = true;
			this.btnFolder.Click += new EventHandler(this.btnFolder_Click);
			// 
			// progressBar
			// 
			this.progressBar.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.progressBar.Location = new Point(12, 110);
			this.progressBar.Maximum = 10000;
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new Size(360, 16);
			this.progressBar.Style = ProgressBarStyle.Continuous;
			this.progressBar.TabIndex = 2;
			// 
			// lblComment
			// 
			this.lblComment.AutoSize = true;
			this.lblComment.Location = new Point(152, 32);
			this.lblComment.Name = "lblComment";
			this.lblComment.Size = new Size(56, 12);
			this.lblComment.TabIndex = 5;
			this.lblComment.Text = "コメント数：";
			// 
			// numComment
			// 
			this.numComment.Increment = new decimal(new int[] { 100, 0, 0, 0 });
			this.numComment.Location = new Point(212, 29);
			this.numComment.Maximum = new decimal(new int[] { 30000, 0, 0, 0 });
			this.numComment.Name = "numComment";
			this.numComment.Size = new Size(58, 19);
			this.numComment.TabIndex = 6;
			this.numComment.TextAlign = HorizontalAlignment.Right;
			this.numComment.Value = new decimal(new int[] { 1000, 0, 0, 0 });
			// 
			// btnDownload
			// 
			this.btnDownload.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.btnDownload.Enabled = false;
			this.btnDownload.Location = new Point(61, 3);
			this.btnDownload.Name = "btnDownload";
			this.btnDownload.Size = new Size(74, 24);
			this.btnDownload.TabIndex = 3;
			this.btnDownload.Text = "DL 開始";
			this.btnDownload.UseVisualStyleBackColor = true;
			this.btnDownload.Click += new EventHandler(this.btnDownload_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.btnCancel.Enabled = false;
			this.btnCancel.Location = new Point(221, 3);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(74, 24);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "キャンセル";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
			// 
			// chkCommentOnly
			// 
			this.chkCommentOnly.AutoSize = true;
			this.chkCommentOnly.Location = new Point(53, 53);
			this.chkCommentOnly.Name = "chkCommentOnly";
			this.chkCommentOnly.Size = new Size(102, 16);
			this.chkCommentOnly.TabIndex = 8;
			this.chkCommentOnly.Text = "コメントのみ取得";
			this.chkCommentOnly.UseVisualStyleBackColor = true;
			this.chkCommentOnly.CheckedChanged += new EventHandler(this.chkCommentOnly_CheckedChanged);
			// 
			// lblTitle
			// 
			this.lblTitle.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.lblTitle.AutoEllipsis = true;
			this.lblTitle.Location = new Point(12, 94);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new Size(360, 14);
			this.lblTitle.TabIndex = 1;
			this.lblTitle.Text = "-";
			// 
			// lblEmail
			// 
			this.lblEmail.AutoSize = true;
			this.lblEmail.Location = new Point(5, 6);
			this.lblEmail.Name = "lblEmail";
			this.lblEmail.Size = new Size(44, 12);
			this.lblEmail.TabIndex = 0;
			this.lblEmail.Text = "E-MAIL";
			// 
			// txtEmail
			// 
			this.txtEmail.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.txtEmail.Location = new Point(56, 3);
			this.txtEmail.Name = "txtEmail";
			this.txtEmail.Size = new Size(120, 19);
			this.txtEmail.TabIndex = 1;
			// 
			// groupLogin
			// 
			this.groupLogin.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.groupLogin.Controls.Add(this.tableLayoutPanel2);
			this.groupLogin.Controls.Add(this.splitContainer1);
			this.groupLogin.Location = new Point(4, 8);
			this.groupLogin.Name = "groupLogin";
			this.groupLogin.Size = new Size(383, 78);
			this.groupLogin.TabIndex = 0;
			this.groupLogin.TabStop = false;
			this.groupLogin.Text = "ログイン";
			// 
			// tableLayoutPanel2
			// 
			this.tableLayoutPanel2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.tableLayoutPanel2.ColumnCount = 4;
			this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 106F));
			this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80F));
			this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			this.tableLayoutPanel2.Controls.Add(this.btnLogin, 2, 0);
			this.tableLayoutPanel2.Controls.Add(this.btnGetLoginState, 1, 0);
			this.tableLayoutPanel2.Location = new Point(12, 43);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			this.tableLayoutPanel2.RowCount = 1;
			this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel2.Size = new Size(356, 30);
			this.tableLayoutPanel2.TabIndex = 4;
			// 
			// btnLogin
			// 
			this.btnLogin.Location = new Point(194, 3);
			this.btnLogin.Name = "btnLogin";
			this.btnLogin.Size = new Size(70, 24);
			this.btnLogin.TabIndex = 2;
			this.btnLogin.Text = "ログイン";
			this.btnLogin.UseVisualStyleBackColor = true;
			this.btnLogin.Click += new EventHandler(this.btnLogin_Click);
			// 
			// btnGetLoginState
			// 
			this.btnGetLoginState.Location = new Point(88, 3);
			this.btnGetLoginState.Name = "btnGetLoginState";
			this.btnGetLoginState.Size = new Size(100, 24);
			this.btnGetLoginState.TabIndex = 1;
			this.btnGetLoginState.Text = "ブラウザから取得";
			this.btnGetLoginState.UseVisualStyleBackColor = true;
			this.btnGetLoginState.Click += new EventHandler(this.btnGetLoginState_Click);
			// 
			// splitContainer1
			// 
			this.splitContainer1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.splitContainer1.IsSplitterFixed = true;
			this.splitContainer1.Location = new Point(8, 16);
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Panel1.Controls.Add(this.txtEmail);
			this.splitContainer1.Panel1.Controls.Add(this.lblEmail);
			this.splitContainer1.Panel2.Controls.Add(this.txtPassword);
			this.splitContainer1.Panel2.Controls.Add(this.lblPassword);
			this.splitContainer1.Size = new Size(364, 26);
			this.splitContainer1.SplitterDistance = 176;
			this.splitContainer1.TabIndex = 0;
			// 
			// txtPassword
			// 
			this.txtPassword.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.txtPassword.Location = new Point(44, 3);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new Size(137, 19);
			this.txtPassword.TabIndex = 1;
			// 
			// lblPassword
			// 
			this.lblPassword.AutoSize = true;
			this.lblPassword.Location = new Point(4, 7);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Size = new Size(34, 12);
			this.lblPassword.TabIndex = 0;
			this.lblPassword.Text = "PASS";
			// 
			// groupDownload
			// 
			this.groupDownload.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.groupDownload.Controls.Add(this.tableLayoutPanel1);
			this.groupDownload.Controls.Add(this.panelDownload);
			this.groupDownload.Controls.Add(this.lblTitle);
			this.groupDownload.Controls.Add(this.progressBar);
			this.groupDownload.Enabled = false;
			this.groupDownload.Location = new Point(4, 101);
			this.groupDownload.Name = "groupDownload";
			this.groupDownload.Size = new Size(383, 164);
			this.groupDownload.TabIndex = 1;
			this.groupDownload.TabStop = false;
			this.groupDownload.Text = "ダウンロード";
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.tableLayoutPanel1.ColumnCount = 5;
			this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80F));
			this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80F));
			this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80F));
			this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			this.tableLayoutPanel1.Controls.Add(this.btnDownload, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.btnCancel, 3, 0);
			this.tableLayoutPanel1.Controls.Add(this.btnComment, 2, 0);
			this.tableLayoutPanel1.Location = new Point(12, 131);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 1;
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel1.Size = new Size(356, 30);
			this.tableLayoutPanel1.TabIndex = 4;
			// 
			// btnComment
			// 
			this.btnComment.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.btnComment.Enabled = false;
			this.btnComment.Location = new Point(141, 3);
			this.btnComment.Name = "btnComment";
			this.btnComment.Size = new Size(74, 24);
			this.btnComment.TabIndex = 4;
			this.btnComment.Text = "コメ追加 DL";
			this.btnComment.UseVisualStyleBackColor = true;
			this.btnComment.Click += new EventHandler(this.btnComment_Click);
			// 
			// panelDownload
			// 
			this.panelDownload.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.panelDownload.Controls.Add(this.lblDate1);
			this.panelDownload.Controls.Add(this.lblDate2);
			this.panelDownload.Controls.Add(this.dateComment);
			this.panelDownload.Controls.Add(this.txtFolder);
			this.panelDownload.Controls.Add(this.chkCommentOnly);
			this.panelDownload.Controls.Add(this.numComment);
			this.panelDownload.Controls.Add(this.lblFolder);
			this.panelDownload.Controls.Add(this.txtVideoId);
			this.panelDownload.Controls.Add(this.lblComment);
			this.panelDownload.Controls.Add(this.btnFolder);
			this.panelDownload.Controls.Add(this.lblVideoId);
			this.panelDownload.Location = new Point(8, 16);
			this.panelDownload.Name = "panelDownload";
			this.panelDownload.Size = new Size(364, 74);
			this.panelDownload.TabIndex = 0;
			// 
			// lblDate2
			// 
			this.lblDate2.AutoSize = true;
			this.lblDate2.Location = new Point(298, 55);
			this.lblDate2.Name = "lblDate2";
			this.lblDate2.Size = new Size(29, 12);
			this.lblDate2.TabIndex = 9;
			this.lblDate2.Text = "以前";
			// 
			// dateComment
			// 
			this.dateComment.Enabled = false;
			this.dateComment.Format = DateTimePickerFormat.Custom;
			this.dateComment.Location = new Point(212, 52);
			this.dateComment.Name = "dateComment";
			this.dateComment.Size = new Size(84, 19);
			this.dateComment.TabIndex = 7;
			this.dateComment.Value = new DateTime(2009, 4, 24, 5, 17, 24, 275);
			// 
			// propInfo
			// 
			this.propInfo.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.propInfo.HelpVisible = false;
			this.propInfo.Location = new Point(3, 297);
			this.propInfo.Name = "propInfo";
			this.propInfo.Size = new Size(383, 246);
			this.propInfo.TabIndex = 3;
			this.propInfo.ToolbarVisible = false;
			// 
			// chkInfo
			// 
			this.chkInfo.Appearance = Appearance.Button;
			this.chkInfo.AutoSize = true;
			this.chkInfo.Checked = true;
			this.chkInfo.CheckState = CheckState.Checked;
			this.chkInfo.FlatStyle = FlatStyle.System;
			this.chkInfo.Font = new Font("MS UI Gothic", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
			this.chkInfo.Location = new Point(3, 272);
			this.chkInfo.Margin = new Padding(0);
			this.chkInfo.Name = "chkInfo";
			this.chkInfo.Padding = new Padding(5);
			this.chkInfo.Size = new Size(91, 22);
			this.chkInfo.TabIndex = 2;
			this.chkInfo.Text = "＋ デバッグ情報";
			this.chkInfo.TextAlign = ContentAlignment.MiddleCenter;
			this.chkInfo.UseVisualStyleBackColor = true;
			this.chkInfo.CheckedChanged += new EventHandler(this.chkInfo_CheckedChanged);
			// 
			// lblDate1
			// 
			this.lblDate1.AutoSize = true;
			this.lblDate1.Location = new Point(161, 55);
			this.lblDate1.Name = "lblDate1";
			this.lblDate1.Size = new Size(47, 12);
			this.lblDate1.TabIndex = 10;
			this.lblDate1.Text = "投稿日：";
			// 
			// frmTest
			// 
			this.AutoScaleDimensions = new SizeF(6F, 12F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(390, 546);
			this.Controls.Add(this.chkInfo);
			this.Controls.Add(this.propInfo);
			this.Controls.Add(this.groupDownload);
			this.Controls.Add(this.groupLogin);
			this.MaximizeBox = false;
			this.MinimumSize = new Size(398, 298);
			this.Name = "frmTest";
			this.StartPosition = FormStartPosition.Manual;
			this.Text = "ダウンロードテスト ";
			this.FormClosed += new FormClosedEventHandler(this.frmTest_FormClosed);
			((ISupportInitialize)(this.numComment)).EndInit();
			this.groupLogin.ResumeLayout(false);
			this.tableLayoutPanel2.ResumeLayout(false);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel1.PerformLayout();
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.Panel2.PerformLayout();
			this.splitContainer1.ResumeLayout(false);
			this.groupDownload.ResumeLayout(false);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.panelDownload.ResumeLayout(false);
			this.panelDownload.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		public frmTest()
		{
			// Controls must exist before the settings below are applied to them and before chkInfo
			// is toggled.
			this.InitializeComponent();

			_nicoService = NicoServiceClient.Instance;
			// Events are raised through this form, so the handlers below can touch controls
			// directly.
			_nicoService.Invoker = this;
			// Only one request runs at a time, with waits between tasks and between requests.
			// Video-info tasks get a longer 3000 ms wait.
			_nicoService.MaxExecution = 1;
			_nicoService.SetTaskExecution(NicoRequestType.VideoInfo, 1);
			_nicoService.SetTaskWaitTimeAll(1000);
			_nicoService.SetTaskWaitTime(NicoRequestType.VideoInfo, 3000);
			_nicoService.SetRequestWaitTimeAll(250);
			_nicoService.Interval = 100;
			// Every service event used by this form is wired here; each handler runs on the UI
			// thread because Invoker is this form.
			_nicoService.TaskException += new WebClientBase.AsyncWebExceptionDelegate(this._nico_TaskException);
			_nicoService.LoginStateCompleted += new NicoServiceClient.LoginStateCompletedDelegate(this._nico_LoginStateCompleted);
			_nicoService.LoginCompleted += new NicoServiceClient.LoginCompletedDelegate(this._nico_LoginCompleted);
			_nicoService.AllVideoInfoCompleted += new NicoServiceClient.AllVideoInfoCompletedDelegate(this._nico_AllVideoInfoCompleted);
			_nicoService.GetCommentProgress += new NicoServiceClient.GetCommentProgressDelegate(this._nico_GetCommentProgress);
			_nicoService.GetCommentCompleted += new NicoServiceClient.GetCommentCompletedDelegate(this._nico_GetCommentCompleted);
			_nicoService.DownloadVideoBegin += new NicoServiceClient.DownloadVideoBeginDelegate(this._nico_DownloadVideoBegin);
			_nicoService.DownloadVideoProgress += new NicoServiceClient.DownloadVideoProgressDelegate(this._nico_DownloadVideoProgress);
			_nicoService.DownloadVideoCompleted += new NicoServiceClient.DownloadVideoCompletedDelegate(this._nico_DownloadVideoCompleted);
			_propertyInfo = new PropertyInfo();

			Assembly assembly = Assembly.GetExecutingAssembly();
			// Settings live next to the executable, in a file named after it with a .dat
			// extension, for example Test.exe to Test.dat.
			_configPath = Path.Combine(
				Path.GetDirectoryName(assembly.Location),
				Path.GetFileNameWithoutExtension(assembly.Location) + ".dat"
			);
			// The version string is appended to the designer title, which ends in a space for this
			// purpose.
			FileVersionInfo info = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
			this.Text += info.ProductVersion;

			// If the settings file is missing or cannot be read, defaults are used instead. The
			// finally block applies whichever object resulted. Any exception from those
			// assignments, such as a stored Comments value outside the up-down range, is not
			// caught.
			ApplicationSettings settings = null;
			try
			{
				settings = SerializeHelper.XmlDeserialize<ApplicationSettings>(_configPath, Encoding.Unicode, true);
			}
			catch
			{
				settings = new ApplicationSettings();
			}
			finally
			{
				this.Left = settings.PositonX;
				this.Top = settings.PositonY;
				txtEmail.Text = settings.Email;
				txtFolder.Text = settings.Folder;
				txtVideoId.Text = settings.VideoId;
				numComment.Value = settings.Comments;
			}
			// The designer starts with Checked set to true, so setting it false here raises
			// CheckedChanged. That handler collapses the window and stores the full height in
			// _formHeight, to be restored when the box is checked again.
			chkInfo.Checked = false;
		}

		/// <summary>
		/// The constructor's unchecking of chkInfo stores the current height here before this value
		/// is ever read.
		/// </summary>
		private int _formHeight = 556;

		/// <summary>
		/// A new settings object is built from the current controls rather than from the one loaded
		/// at startup. The password box is not part of it.
		/// </summary>
		private void frmTest_FormClosed(object sender, FormClosedEventArgs e)
		{
			ApplicationSettings settings = new ApplicationSettings();
			settings.PositonX = this.Left;
			settings.PositonY = this.Top;
			settings.Email = txtEmail.Text;
			settings.Folder = txtFolder.Text;
			settings.VideoId = txtVideoId.Text;
			settings.Comments = numComment.Value;

			// This is written on every close. A failure here is not caught.
			SerializeHelper.XmlSerialize(settings, _configPath, Encoding.Unicode, true);
		}

		/// <summary>
		/// Round-trips through SerializeHelper using the XML element names below. Email is left
		/// null by the constructor, so a first run writes it as a nil element.
		/// </summary>
		[Serializable]
		[XmlRootAttribute("ApplicationSettings")]
		public sealed class ApplicationSettings
		{
			private int _positonX;
			private int _positonY;
			private string _email;
			private string _folder;
			private string _videoId;
			private decimal _comments;

			public ApplicationSettings()
			{
				// The default position centers the 390x546 client area horizontally on the primary
				// screen's working area (390 / 2 = 195). The vertical offset of 85 is smaller than
				// half the height, so the window sits lower than true center.
				_positonX = Screen.PrimaryScreen.WorkingArea.Width / 2 - 195;
				_positonY = Screen.PrimaryScreen.WorkingArea.Height / 2 - 85;
				_folder = "";
				_videoId = "";
				_comments = 1000;
			}

			/// <summary>
			/// The element names are what existing settings files contain; renaming one makes those
			/// files fail to load, and the constructor's catch then falls back to defaults.
			/// </summary>
			[XmlElement("positon_x", typeof(int), IsNullable = false)]
			public int PositonX
			{
				get { return _positonX; }
				set { _positonX = value; }
			}
			[XmlElement("positon_y", typeof(int), IsNullable = false)]
			public int PositonY
			{
				get { return _positonY; }
				set { _positonY = value; }
			}
			[XmlElement("email", typeof(string), IsNullable = true)]
			public string Email
			{
				get { return _email; }
				set { _email = value; }
			}
			[XmlElement("folder", typeof(string), IsNullable = true)]
			public string Folder
			{
				get { return _folder; }
				set { _folder = value; }
			}
			[XmlElement("video_id", typeof(string), IsNullable = true)]
			public string VideoId
			{
				get { return _videoId; }
				set { _videoId = value; }
			}
			[XmlElement("comments", typeof(decimal), IsNullable = false)]
			public decimal Comments
			{
				get { return _comments; }
				set { _comments = value; }
			}
		}

		/// <summary>
		/// Read-only snapshot shown in the property grid. Getters only, so the grid displays the
		/// values without allowing edits.
		/// </summary>
		private class PropertyInfo
		{
			protected DateTime _accessTime;
			protected NicoDeletedStatus _deleted;
			protected string _title;
			protected string _description;
			protected string _type;
			protected TimeSpan _length;
			protected DateTime _firstRetrieve;
			protected string _lastResBody;
			protected bool _isPremium;
			protected bool _isEconomy;
			protected long _view;
			protected long _comment;
			protected long _mylist;
			protected long _size;
			protected long _download;

			public PropertyInfo() { }

			public DateTime AccessTime
			{
				get { return _accessTime; }
			}
			public NicoDeletedStatus Deleted
			{
				get { return _deleted; }
			}
			public string Title
			{
				get { return _title; }
			}
			public string Description
			{
				get { return _description; }
			}
			public string Type
			{
				get { return _type; }
			}
			public TimeSpan Length
			{
				get { return _length; }
			}
			public DateTime FirstRetrieve
			{
				get { return _firstRetrieve; }
			}
			public string LastResBody
			{
				get { return _lastResBody; }
			}
			public bool IsPremium
			{
				get { return _isPremium; }
			}
			public bool IsEconomy
			{
				get { return _isEconomy; }
			}
			public long View
			{
				get { return _view; }
			}
			public long Comment
			{
				get { return _comment; }
			}
			public long Mylist
			{
				get { return _mylist; }
			}
			public long Size
			{
				get { return _size; }
			}
			public long Download
			{
				get { return _download; }
			}

			/// <summary>
			/// Copies the video details plus the byte counts Size and Download from a download
			/// event.
			/// </summary>
			public void SetDownloadVideoInfo(DownloadVideoContents contents)
			{
				_accessTime = contents.VideoInfo.AccessTime;
				_deleted = contents.VideoInfo.Deleted;
				_title = contents.VideoInfo.Title;
				_description = contents.VideoInfo.Description;
				_type = contents.VideoInfo.Type;
				_length = contents.VideoInfo.Length;
				_firstRetrieve = contents.VideoInfo.FirstRetrieve;
				_lastResBody = contents.VideoInfo.LastResBody;
				_isPremium = contents.VideoInfo.IsPremium;
				_isEconomy = contents.VideoInfo.IsEconomy;
				_view = contents.VideoInfo.ViewCount;
				_comment = contents.VideoInfo.CommentCount;
				_mylist = contents.VideoInfo.MylistCount;
				_size = contents.Size;
				_download = contents.Download;
			}
			/// <summary>
			/// The info-only path has no file, so Size and Download are zeroed to avoid showing
			/// figures left over from an earlier download.
			/// </summary>
			public void SetAllVideoInfo(AllVideoInfoContents contents)
			{
				_accessTime = contents.AccessTime;
				_deleted = contents.Deleted;
				_title = contents.Title;
				_description = contents.Description;
				_type = contents.Type;
				_length = contents.Length;
				_firstRetrieve = contents.FirstRetrieve;
				_lastResBody = contents.LastResBody;
				_isPremium = contents.IsPremium;
				_isEconomy = contents.IsEconomy;
				_view = contents.ViewCount;
				_comment = contents.CommentCount;
				_mylist = contents.MylistCount;
				_size = 0;
				_download = 0;
			}
		}

		/// <summary>
		/// The login group stays disabled until _nico_LoginStateCompleted re-enables it, whatever
		/// the result.
		/// </summary>
		private void btnGetLoginState_Click(object sender, EventArgs e)
		{
			groupLogin.Enabled = false;
			_nicoService.LoginStateAsync(null);
		}

		/// <summary>
		/// Same locking as the browser check; _nico_LoginCompleted re-enables the group.
		/// </summary>
		private void btnLogin_Click(object sender, EventArgs e)
		{
			groupLogin.Enabled = false;
			_nicoService.LoginAsync(txtEmail.Text, txtPassword.Text, null);
		}

		/// <summary>
		/// btnDownload is enabled only when both the folder and the video ID are non-empty.
		/// txtFolder has no TextChanged handler, so typing a folder by hand does not update the
		/// button.
		/// </summary>
		private void btnFolder_Click(object sender, EventArgs e)
		{
			FolderBrowserDialog dialog = new FolderBrowserDialog();
			DialogResult result = dialog.ShowDialog();
			if (result == DialogResult.OK)
			{
				txtFolder.Text = dialog.SelectedPath;
				btnDownload.Enabled =
					txtFolder.Text.Length > 0 && txtVideoId.Text.Length > 0;
			}
		}

		/// <summary>
		/// Same rule as in btnFolder_Click, recomputed on each edit of the video ID.
		/// </summary>
		private void txtVideoId_TextChanged(object sender, EventArgs e)
		{
			btnDownload.Enabled =
				txtFolder.Text.Length > 0 && txtVideoId.Text.Length > 0;
		}

		/// <summary>
		/// The date is used only on the comment-only path, where it is passed to GetCommentAsync in
		/// _nico_AllVideoInfoCompleted.
		/// </summary>
		private void chkCommentOnly_CheckedChanged(object sender, EventArgs e)
		{
			dateComment.Enabled = chkCommentOnly.Checked;
		}

		/// <summary>
		/// Locks every input except Cancel. Controls are unlocked again only in the completion
		/// handler that ends the chain.
		/// </summary>
		private void btnDownload_Click(object sender, EventArgs e)
		{
			groupLogin.Enabled = false;
			panelDownload.Enabled = false;
			btnDownload.Enabled = false;
			btnComment.Enabled = false;
			btnCancel.Enabled = true;
			lblTitle.Text = "動画ID：" + txtVideoId.Text;
			// A fresh download resets the earliest-comment marker, so the add-comments button
			// stays disabled until a comment fetch succeeds.
			_oldComment = DateTime.MinValue;

			if (!chkCommentOnly.Checked)
			{
				// The file name is a template string handed to DownloadVideoAsync; this form does
				// not replace the angle-bracket parts itself.
				string path = txtFolder.Text + @"\<TITLE>(<ID>).<EXT>";

				// The bar runs 0..10000 and is split into two spans: video bytes fill
				// 0.._maxDownload, and comments fill the rest at one step per five comments. With
				// 1000 comments requested, 10000 - 200 = 9800 is the video span and 200 steps are
				// left for comments. With the maximum of 30000 comments, the video span shrinks to
				// 4000.
				_maxDownload = progressBar.Maximum - (int)(numComment.Value / 5);
				progressBar.Value = 0;
				_nicoService.DownloadVideoAsync(txtVideoId.Text, path, false, true, true, null);
			}
			else
			{
				_maxDownload = progressBar.Maximum - (int)(numComment.Value / 5);
				// Comment-only mode skips the video, so the bar starts at the boundary and only
				// the comment span moves.
				progressBar.Value = _maxDownload;
				_nicoService.AllVideoInfoAsync(txtVideoId.Text, null);
			}
		}

		/// <summary>
		/// Continues from _oldComment instead of MinValue and starts the bar at the comment span.
		/// As in the other comment requests, the count is passed negated: 1000 becomes -1000.
		/// </summary>
		private void btnComment_Click(object sender, EventArgs e)
		{
			groupLogin.Enabled = false;
			panelDownload.Enabled = false;
			btnDownload.Enabled = false;
			btnComment.Enabled = false;
			btnCancel.Enabled = true;

			_maxDownload = progressBar.Maximum - (int)(numComment.Value / 5);
			progressBar.Value = _maxDownload;

			_nicoService.GetCommentAsync(
				txtVideoId.Text,
				_oldComment,
				(int)(-numComment.Value),
				null
			);
		}

		/// <summary>
		/// Controls are restored immediately instead of waiting for the cancelled completion
		/// events. btnComment is left as it was.
		/// </summary>
		private void btnCancel_Click(object sender, EventArgs e)
		{
			groupLogin.Enabled = true;
			panelDownload.Enabled = true;
			btnDownload.Enabled = true;
			btnCancel.Enabled = false;
			_nicoService.CancelAll();
		}

		/// <summary>
		/// Toggles the debug grid by resizing the form. Collapsed, the height is pinned to 324.
		/// Expanded, it may range from 420 to 570.
		/// </summary>
		private void chkInfo_CheckedChanged(object sender, EventArgs e)
		{
			if (!chkInfo.Checked)
			{
				chkInfo.Text = "＋ デバッグ情報";
				// The expanded height is saved before collapsing, so that re-expanding restores
				// the user's size.
				_formHeight = this.Height;
				this.Height = 324;
				this.MaximumSize = new Size(600, 324);
				this.MinimumSize = new Size(398, 324);
				propInfo.Visible = false;
			}
			else
			{
				chkInfo.Text = "－ デバッグ情報";
				this.MaximumSize = new Size(600, 570);
				this.MinimumSize = new Size(398, 420);
				this.Height = _formHeight;
				propInfo.Visible = true;
			}
		}

		private void _nico_TaskException(AsyncWebRequest sender, AsyncWebExceptionEventArgs args)
		{
		}

		/// <summary>
		/// Cancelled, failed and not-logged-in results each show a message; only a logged-in result
		/// unlocks downloading.
		/// </summary>
		private void _nico_LoginStateCompleted(AsyncHttpRequest sender, LoginStateCompletedEventArgs e)
		{
			groupLogin.Enabled = true;
			if (sender.Cancelled)
				MessageBox.Show("キャンセルされました", "ブラウザから取得");
			else if (sender.Error != null)
				MessageBox.Show(sender.Error.Message);
			else if (e.Contents.LoggedIn)
			{
				groupDownload.Enabled = true;
				btnDownload.Enabled =
					txtFolder.Text.Length > 0 && txtVideoId.Text.Length > 0;
			}
			else
				MessageBox.Show("ログインしていません", "ブラウザから取得");
		}

		/// <summary>
		/// Same decision order as the browser check, with messages titled for the login button.
		/// </summary>
		private void _nico_LoginCompleted(AsyncHttpRequest sender, LoginCompletedEventArgs e)
		{
			groupLogin.Enabled = true;
			if (sender.Cancelled)
				MessageBox.Show("キャンセルされました", "ログイン");
			else if (sender.Error != null)
				MessageBox.Show(sender.Error.Message);
			else if (e.Contents.LoggedIn)
			{
				groupDownload.Enabled = true;
				btnDownload.Enabled =
					txtFolder.Text.Length > 0 && txtVideoId.Text.Length > 0;
			}
			else
				MessageBox.Show("ログイン出来ませんでした", "ログイン");
		}

		/// <summary>
		/// Runs before data is written, so the user can still decline to overwrite an existing
		/// file.
		/// </summary>
		private void _nico_DownloadVideoBegin(AsyncHttpRequest sender, DownloadVideoBeginEventArgs e)
		{
			lblTitle.Text = e.Contents.VideoInfo.Title;
			if (File.Exists(e.Contents.FullPath))
			{
				switch (MessageBox.Show(
					e.Contents.FileName + " はすでに存在します。上書きしますか？",
					"確認",
					MessageBoxButtons.OKCancel
				))
				{
				case DialogResult.OK:
					break;
				// Cancelling the request here leads to DownloadVideoCompleted with Cancelled set,
				// which restores the controls and beeps.
				case DialogResult.Cancel:
					sender.Cancel();
					break;
				}
			}
		}

		/// <summary>
		/// The product is computed in double so that a large byte count times _maxDownload cannot
		/// overflow a long. Example: 500 of 1000 bytes with _maxDownload 9800 gives 4900.
		/// </summary>
		private void _nico_DownloadVideoProgress(AsyncHttpRequest sender, DownloadVideoProgressEventArgs e)
		{
			progressBar.Value =
				(int)((double)e.Contents.Download * _maxDownload / e.Contents.Size);
			_propertyInfo.SetDownloadVideoInfo(e.Contents);
			propInfo.SelectedObject = _propertyInfo;
		}

		private void _nico_DownloadVideoCompleted(AsyncHttpRequest sender, DownloadVideoCompletedEventArgs e)
		{
			// The download finishes the whole job here when it was cancelled, or when it succeeded
			// and no comments are wanted. Otherwise it either reports the error or chains into the
			// comment request.
			if (sender.Cancelled || sender.Error == null && numComment.Value == 0)
			{
				groupLogin.Enabled = true;
				panelDownload.Enabled = true;
				btnDownload.Enabled = true;
				btnComment.Enabled = false;
				btnCancel.Enabled = false;
				progressBar.Value = 0;
				if (sender.Cancelled)
					SystemSounds.Beep.Play();
			}
			else
			{
				if (sender.Error != null)
				{
					MessageBox.Show(sender.Error.Message);
					groupLogin.Enabled = true;
					panelDownload.Enabled = true;
					btnDownload.Enabled = true;
					btnComment.Enabled = false;
					btnCancel.Enabled = false;
					progressBar.Value = 0;
					return;
				}

				// The XML file is named after the downloaded file's FileName.
				_propertyInfo.SetDownloadVideoInfo(e.Contents);
				propInfo.SelectedObject = _propertyInfo;
				_videoTitle = e.Contents.FileName;
				// The download path asks for comments from MinValue, unlike comment-only mode,
				// which passes the picked date.
				_nicoService.GetCommentAsync(
					txtVideoId.Text,
					DateTime.MinValue,
					(int)(-numComment.Value),
					null
				);
			}
		}

		private void _nico_AllVideoInfoCompleted(AsyncHttpRequest sender, AllVideoInfoCompletedEventArgs e)
		{
			// A failed or cancelled info request re-enables the inputs. A successful one leaves
			// them locked, because the comment request that follows owns them until
			// GetCommentCompleted fires.
			if (sender.Cancelled || sender.Error != null)
			{
				groupLogin.Enabled = true;
				panelDownload.Enabled = true;
				btnDownload.Enabled = true;
				btnCancel.Enabled = false;
			}

			if (!sender.Cancelled)
			{
				if (sender.Error != null)
				{
					MessageBox.Show(sender.Error.Message);
					progressBar.Value = 0;
					return;
				}

				_propertyInfo.SetAllVideoInfo(e.Contents);
				propInfo.SelectedObject = _propertyInfo;

				// Gives the XML file a name of the form Title(ID) when there is no downloaded file
				// to name it after.
				_videoTitle = e.Contents.Title + "(" + txtVideoId.Text + ")";
				_nicoService.GetCommentAsync(
					txtVideoId.Text,
					dateComment.Value,
					(int)(-numComment.Value),
					null
				);
			}
		}

		private void _nico_GetCommentProgress(AsyncHttpRequest sender, GetCommentProgressEventArgs e)
		{
			// Progress events can arrive after the form starts closing. Setting Value on a control
			// with no handle is skipped.
			if (progressBar.IsHandleCreated)
			{
				// This adds one step per five comments received on top of the video span. If more
				// comments come back than were requested, the value stops at Maximum.
				progressBar.Value = Math.Min(
					_maxDownload + e.Contents.Thread.CommentCount / 5, progressBar.Maximum);
			}
		}

		/// <summary>
		/// Ends every chain. The inputs are unlocked first, whatever the outcome.
		/// </summary>
		private void _nico_GetCommentCompleted(AsyncHttpRequest sender, GetCommentCompletedEventArgs e)
		{
			groupLogin.Enabled = true;
			panelDownload.Enabled = true;
			btnDownload.Enabled = true;
			btnCancel.Enabled = false;

			if (!sender.Cancelled)
			{
				if (sender.Error != null)
				{
					MessageBox.Show(sender.Error.Message);
					progressBar.Value = 0;
					_oldComment = DateTime.MinValue;
				}
				else
				{
					// The file name comes from _videoTitle, which is either the downloaded video
					// file name or "title(id)" in comment-only mode. Characters that are invalid
					// in file names are replaced first.
					string path = txtFolder.Text + @"\" + FileIOHelper.ReplaceInvalidFileNameChars(_videoTitle) + ".xml";
					NicoThread thread = e.Contents.Thread;
					// An existing XML file for this title is merged rather than overwritten, so
					// earlier comments are kept. The file is read back as UTF-8 without a BOM,
					// which is the same encoding used when saving it below.
					if (File.Exists(path))
					{
						thread.Merge(
							new NicoThread(path, new UTF8Encoding(false))
						);
					}

					// first holds an XML declaration and a comment carrying the video ID; last is
					// empty. Both are handed to SaveThreadXml along with the thread.
					string first = String.Format(
						"<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" +
						"<!-- BoonSutazioData={0} -->\n",
						e.Contents.VideoId
					);
					string last = "";
					// Merging can leave entries out of order, so comments and buttons are both
					// re-sorted by No before saving. The subtraction comparer assumes the No
					// values are far enough apart that the difference does not overflow.
					thread.SortComment((x, y) => x.Value.No - y.Value.No);
					thread.SortButton((x, y) => x.Value.No - y.Value.No);
					thread.SaveThreadXml(NicoThreadType.All, path, new UTF8Encoding(false), first, last);
					// This remembers the earliest comment date in the saved thread. The
					// add-comments button then fetches comments older than that date. If the
					// request fails, the date is reset to MinValue, and the end of this method then disables
					// that button.
					_oldComment = thread.GetFirstDate();

					SystemSounds.Beep.Play();
					// The bar is forced to full, since the comment count received may not reach
					// the span reserved for it.
					progressBar.Value = progressBar.Maximum;
				}
			}

			// The button is enabled only when a previous fetch recorded an earliest date to
			// continue from.
			btnComment.Enabled = _oldComment != DateTime.MinValue;
		}

	}
}
