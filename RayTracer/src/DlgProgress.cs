using System.Windows.Forms;

namespace RayTracer
{
	/// <summary>
	/// Shows how many rows FrmMain has traced or smoothed, out of all the rows.
	/// </summary>
	public class DlgProgress : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblText;
		private System.Windows.Forms.ProgressBar prgRows;

		public string DisplayText
		{
			set
			{
				lblText.Text = value;
			}
		}

		public DlgProgress(FrmMain frmMain)
		{
			InitializeComponent();
			frmMain.TraceUpdate += new ProgressUpdateHandler(this.frmMain_TraceUpdate);
		}

		private void InitializeComponent()
		{
			this.lblText = new System.Windows.Forms.Label();
			this.prgRows = new System.Windows.Forms.ProgressBar();
			this.SuspendLayout();
			// 
			// lblText
			// 
			this.lblText.Location = new System.Drawing.Point(8, 8);
			this.lblText.Size = new System.Drawing.Size(272, 16);
			// 
			// prgRows
			// 
			this.prgRows.Location = new System.Drawing.Point(8, 32);
			this.prgRows.Size = new System.Drawing.Size(272, 24);
			// 
			// DlgProgress
			// 
			this.ClientSize = new System.Drawing.Size(288, 64);
			this.Controls.Add(this.lblText);
			this.Controls.Add(this.prgRows);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Text = "Progress";
			this.ResumeLayout(false);
		}

		private void frmMain_TraceUpdate(object sender, UpdateEventArgs e)
		{
			prgRows.Maximum = e.Rows;
			prgRows.Value = e.CurrentRow + 1;
			// The trace runs on the form's own thread, so no paint message reaches this dialog
			// until it is done: repaint it now.
			Refresh();
		}
	}
}
