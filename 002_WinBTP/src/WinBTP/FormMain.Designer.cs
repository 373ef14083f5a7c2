namespace WinBTP
{
    partial class FormMain
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MaskedTextBox masked_MAC;
        private System.Windows.Forms.Label mass_storage_sn;
        private cButton cmd_program;
        private System.Windows.Forms.Label mass_vrs;
        private System.Windows.Forms.ProgressBar write_prg;
        private System.Windows.Forms.Label l_software_status;
        private System.Windows.Forms.Timer timer_connector;
        private cButton cmd_config;
        private cButton cmd_select_printer;
        private System.Windows.Forms.Label t_cur_printer;
        private cButton cmd_exit;
        private System.Windows.Forms.Panel panel_header;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label t_version;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox g_tsd;
        private System.Windows.Forms.Label mass_activation;
        private System.Windows.Forms.Label l_mass_licence;
        private System.Windows.Forms.Label l_serialnumber;
        private System.Windows.Forms.GroupBox g_setting;
        private System.Windows.Forms.ComboBox cb_languages;
        private System.Windows.Forms.Label l_mac;
        private cButton cmd_unlock_MAC;
        private System.Windows.Forms.GroupBox g_conn;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label t_connection_bt;
        private System.Windows.Forms.Label t_connection_usb;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.GroupBox g_update;
        private System.Windows.Forms.Label l_update;
        private System.Windows.Forms.Label t_status;
        private System.Windows.Forms.GroupBox g_message;
        private System.Windows.Forms.PictureBox warn_pict;
        private System.Windows.Forms.Label l_language;
        private System.Windows.Forms.Label t_garagedata;
        private System.Windows.Forms.Label l_garage;
        private System.Windows.Forms.Label l_printer;
        private System.Windows.Forms.PictureBox pictureBox1;
    
        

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.masked_MAC = new System.Windows.Forms.MaskedTextBox();
            this.mass_storage_sn = new System.Windows.Forms.Label();
            this.mass_vrs = new System.Windows.Forms.Label();
            this.write_prg = new System.Windows.Forms.ProgressBar();
            this.l_software_status = new System.Windows.Forms.Label();
            this.timer_connector = new System.Windows.Forms.Timer(this.components);
            this.t_cur_printer = new System.Windows.Forms.Label();
            this.panel_header = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.t_version = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.g_tsd = new System.Windows.Forms.GroupBox();
            this.mass_activation = new System.Windows.Forms.Label();
            this.l_mass_licence = new System.Windows.Forms.Label();
            this.l_serialnumber = new System.Windows.Forms.Label();
            this.g_setting = new System.Windows.Forms.GroupBox();
            this.t_garagedata = new System.Windows.Forms.Label();
            this.l_garage = new System.Windows.Forms.Label();
            this.l_printer = new System.Windows.Forms.Label();
            this.l_language = new System.Windows.Forms.Label();
            this.cb_languages = new System.Windows.Forms.ComboBox();
            this.l_mac = new System.Windows.Forms.Label();
            this.g_conn = new System.Windows.Forms.GroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.t_connection_bt = new System.Windows.Forms.Label();
            this.t_connection_usb = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.g_update = new System.Windows.Forms.GroupBox();
            this.l_update = new System.Windows.Forms.Label();
            this.t_status = new System.Windows.Forms.Label();
            this.g_message = new System.Windows.Forms.GroupBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.warn_pict = new System.Windows.Forms.PictureBox();
            this.cmd_program = new cButton(this.components);
            this.cmd_unlock_MAC = new cButton(this.components);
            this.cmd_config = new cButton(this.components);
            this.cmd_select_printer = new cButton(this.components);
            this.cmd_exit = new cButton(this.components);
            this.panel_header.SuspendLayout();
            this.g_tsd.SuspendLayout();
            this.g_setting.SuspendLayout();
            this.g_conn.SuspendLayout();
            this.panel1.SuspendLayout();
            this.g_update.SuspendLayout();
            this.g_message.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.warn_pict)).BeginInit();
            this.SuspendLayout();
            // 
            // masked_MAC
            // 
            this.masked_MAC.AsciiOnly = true;
            this.masked_MAC.Enabled = false;
            this.masked_MAC.Font = new System.Drawing.Font("Arial", 12F);
            this.masked_MAC.Location = new System.Drawing.Point(163, 60);
            this.masked_MAC.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.masked_MAC.Mask = "AA:AA:AA:AA:AA:AA";
            this.masked_MAC.Name = "masked_MAC";
            this.masked_MAC.Size = new System.Drawing.Size(151, 26);
            this.masked_MAC.TabIndex = 3;
            this.masked_MAC.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.masked_MAC.TextMaskFormat = System.Windows.Forms.MaskFormat.IncludePromptAndLiterals;
            // 
            // mass_storage_sn
            // 
            this.mass_storage_sn.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.mass_storage_sn.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.mass_storage_sn.ForeColor = System.Drawing.Color.Black;
            this.mass_storage_sn.Location = new System.Drawing.Point(168, 24);
            this.mass_storage_sn.Name = "mass_storage_sn";
            this.mass_storage_sn.Size = new System.Drawing.Size(185, 28);
            this.mass_storage_sn.TabIndex = 7;
            this.mass_storage_sn.Text = "-";
            this.mass_storage_sn.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // mass_vrs
            // 
            this.mass_vrs.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.mass_vrs.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.mass_vrs.ForeColor = System.Drawing.Color.Black;
            this.mass_vrs.Location = new System.Drawing.Point(168, 86);
            this.mass_vrs.Name = "mass_vrs";
            this.mass_vrs.Size = new System.Drawing.Size(185, 28);
            this.mass_vrs.TabIndex = 17;
            this.mass_vrs.Text = "-";
            this.mass_vrs.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // write_prg
            // 
            this.write_prg.Location = new System.Drawing.Point(5, 52);
            this.write_prg.Name = "write_prg";
            this.write_prg.Size = new System.Drawing.Size(744, 22);
            this.write_prg.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.write_prg.TabIndex = 21;
            // 
            // l_software_status
            // 
            this.l_software_status.Font = new System.Drawing.Font("Arial", 12F);
            this.l_software_status.ForeColor = System.Drawing.Color.Black;
            this.l_software_status.Location = new System.Drawing.Point(14, 89);
            this.l_software_status.Name = "l_software_status";
            this.l_software_status.Size = new System.Drawing.Size(111, 22);
            this.l_software_status.TabIndex = 24;
            this.l_software_status.Text = "Software version";
            this.l_software_status.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // timer_connector
            // 
            this.timer_connector.Interval = 10000;
            this.timer_connector.Tick += new System.EventHandler(this.timer_connector_Tick);
            // 
            // t_cur_printer
            // 
            this.t_cur_printer.Font = new System.Drawing.Font("Arial", 12F);
            this.t_cur_printer.ForeColor = System.Drawing.Color.Black;
            this.t_cur_printer.Location = new System.Drawing.Point(6, 171);
            this.t_cur_printer.Name = "t_cur_printer";
            this.t_cur_printer.Size = new System.Drawing.Size(308, 24);
            this.t_cur_printer.TabIndex = 31;
            this.t_cur_printer.Text = "-";
            // 
            // panel_header
            // 
            this.panel_header.BackColor = System.Drawing.Color.Red;
            this.panel_header.Controls.Add(this.label4);
            this.panel_header.Controls.Add(this.t_version);
            this.panel_header.Controls.Add(this.label2);
            this.panel_header.Controls.Add(this.cmd_exit);
            this.panel_header.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel_header.Location = new System.Drawing.Point(0, 0);
            this.panel_header.Name = "panel_header";
            this.panel_header.Size = new System.Drawing.Size(800, 112);
            this.panel_header.TabIndex = 35;
            this.panel_header.Paint += new System.Windows.Forms.PaintEventHandler(this.panel_header_Paint);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Arial Black", 24F);
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Location = new System.Drawing.Point(193, 10);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(202, 45);
            this.label4.TabIndex = 37;
            this.label4.Text = "MANAGER";
            // 
            // t_version
            // 
            this.t_version.AutoSize = true;
            this.t_version.Font = new System.Drawing.Font("Arial", 16F);
            this.t_version.Location = new System.Drawing.Point(13, 58);
            this.t_version.Name = "t_version";
            this.t_version.Size = new System.Drawing.Size(68, 25);
            this.t_version.TabIndex = 36;
            this.t_version.Text = "label4";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Arial Black", 24F);
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point(12, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(165, 45);
            this.label2.TabIndex = 35;
            this.label2.Text = "TSD-100";
            // 
            // g_tsd
            // 
            this.g_tsd.Controls.Add(this.warn_pict);
            this.g_tsd.Controls.Add(this.mass_activation);
            this.g_tsd.Controls.Add(this.l_mass_licence);
            this.g_tsd.Controls.Add(this.l_serialnumber);
            this.g_tsd.Controls.Add(this.mass_storage_sn);
            this.g_tsd.Controls.Add(this.l_software_status);
            this.g_tsd.Controls.Add(this.mass_vrs);
            this.g_tsd.Font = new System.Drawing.Font("Arial", 14F);
            this.g_tsd.ForeColor = System.Drawing.Color.Red;
            this.g_tsd.Location = new System.Drawing.Point(13, 285);
            this.g_tsd.Name = "g_tsd";
            this.g_tsd.Size = new System.Drawing.Size(396, 195);
            this.g_tsd.TabIndex = 37;
            this.g_tsd.TabStop = false;
            this.g_tsd.Text = "Tsd-100";
            // 
            // mass_activation
            // 
            this.mass_activation.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.mass_activation.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.mass_activation.ForeColor = System.Drawing.Color.Black;
            this.mass_activation.Location = new System.Drawing.Point(168, 55);
            this.mass_activation.Name = "mass_activation";
            this.mass_activation.Size = new System.Drawing.Size(185, 28);
            this.mass_activation.TabIndex = 29;
            this.mass_activation.Text = "-";
            this.mass_activation.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // l_mass_licence
            // 
            this.l_mass_licence.Font = new System.Drawing.Font("Arial", 12F);
            this.l_mass_licence.ForeColor = System.Drawing.Color.Black;
            this.l_mass_licence.Location = new System.Drawing.Point(14, 58);
            this.l_mass_licence.Name = "l_mass_licence";
            this.l_mass_licence.Size = new System.Drawing.Size(111, 22);
            this.l_mass_licence.TabIndex = 28;
            this.l_mass_licence.Text = "Licence status";
            this.l_mass_licence.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // l_serialnumber
            // 
            this.l_serialnumber.Font = new System.Drawing.Font("Arial", 12F);
            this.l_serialnumber.ForeColor = System.Drawing.Color.Black;
            this.l_serialnumber.Location = new System.Drawing.Point(14, 27);
            this.l_serialnumber.Name = "l_serialnumber";
            this.l_serialnumber.Size = new System.Drawing.Size(111, 22);
            this.l_serialnumber.TabIndex = 27;
            this.l_serialnumber.Text = "Serial number";
            this.l_serialnumber.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // g_setting
            // 
            this.g_setting.Controls.Add(this.t_garagedata);
            this.g_setting.Controls.Add(this.l_garage);
            this.g_setting.Controls.Add(this.l_printer);
            this.g_setting.Controls.Add(this.l_language);
            this.g_setting.Controls.Add(this.cb_languages);
            this.g_setting.Controls.Add(this.l_mac);
            this.g_setting.Controls.Add(this.cmd_unlock_MAC);
            this.g_setting.Controls.Add(this.cmd_config);
            this.g_setting.Controls.Add(this.masked_MAC);
            this.g_setting.Controls.Add(this.t_cur_printer);
            this.g_setting.Controls.Add(this.cmd_select_printer);
            this.g_setting.Font = new System.Drawing.Font("Arial", 14F);
            this.g_setting.ForeColor = System.Drawing.Color.Red;
            this.g_setting.Location = new System.Drawing.Point(415, 251);
            this.g_setting.Name = "g_setting";
            this.g_setting.Size = new System.Drawing.Size(362, 229);
            this.g_setting.TabIndex = 38;
            this.g_setting.TabStop = false;
            this.g_setting.Text = "Setup";
            // 
            // t_garagedata
            // 
            this.t_garagedata.Font = new System.Drawing.Font("Arial", 12F);
            this.t_garagedata.ForeColor = System.Drawing.Color.Black;
            this.t_garagedata.Location = new System.Drawing.Point(6, 124);
            this.t_garagedata.Name = "t_garagedata";
            this.t_garagedata.Size = new System.Drawing.Size(308, 24);
            this.t_garagedata.TabIndex = 38;
            this.t_garagedata.Text = "-";
            // 
            // l_garage
            // 
            this.l_garage.Font = new System.Drawing.Font("Arial", 12F);
            this.l_garage.ForeColor = System.Drawing.Color.Black;
            this.l_garage.Location = new System.Drawing.Point(6, 102);
            this.l_garage.Name = "l_garage";
            this.l_garage.Size = new System.Drawing.Size(111, 22);
            this.l_garage.TabIndex = 37;
            this.l_garage.Text = "Garage data";
            this.l_garage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // l_printer
            // 
            this.l_printer.Font = new System.Drawing.Font("Arial", 12F);
            this.l_printer.ForeColor = System.Drawing.Color.Black;
            this.l_printer.Location = new System.Drawing.Point(6, 148);
            this.l_printer.Name = "l_printer";
            this.l_printer.Size = new System.Drawing.Size(111, 22);
            this.l_printer.TabIndex = 36;
            this.l_printer.Text = "Printer";
            this.l_printer.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // l_language
            // 
            this.l_language.Font = new System.Drawing.Font("Arial", 12F);
            this.l_language.ForeColor = System.Drawing.Color.Black;
            this.l_language.Location = new System.Drawing.Point(6, 29);
            this.l_language.Name = "l_language";
            this.l_language.Size = new System.Drawing.Size(111, 22);
            this.l_language.TabIndex = 35;
            this.l_language.Text = "Language";
            this.l_language.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cb_languages
            // 
            this.cb_languages.Font = new System.Drawing.Font("Arial", 12F);
            this.cb_languages.FormattingEnabled = true;
            this.cb_languages.Location = new System.Drawing.Point(163, 25);
            this.cb_languages.Name = "cb_languages";
            this.cb_languages.Size = new System.Drawing.Size(188, 26);
            this.cb_languages.TabIndex = 34;
            // 
            // l_mac
            // 
            this.l_mac.Font = new System.Drawing.Font("Arial", 12F);
            this.l_mac.ForeColor = System.Drawing.Color.Black;
            this.l_mac.Location = new System.Drawing.Point(6, 63);
            this.l_mac.Name = "l_mac";
            this.l_mac.Size = new System.Drawing.Size(140, 22);
            this.l_mac.TabIndex = 33;
            this.l_mac.Text = "Bluetooth MAC";
            this.l_mac.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // g_conn
            // 
            this.g_conn.Controls.Add(this.panel1);
            this.g_conn.Font = new System.Drawing.Font("Arial", 14F);
            this.g_conn.ForeColor = System.Drawing.Color.Red;
            this.g_conn.Location = new System.Drawing.Point(13, 159);
            this.g_conn.Name = "g_conn";
            this.g_conn.Size = new System.Drawing.Size(396, 123);
            this.g_conn.TabIndex = 39;
            this.g_conn.TabStop = false;
            this.g_conn.Text = "Connection status";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.t_connection_bt);
            this.panel1.Controls.Add(this.t_connection_usb);
            this.panel1.Controls.Add(this.label12);
            this.panel1.Controls.Add(this.label13);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 25);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(390, 95);
            this.panel1.TabIndex = 0;
            // 
            // t_connection_bt
            // 
            this.t_connection_bt.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.t_connection_bt.Font = new System.Drawing.Font("Arial", 12F);
            this.t_connection_bt.ForeColor = System.Drawing.Color.Black;
            this.t_connection_bt.Location = new System.Drawing.Point(165, 47);
            this.t_connection_bt.Name = "t_connection_bt";
            this.t_connection_bt.Size = new System.Drawing.Size(209, 28);
            this.t_connection_bt.TabIndex = 31;
            this.t_connection_bt.Text = "-";
            this.t_connection_bt.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // t_connection_usb
            // 
            this.t_connection_usb.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.t_connection_usb.Font = new System.Drawing.Font("Arial", 12F);
            this.t_connection_usb.ForeColor = System.Drawing.Color.Black;
            this.t_connection_usb.Location = new System.Drawing.Point(165, 12);
            this.t_connection_usb.Name = "t_connection_usb";
            this.t_connection_usb.Size = new System.Drawing.Size(209, 28);
            this.t_connection_usb.TabIndex = 30;
            this.t_connection_usb.Text = "-";
            this.t_connection_usb.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label12
            // 
            this.label12.Font = new System.Drawing.Font("Arial", 12F);
            this.label12.ForeColor = System.Drawing.Color.Black;
            this.label12.Location = new System.Drawing.Point(11, 15);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(111, 22);
            this.label12.TabIndex = 28;
            this.label12.Text = "USB";
            this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label13
            // 
            this.label13.Font = new System.Drawing.Font("Arial", 12F);
            this.label13.ForeColor = System.Drawing.Color.Black;
            this.label13.Location = new System.Drawing.Point(11, 50);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(111, 22);
            this.label13.TabIndex = 29;
            this.label13.Text = "Bluetooth";
            this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // g_update
            // 
            this.g_update.Controls.Add(this.l_update);
            this.g_update.Controls.Add(this.cmd_program);
            this.g_update.Font = new System.Drawing.Font("Arial", 14F);
            this.g_update.ForeColor = System.Drawing.Color.Red;
            this.g_update.Location = new System.Drawing.Point(415, 159);
            this.g_update.Name = "g_update";
            this.g_update.Size = new System.Drawing.Size(362, 88);
            this.g_update.TabIndex = 40;
            this.g_update.TabStop = false;
            this.g_update.Text = "TSD Update";
            // 
            // l_update
            // 
            this.l_update.Font = new System.Drawing.Font("Arial", 12F);
            this.l_update.ForeColor = System.Drawing.Color.Black;
            this.l_update.Location = new System.Drawing.Point(6, 26);
            this.l_update.Name = "l_update";
            this.l_update.Size = new System.Drawing.Size(272, 50);
            this.l_update.TabIndex = 30;
            this.l_update.Text = "Tool Update or Activation";
            this.l_update.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // t_status
            // 
            this.t_status.Font = new System.Drawing.Font("Arial", 12F);
            this.t_status.ForeColor = System.Drawing.Color.Black;
            this.t_status.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.t_status.Location = new System.Drawing.Point(7, 25);
            this.t_status.Name = "t_status";
            this.t_status.Size = new System.Drawing.Size(741, 22);
            this.t_status.TabIndex = 41;
            this.t_status.Text = "Connected device";
            this.t_status.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // g_message
            // 
            this.g_message.Controls.Add(this.t_status);
            this.g_message.Controls.Add(this.write_prg);
            this.g_message.Font = new System.Drawing.Font("Arial", 14F);
            this.g_message.ForeColor = System.Drawing.Color.Red;
            this.g_message.Location = new System.Drawing.Point(14, 481);
            this.g_message.Name = "g_message";
            this.g_message.Size = new System.Drawing.Size(763, 78);
            this.g_message.TabIndex = 42;
            this.g_message.TabStop = false;
            this.g_message.Text = "Message box";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::WinBTP.Properties.Resources.footer;
            this.pictureBox1.Location = new System.Drawing.Point(493, 561);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(362, 27);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 43;
            this.pictureBox1.TabStop = false;
            // 
            // warn_pict
            // 
            this.warn_pict.Image = global::WinBTP.Properties.Resources.img_warning;
            this.warn_pict.InitialImage = global::WinBTP.Properties.Resources.img_warning;
            this.warn_pict.Location = new System.Drawing.Point(359, 55);
            this.warn_pict.Name = "warn_pict";
            this.warn_pict.Size = new System.Drawing.Size(31, 25);
            this.warn_pict.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.warn_pict.TabIndex = 30;
            this.warn_pict.TabStop = false;
            this.warn_pict.Visible = false;
            // 
            // cmd_program
            // 
            this.cmd_program.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cmd_program.Image = global::WinBTP.Properties.Resources.cmd_update;
            this.cmd_program.Location = new System.Drawing.Point(285, 19);
            this.cmd_program.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.cmd_program.Name = "cmd_program";
            this.cmd_program.Size = new System.Drawing.Size(69, 65);
            this.cmd_program.TabIndex = 12;
            this.cmd_program.UseVisualStyleBackColor = true;
            this.cmd_program.Click += new System.EventHandler(this.cmd_program_Click);
            // 
            // cmd_unlock_MAC
            // 
            this.cmd_unlock_MAC.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cmd_unlock_MAC.Image = global::WinBTP.Properties.Resources.cmd_bt;
            this.cmd_unlock_MAC.Location = new System.Drawing.Point(321, 58);
            this.cmd_unlock_MAC.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.cmd_unlock_MAC.MaximumSize = new System.Drawing.Size(50, 50);
            this.cmd_unlock_MAC.Name = "cmd_unlock_MAC";
            this.cmd_unlock_MAC.Size = new System.Drawing.Size(30, 30);
            this.cmd_unlock_MAC.TabIndex = 32;
            this.cmd_unlock_MAC.UseVisualStyleBackColor = true;
            this.cmd_unlock_MAC.Click += new System.EventHandler(this.cmd_unlock_MAC_Click);
            // 
            // cmd_config
            // 
            this.cmd_config.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cmd_config.Image = global::WinBTP.Properties.Resources.cmd_ana;
            this.cmd_config.Location = new System.Drawing.Point(322, 102);
            this.cmd_config.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.cmd_config.MaximumSize = new System.Drawing.Size(50, 50);
            this.cmd_config.Name = "cmd_config";
            this.cmd_config.Size = new System.Drawing.Size(30, 30);
            this.cmd_config.TabIndex = 28;
            this.cmd_config.UseVisualStyleBackColor = true;
            this.cmd_config.Click += new System.EventHandler(this.cmd_config_Click);
            // 
            // cmd_select_printer
            // 
            this.cmd_select_printer.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cmd_select_printer.Image = global::WinBTP.Properties.Resources.cmd_printer;
            this.cmd_select_printer.Location = new System.Drawing.Point(321, 148);
            this.cmd_select_printer.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.cmd_select_printer.MaximumSize = new System.Drawing.Size(50, 50);
            this.cmd_select_printer.Name = "cmd_select_printer";
            this.cmd_select_printer.Size = new System.Drawing.Size(30, 30);
            this.cmd_select_printer.TabIndex = 30;
            this.cmd_select_printer.UseVisualStyleBackColor = true;
            this.cmd_select_printer.Click += new System.EventHandler(this.cmd_select_printer_Click);
            // 
            // cmd_exit
            // 
            this.cmd_exit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmd_exit.BackColor = System.Drawing.Color.White;
            this.cmd_exit.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cmd_exit.Image = global::WinBTP.Properties.Resources.cmd_exit;
            this.cmd_exit.Location = new System.Drawing.Point(737, 5);
            this.cmd_exit.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.cmd_exit.MaximumSize = new System.Drawing.Size(50, 50);
            this.cmd_exit.Name = "cmd_exit";
            this.cmd_exit.Size = new System.Drawing.Size(50, 50);
            this.cmd_exit.TabIndex = 32;
            this.cmd_exit.UseVisualStyleBackColor = false;
            this.cmd_exit.Click += new System.EventHandler(this.cmd_exit_Click);
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.ControlBox = false;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.g_message);
            this.Controls.Add(this.g_update);
            this.Controls.Add(this.g_conn);
            this.Controls.Add(this.g_setting);
            this.Controls.Add(this.g_tsd);
            this.Controls.Add(this.panel_header);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Calibri", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "FormMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Form1";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMain_FormClosing);
            this.Load += new System.EventHandler(this.FormMain_Load);
            this.panel_header.ResumeLayout(false);
            this.panel_header.PerformLayout();
            this.g_tsd.ResumeLayout(false);
            this.g_setting.ResumeLayout(false);
            this.g_setting.PerformLayout();
            this.g_conn.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.g_update.ResumeLayout(false);
            this.g_message.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.warn_pict)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
