/*
 * Edits one VPN connection stored as a key=value file named after the connection in form_main's
 * config folder. The caller sets set_item and set_mode, then calls reload. reload clears the
 * fields, or in edit mode fills them from that file. Save checks the name and firewall IP, writes
 * four lines and closes the form. Closing the form, by Save or any other way, shows form_main
 * again and makes it reload its list.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Linq;

namespace GUI
{
	public class form_conn : Form
	{
		private System.ComponentModel.IContainer components = null;
		private Label label1;
		private Label label2;
		private Label label3;
		private Label label4;
		private TextBox txt_name;
		private ComboBox cbox_type;
		private TextBox txt_remote;
		private TextBox txt_username;
		private CheckBox chk_prompt;
		private Button btn_save;

		/// <summary>
		/// Connection name shown in txt_name and, in edit mode, the file to read: "Lab" reads
		/// Lab.conf.
		/// </summary>
		public string set_item = "";
		public string set_mode = "";

		public form_conn()
		{
			InitializeComponent();
		}

		// fill fields: empty to add, from the saved file to edit
		public void reload()
		{
			txt_name.Text = set_item;
			// Locked in edit mode so Save rewrites the same file instead of creating one under a
			// new name.
			txt_name.Enabled = (set_mode != "edit");
			cbox_type.SelectedIndex = 0;
			txt_remote.Text = "";
			txt_username.Text = "";
			chk_prompt.Checked = false;

			if (set_mode == "edit")
			{
				string line;
				string[] str;

				StreamReader fr = File.OpenText(form_main.os_path(form_main.config + "\\" + set_item + ".conf"));
				while ((line = fr.ReadLine()) != null)
				{
					str = line.Split('=');
					// Unknown keys are ignored, and a repeated key overwrites the earlier value.
					switch (str[0])
					{
						case "type": cbox_type.SelectedIndex = Int32.Parse(str[1]); break;
						case "remote": txt_remote.Text = str[1]; break;
						case "username": txt_username.Text = str[1]; break;
						case "prompt": chk_prompt.Checked = (str[1] == "1"); break;
					}
				}
				fr.Close();
			}
		}

		// save connection
		private void btn_save_Click(object sender, EventArgs e)
		{
			if (txt_name.Text == "")
			{
				MessageBox.Show("Connection name cant be null !", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			else if (txt_remote.Text == "")
			{
				MessageBox.Show("Firewall IP cant be null !", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			else
			{
				StreamWriter fw = new StreamWriter(form_main.os_path(form_main.config + "\\" + txt_name.Text + ".conf"));
				// Stores the list index, not the label: PPTP is third in cbox_type, so it saves as
				// type=2.
				fw.WriteLine("type=" + cbox_type.SelectedIndex);
				fw.WriteLine("remote=" + txt_remote.Text);
				fw.WriteLine("username=" + txt_username.Text);
				fw.WriteLine("prompt=" + (chk_prompt.Checked ? "1" : "0"));
				fw.Close();

				this.Close();
			}
		}

		// back to main form
		private void form_closed(object sender, FormClosedEventArgs e)
		{
			form_main frm = Application.OpenForms.OfType<form_main>().First();
			frm.Show();
			frm.db_reload();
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
			this.label3 = new Label();
			this.label4 = new Label();
			this.txt_name = new TextBox();
			this.cbox_type = new ComboBox();
			this.txt_remote = new TextBox();
			this.txt_username = new TextBox();
			this.chk_prompt = new CheckBox();
			this.btn_save = new Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new Point(24, 27);
			this.label1.Name = "label1";
			this.label1.Size = new Size(92, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Connection name";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new Point(24, 61);
			this.label2.Name = "label2";
			this.label2.Size = new Size(55, 13);
			this.label2.TabIndex = 2;
			this.label2.Text = "VPN type";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new Point(24, 95);
			this.label3.Name = "label3";
			this.label3.Size = new Size(62, 13);
			this.label3.TabIndex = 4;
			this.label3.Text = "Firewall IP";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new Point(24, 129);
			this.label4.Name = "label4";
			this.label4.Size = new Size(55, 13);
			this.label4.TabIndex = 6;
			this.label4.Text = "Username";
			// 
			// txt_name
			// 
			this.txt_name.Location = new Point(130, 24);
			this.txt_name.Name = "txt_name";
			this.txt_name.Size = new Size(200, 20);
			this.txt_name.TabIndex = 1;
			// 
			// cbox_type
			// 
			this.cbox_type.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbox_type.Items.AddRange(new object[] {
			"QSTP",
			"SSL",
			"PPTP"});
			this.cbox_type.Location = new Point(130, 58);
			this.cbox_type.Name = "cbox_type";
			this.cbox_type.Size = new Size(200, 21);
			this.cbox_type.TabIndex = 3;
			// 
			// txt_remote
			// 
			this.txt_remote.Location = new Point(130, 92);
			this.txt_remote.Name = "txt_remote";
			this.txt_remote.Size = new Size(200, 20);
			this.txt_remote.TabIndex = 5;
			// 
			// txt_username
			// 
			this.txt_username.Location = new Point(130, 126);
			this.txt_username.Name = "txt_username";
			this.txt_username.Size = new Size(200, 20);
			this.txt_username.TabIndex = 7;
			// 
			// chk_prompt
			// 
			this.chk_prompt.AutoSize = true;
			this.chk_prompt.Location = new Point(130, 156);
			this.chk_prompt.Name = "chk_prompt";
			this.chk_prompt.Size = new Size(125, 17);
			this.chk_prompt.TabIndex = 8;
			this.chk_prompt.Text = "Remember username";
			// 
			// btn_save
			// 
			this.btn_save.Location = new Point(255, 186);
			this.btn_save.Name = "btn_save";
			this.btn_save.Size = new Size(75, 23);
			this.btn_save.TabIndex = 9;
			this.btn_save.Text = "Save";
			this.btn_save.UseVisualStyleBackColor = true;
			this.btn_save.Click += new EventHandler(this.btn_save_Click);
			// 
			// form_conn
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = SystemColors.ButtonHighlight;
			this.ClientSize = new Size(360, 226);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.txt_name);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.cbox_type);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.txt_remote);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.txt_username);
			this.Controls.Add(this.chk_prompt);
			this.Controls.Add(this.btn_save);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "form_conn";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Connection";
			this.FormClosed += new FormClosedEventHandler(this.form_closed);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
