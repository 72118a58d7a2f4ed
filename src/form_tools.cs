/*
 * Shows the address and gateway the caller puts in set_ip and set_gw, and pings the gateway on
 * request. Load copies those values once, so they must be set before the form is shown.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Net.NetworkInformation;

namespace GUI
{
	public class form_tools : Form
	{
		private System.ComponentModel.IContainer components = null;
		private Label label1;
		private Label label2;
		private Label lbl_ip;
		private Label lbl_gw;
		private Button btn_ping;
		private Label lbl_ping;

		public string set_ip = "";
		public string set_gw = "";

		public form_tools()
		{
			InitializeComponent();
		}

		// show addresses
		private void form_tools_Load(object sender, EventArgs e)
		{
			lbl_ip.Text = set_ip;
			lbl_gw.Text = set_gw;
		}

		// ping gateway
		private void btn_ping_Click(object sender, EventArgs e)
		{
			Ping png = new Ping();
			// Send blocks the UI thread until a reply or the default timeout; the label shows the
			// reply status and the round-trip time.
			PingReply pr = png.Send(set_gw);
			lbl_ping.Text = "Reply from " + set_gw + ": " + pr.Status.ToString() + ", time " + pr.RoundtripTime.ToString() + " ms";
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
			this.label1 = new Label();
			this.label2 = new Label();
			this.lbl_ip = new Label();
			this.lbl_gw = new Label();
			this.btn_ping = new Button();
			this.lbl_ping = new Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new Point(24, 24);
			this.label1.Name = "label1";
			this.label1.Size = new Size(58, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "IP address";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new Point(24, 52);
			this.label2.Name = "label2";
			this.label2.Size = new Size(49, 13);
			this.label2.TabIndex = 1;
			this.label2.Text = "Gateway";
			// 
			// lbl_ip
			// 
			this.lbl_ip.AutoSize = true;
			this.lbl_ip.Location = new Point(110, 24);
			this.lbl_ip.Name = "lbl_ip";
			this.lbl_ip.Size = new Size(0, 13);
			this.lbl_ip.TabIndex = 2;
			// 
			// lbl_gw
			// 
			this.lbl_gw.AutoSize = true;
			this.lbl_gw.Location = new Point(110, 52);
			this.lbl_gw.Name = "lbl_gw";
			this.lbl_gw.Size = new Size(0, 13);
			this.lbl_gw.TabIndex = 3;
			// 
			// btn_ping
			// 
			this.btn_ping.Location = new Point(24, 82);
			this.btn_ping.Name = "btn_ping";
			this.btn_ping.Size = new Size(75, 23);
			this.btn_ping.TabIndex = 4;
			this.btn_ping.Text = "Ping";
			this.btn_ping.UseVisualStyleBackColor = true;
			this.btn_ping.Click += new EventHandler(this.btn_ping_Click);
			// 
			// lbl_ping
			// 
			this.lbl_ping.AutoSize = true;
			this.lbl_ping.Location = new Point(110, 87);
			this.lbl_ping.Name = "lbl_ping";
			this.lbl_ping.Size = new Size(0, 13);
			this.lbl_ping.TabIndex = 5;
			// 
			// form_tools
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = SystemColors.ButtonHighlight;
			this.ClientSize = new Size(360, 126);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.lbl_ip);
			this.Controls.Add(this.lbl_gw);
			this.Controls.Add(this.btn_ping);
			this.Controls.Add(this.lbl_ping);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "form_tools";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Tools";
			this.Load += new EventHandler(this.form_tools_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
