namespace Sysavik.NetViewer.Plugins.WMI
{
	partial class DriveFreeSpacePluginEditor
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.CheckBox cbDrives;
		private System.Windows.Forms.TextBox edDrives;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.cbDrives = new System.Windows.Forms.CheckBox();
			this.edDrives = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// cbDrives
			// 
			this.cbDrives.AutoSize = true;
			this.cbDrives.Location = new System.Drawing.Point(3, 3);
			this.cbDrives.Name = "cbDrives";
			this.cbDrives.Size = new System.Drawing.Size(253, 17);
			this.cbDrives.TabIndex = 0;
			this.cbDrives.Text = "Gather information only from the following drives:";
			this.cbDrives.UseVisualStyleBackColor = true;
			this.cbDrives.CheckedChanged += new System.EventHandler(this.cbDrives_CheckedChanged);
			// 
			// edDrives
			// 
			this.edDrives.Enabled = false;
			this.edDrives.Location = new System.Drawing.Point(118, 26);
			this.edDrives.Name = "edDrives";
			this.edDrives.Size = new System.Drawing.Size(320, 20);
			this.edDrives.TabIndex = 1;
			this.edDrives.Text = "C: D:";
			// 
			// DriveFreeSpacePluginEditor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.edDrives);
			this.Controls.Add(this.cbDrives);
			this.Name = "DriveFreeSpacePluginEditor";
			this.Size = new System.Drawing.Size(441, 49);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
