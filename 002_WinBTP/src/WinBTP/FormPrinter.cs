/*
 * Prints a one-page report built from a received byte buffer and the labels, pictures and resource
 * images on this form. The buffer constructor decodes the data into the header labels and the four
 * LeftPrint blocks and hooks the print handler. print shows the form and calls CaptureScreen,
 * which draws the whole page into memoryImage and then starts printing. PrintDocument1_PrintPage
 * then copies that bitmap onto the page. memoryImage is the only state shared between capture and
 * printing, so it must be drawn before Print is called.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace WinBTP {
	public class FormPrinter : System.Windows.Forms.Form {

		/// <summary>
		/// Page bitmap written by CaptureScreen and read by PrintDocument1_PrintPage. Each capture
		/// disposes the old one and creates a new one, and Dispose releases the last.
		/// </summary>
		System.Drawing.Bitmap memoryImage;

// Required designer variable.
System.ComponentModel.IContainer components = null;
		System.Windows.Forms.Panel panel5;
		System.Windows.Forms.Button button2;
		System.Windows.Forms.Button button1;
		System.Windows.Forms.PrintDialog printDialog1;
		System.Windows.Forms.Panel panelData;
		private System.Windows.Forms.TableLayoutPanel panel_sensors;
		System.Windows.Forms.Panel panel1;
		System.Windows.Forms.Panel panel2;
		System.Windows.Forms.Panel panel3;
		System.Windows.Forms.Panel panel4;
		WinBTP.Controls.LeftPrint leftPrint1;
		System.Windows.Forms.Panel panel6;
		WinBTP.Controls.LeftPrint leftPrint3;
		WinBTP.Controls.LeftPrint leftPrint4;
		WinBTP.Controls.LeftPrint leftPrint2;
		private System.Windows.Forms.Panel panel_header;
		private System.Windows.Forms.Label t_data;
		private System.Windows.Forms.Label t_car;
		private System.Windows.Forms.Label L_Printer;
		private System.Windows.Forms.PageSetupDialog pageSetupDialog1;
		private System.Windows.Forms.Label l_city;
		private System.Windows.Forms.Panel p_anagrafica;
		private System.Windows.Forms.Label l_mail;
		private System.Windows.Forms.Label l_address;
		private System.Windows.Forms.Label l_garage;
		/// <summary>
		/// Created as the field is initialised, so it already exists before InitializeComponent
		/// runs. The parameterless constructor leaves PrintPage unhooked and the printer name
		/// unchanged.
		/// </summary>
		System.Drawing.Printing.PrintDocument printDocument1 = new System.Drawing.Printing.PrintDocument();

		public FormPrinter() {
			InitializeComponent();
		}

		public FormPrinter( byte[] buffer, string printerName ) {
			InitializeComponent();
			printDocument1.PrintPage += new System.Drawing.Printing.PrintPageEventHandler( PrintDocument1_PrintPage );
			printDocument1.PrinterSettings.PrinterName = printerName;
			// NUL characters are removed before splitting, so padding bytes do not end up inside
			// fields.
			string[] response = System.Text.Encoding.GetEncoding( "Windows-1252" ).GetString( buffer ).Replace( "\0", "" ).Split( '\n' );
			string[] data = response[5].Split( '\r' );
			t_car.Text = string.Format( "{0} {1} {2} {3}", response[0], response[1], response[2], response[3] );
			// Uses local time. The '/' in the pattern becomes the current culture's date
			// separator.
			t_data.Text = DateTime.Now.ToString( "dd/MM/yyyy" );

			string[] w1 = data[5].Split( ';' );
			string[] w2 = data[6].Split( ';' );
			string[] w3 = data[7].Split( ';' );
			string[] w4 = data[8].Split( ';' );
			// Each block gets fields 8, 6, 5, 7, 12 and 9 of its record, in that order.
			leftPrint1.init(w1[8], w1[6], w1[5], w1[7], w1[12], w1[9]);
			leftPrint2.init(w2[8], w2[6], w2[5], w2[7], w2[12], w2[9]);
			leftPrint3.init(w3[8], w3[6], w3[5], w3[7], w3[12], w3[9]);
			leftPrint4.init(w4[8], w4[6], w4[5], w4[7], w4[12], w4[9]);

			updatePrinterStatus();
		}

		/// <summary>
		/// Draws the finished bitmap at the graphics origin. HasMorePages is not set, so exactly
		/// one page is printed.
		/// </summary>
		private void PrintDocument1_PrintPage( object sender, System.Drawing.Printing.PrintPageEventArgs e ) {
			e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
			e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
			e.Graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
			e.Graphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			e.Graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
			e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			e.Graphics.DrawImage( memoryImage, 0, 0 );
		}
		/// <summary>
		/// Returns a new bitmap of exactly width by height that the caller owns, with the source's
		/// DPI. SourceCopy overwrites pixels instead of blending, and TileFlipXY keeps edge pixels
		/// from being sampled against empty space.
		/// </summary>
		public static Bitmap ResizeImage( Image image, int width, int height ) {
			var destRect = new Rectangle( 0, 0, width, height );
			var destImage = new Bitmap( width, height );

			destImage.SetResolution( image.HorizontalResolution, image.VerticalResolution );

			using ( var graphics = Graphics.FromImage( destImage ) ) {
				graphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
				graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
				graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
				graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
				graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;

				using ( var wrapMode = new System.Drawing.Imaging.ImageAttributes() ) {
					wrapMode.SetWrapMode( System.Drawing.Drawing2D.WrapMode.TileFlipXY );
					graphics.DrawImage( image, destRect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, wrapMode );
				}
			}

			return destImage;
		}

		/// <summary>
		/// Keeps the aspect ratio by fixing the width. For example, a 1000x200 image with MaxW 727
		/// gives a ratio of 5 and a height of 145.4, which Convert.ToInt32 rounds to 145.
		/// </summary>
		System.Drawing.Image DoResizeImage( System.Drawing.Image img, int MaxW ) {
			double ratio = (double)img.Width / img.Height;
			int newHeight = Convert.ToInt32( MaxW / ratio );
			return ResizeImage( img, MaxW, newHeight );
		}


		/// <summary>
		/// Draws src at its own pixel size with its top-left at (offX, offY). Anything past dst's
		/// edges is clipped.
		/// </summary>
		void CopyImageToOffset( System.Drawing.Image src, System.Drawing.Image dst, int offX, int offY ) {
			Rectangle inRect = new Rectangle( 0, 0, src.Width, src.Height );
			Rectangle outRect = new Rectangle( offX, offY, src.Width, src.Height );
			using ( System.Drawing.Graphics g = System.Drawing.Graphics.FromImage( dst ) ) {
				g.DrawImage( src, outRect, inRect, GraphicsUnit.Pixel );
			}
		}

		/// <summary>
		/// The x position comes only from xoffset, and the label's own X is ignored. y is the
		/// label's Y plus offset.
		/// </summary>
		private void Draw( Label lbl, ref Graphics gr, int xoffset, int offset ) {
			using ( var brush = new SolidBrush( lbl.ForeColor ) )
				gr.DrawString( lbl.Text, lbl.Font, brush, xoffset, lbl.Location.Y + offset );
		}


		/// <summary>
		/// The image is scaled into the control's width and height at xoffset, with the same y rule
		/// as the label overload.
		/// </summary>
		private void Draw( PictureBox pic, ref Graphics gr, int xoffset, int offset ) {
			gr.DrawImage( pic.Image, new Rectangle( xoffset, pic.Location.Y + offset, pic.Width, pic.Height ) );
		}



		/// <summary>
		/// Lays out pictures, labels and the status control at fixed distances from xoffset (10, 90
		/// and 250), with labels 10 lower. With reverse set, the distances are subtracted. Example:
		/// xoffset 667 reversed puts status at 417, labels at 577 and pictures at 657. Items in
		/// Texts or Lefts that are not Label or PictureBox are skipped.
		/// </summary>
		public void GetPrintArea( WinBTP.Controls.LeftPrint ctl, Graphics gr, int xoffset, int offset, bool reverse ) {
			int lef = 10;
			int bar = 90;
			int star = 250;

			if ( reverse ) {
				Draw( ctl.Status, ref gr, xoffset - star, offset );
				foreach ( var t in ctl.Texts ) {
					if ( t is System.Windows.Forms.Label ) {
						Draw( (System.Windows.Forms.Label)t, ref gr, xoffset - bar, offset + 10 );
					}
				}
				foreach ( var pt in ctl.Lefts ) {
					if ( pt is System.Windows.Forms.PictureBox ) {
						Draw( (System.Windows.Forms.PictureBox)pt, ref gr, xoffset - lef, offset );
					}
				}

			} else {
				foreach ( var pt in ctl.Lefts ) {
					if ( pt is System.Windows.Forms.PictureBox ) {
						Draw( (System.Windows.Forms.PictureBox)pt, ref gr, xoffset + lef, offset );
					}
				}
				foreach ( var t in ctl.Texts ) {
					if ( t is System.Windows.Forms.Label ) {
						Draw( (System.Windows.Forms.Label)t, ref gr, xoffset + bar, offset + 10 );
					}
				}
				Draw( ctl.Status, ref gr, xoffset + star, offset );
			}
		}

		/// <summary>
		/// Draws labels and pictures at their own Location plus the offsets. Nested panels are
		/// handled recursively, moving their content by the panel's location plus 10 on each axis.
		/// Other control types are ignored.
		/// </summary>
		public void GetPrintArea( System.Windows.Forms.Panel pnl, Graphics gr, int offsetx, int offset ) {
			foreach ( var ct in pnl.Controls ) {
				if ( ct is System.Windows.Forms.Label ) {
					System.Windows.Forms.Label t = (System.Windows.Forms.Label)ct;
					using ( var brush = new SolidBrush( t.ForeColor ) )
						gr.DrawString( t.Text, t.Font, brush, t.Location.X + offsetx, t.Location.Y + offset );
				}

				if ( ct is System.Windows.Forms.PictureBox ) {
					System.Windows.Forms.PictureBox p = (System.Windows.Forms.PictureBox)ct;
					gr.DrawImage( p.Image, new Rectangle( p.Location.X + offsetx, p.Location.Y + offset, p.Width, p.Height ) );
				}
				if ( ct is System.Windows.Forms.Panel ) {
					System.Windows.Forms.Panel p = (System.Windows.Forms.Panel)ct;
					GetPrintArea( p, gr, p.Location.X + offsetx + 10, p.Location.Y + offset + 10 );
				}
			}
		}


		private void CaptureScreen() {
			System.Drawing.Printing.PageSettings settings = printDocument1.PrinterSettings.DefaultPageSettings;
			System.Drawing.Printing.Margins margins = settings.Margins;
			System.Drawing.Printing.PaperSize paper = settings.PaperSize;

			// The page size in paper units with only the left and top margins taken off. For A4
			// (827 x 1169) with 100 margins this gives 727 across and 1069 down.
			int pageWidth = paper.Width - margins.Left;
			int pageLength = paper.Height - margins.Top;

			Graphics myGraphics;
			int offset = 0;
			int woffset = 10;

			// Fixed y of the two boxes. It does not depend on the page size.
			int paniere = 700;
			int spanel = 10;
			// On A4 (727 across) this is (727 - 40) / 2 = 343 by integer division.
			int wpanel = (pageWidth - 4 * spanel) / 2;
			System.Drawing.Image header = DoResizeImage( Properties.Resources.ImgHeader, pageWidth );
			System.Drawing.Image footer = DoResizeImage( Properties.Resources.ImgFooter, pageWidth );

			myGraphics = panel_header.CreateGraphics();
			myGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
			myGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
			myGraphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
			myGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

			if ( memoryImage != null )
				memoryImage.Dispose();
			// The bitmap takes its resolution from the header panel's screen graphics.
			memoryImage = new Bitmap( pageWidth, pageLength, myGraphics );
			Graphics g = Graphics.FromImage( memoryImage );
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
			g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
			g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
			g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;


			// Draws only a white outline; the bitmap is not filled.
			g.DrawRectangle( Pens.White, 0, 0, pageWidth, pageLength );
			Graphics pnlsensGraph = panel_sensors.CreateGraphics();

			CopyImageToOffset( header, memoryImage, 0, 0 );

			// offset now tracks the next free row below each drawn section.
			offset += header.Height + woffset;

			GetPrintArea( panel_header, g, 0, offset );
			offset += panel_header.Height + woffset;


			GetPrintArea( leftPrint1, g, spanel, offset, false );
			// Right-hand blocks are mirrored from pageWidth - 60, which is 667 on A4.
			GetPrintArea( leftPrint2, g, pageWidth - 6 * spanel, offset, true );

			// The second pair sits 200 below the first, reusing the same x positions.
			GetPrintArea( leftPrint3, g, spanel, offset + 200, false );
			GetPrintArea( leftPrint4, g, pageWidth - 6 * spanel, offset + 200, true );

			// Left box on A4: x 10, width 323, height 200.
			g.DrawRectangle( Pens.Black, 10, paniere, wpanel - 20, 200 );

			CopyImageToOffset( Properties.Resources.Rep_Repair, memoryImage, 3 * spanel, paniere + 5 );
			// A value of "-" means the field is empty and its line is skipped. The other lines
			// stay in fixed 20-unit steps starting 50 below the box top.
			var p = clsDefs.store.Anagrafica;
			if ( p.Garage != "-" ) {
				g.DrawString( p.Garage, this.Font, Brushes.Black, new PointF( 2 * spanel, paniere + 50 ) );
			}
			if ( p.Address != "-" ) {
				g.DrawString( p.Address, this.Font, Brushes.Black, new PointF( 2 * spanel, paniere + 70 ) );
			}
			if ( p.City != "-" ) {
				g.DrawString( p.City, this.Font, Brushes.Black, new PointF( 2 * spanel, paniere + 90 ) );
			}
			if ( p.Mail != "-" ) {
				g.DrawString( p.Mail, this.Font, Brushes.Black, new PointF( 2 * spanel, paniere + 110 ) );
			}
			// Right box on A4: starts at x 384 with width 303.
			g.DrawRectangle( Pens.Black, pageWidth - wpanel, paniere, wpanel - 40, 200 );
			CopyImageToOffset( Properties.Resources.Rep_note, memoryImage, pageWidth - wpanel + 2 * spanel, paniere + 5 );

			paniere += 50;
			// 700 + 50 + 200 = 950, so the signature area starts 50 below the boxes.
			paniere += 200;


			CopyImageToOffset( Properties.Resources.Rep_Firma, memoryImage, spanel, paniere );
			g.DrawLine( Pens.Black, new Point( 2 * spanel, paniere + 50 ), new Point( pageWidth - 4 * spanel, paniere + 50 ) );

			// Bottom-aligns the footer with the page length.
			CopyImageToOffset( footer, memoryImage, 0, pageLength - footer.Height );

			// Must come after all drawing, because PrintPage reads memoryImage.
			printDocument1.Print();
			g.Dispose();
			pnlsensGraph.Dispose();
			myGraphics.Dispose();
			header.Dispose();
			footer.Dispose();
		}

		private void button2_Click( object sender, System.EventArgs e ) {
			print();
		}

		private void updatePrinterStatus() {

			L_Printer.Text = printDocument1.PrinterSettings.PrinterName;
		}

		/// <summary>
		/// Cancelling keeps the current settings. OK replaces the whole PrinterSettings, not just
		/// the printer name.
		/// </summary>
		private void button1_Click( object sender, System.EventArgs e ) {
			if ( printDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK ) {
				printDocument1.PrinterSettings = printDialog1.PrinterSettings;
				updatePrinterStatus();
			}
		}

		/// <summary>
		/// The form is visible only while the page is captured and printed.
		/// </summary>
		public void print() {

			this.Show();
			CaptureScreen();
			this.Hide();
		}

		private void FormPrinter_Load( object sender, EventArgs e ) {

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			// Disposes memoryImage here as well as the designer components.
			if ( disposing && components != null ) {
				components.Dispose();
			}
			if ( disposing && memoryImage != null ) {
				memoryImage.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// The x positions of these controls do not affect the printout, because the LeftPrint
		/// overload of GetPrintArea uses its own offsets instead.
		/// </summary>
		private void InitializeComponent() {
			this.panel5 = new System.Windows.Forms.Panel();
			this.L_Printer = new System.Windows.Forms.Label();
			this.button2 = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.printDialog1 = new System.Windows.Forms.PrintDialog();
			this.panelData = new System.Windows.Forms.Panel();
			this.panel6 = new System.Windows.Forms.Panel();
			this.panel_header = new System.Windows.Forms.Panel();
			this.t_data = new System.Windows.Forms.Label();
			this.t_car = new System.Windows.Forms.Label();
			this.p_anagrafica = new System.Windows.Forms.Panel();
			this.l_city = new System.Windows.Forms.Label();
			this.l_mail = new System.Windows.Forms.Label();
			this.l_address = new System.Windows.Forms.Label();
			this.l_garage = new System.Windows.Forms.Label();
			this.panel_sensors = new System.Windows.Forms.TableLayoutPanel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.leftPrint1 = new WinBTP.Controls.LeftPrint();
			this.panel2 = new System.Windows.Forms.Panel();
			this.leftPrint3 = new WinBTP.Controls.LeftPrint();
			this.panel3 = new System.Windows.Forms.Panel();
			this.leftPrint4 = new WinBTP.Controls.LeftPrint();
			this.panel4 = new System.Windows.Forms.Panel();
			this.leftPrint2 = new WinBTP.Controls.LeftPrint();
			this.pageSetupDialog1 = new System.Windows.Forms.PageSetupDialog();
			this.panel5.SuspendLayout();
			this.panelData.SuspendLayout();
			this.panel6.SuspendLayout();
			this.panel_header.SuspendLayout();
			this.p_anagrafica.SuspendLayout();
			this.panel_sensors.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel4.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel5
			// 
			this.panel5.Controls.Add(this.L_Printer);
			this.panel5.Controls.Add(this.button2);
			this.panel5.Controls.Add(this.button1);
			this.panel5.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel5.Location = new System.Drawing.Point(0, 0);
			this.panel5.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.panel5.Name = "panel5";
			this.panel5.Size = new System.Drawing.Size(170, 47);
			this.panel5.TabIndex = 2;
			// 
			// L_Printer
			// 
			this.L_Printer.AutoSize = true;
			this.L_Printer.Font = new System.Drawing.Font("Tahoma", 10.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.L_Printer.Location = new System.Drawing.Point(4, 11);
			this.L_Printer.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.L_Printer.Name = "L_Printer";
			this.L_Printer.Size = new System.Drawing.Size(82, 22);
			this.L_Printer.TabIndex = 2;
			this.L_Printer.Text = "PRINTER";
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(785, 4);
			this.button2.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(75, 66);
			this.button2.TabIndex = 1;
			this.button2.Visible = false;
			this.button2.UseVisualStyleBackColor = true;
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(705, 4);
			this.button1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(75, 66);
			this.button1.TabIndex = 0;
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Visible = false;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// printDialog1
			// 
			this.printDialog1.UseEXDialog = true;
			// 
			// panelData
			// 
			this.panelData.BackColor = System.Drawing.Color.White;
			this.panelData.Controls.Add(this.panel6);
			this.panelData.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelData.Location = new System.Drawing.Point(0, 47);
			this.panelData.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.panelData.Name = "panelData";
			this.panelData.Size = new System.Drawing.Size(170, 0);
			this.panelData.TabIndex = 4;
			// 
			// panel6
			// 
			this.panel6.Controls.Add(this.panel_header);
			this.panel6.Controls.Add(this.p_anagrafica);
			this.panel6.Controls.Add(this.panel_sensors);
			this.panel6.Location = new System.Drawing.Point(0, 0);
			this.panel6.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.panel6.Name = "panel6";
			this.panel6.Size = new System.Drawing.Size(875, 913);
			this.panel6.TabIndex = 5;
			// 
			// panel_header
			// 
			this.panel_header.Controls.Add(this.t_data);
			this.panel_header.Controls.Add(this.t_car);
			this.panel_header.Location = new System.Drawing.Point(16, 6);
			this.panel_header.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.panel_header.Name = "panel_header";
			this.panel_header.Size = new System.Drawing.Size(289, 58);
			this.panel_header.TabIndex = 5;
			// 
			// t_data
			// 
			this.t_data.AutoSize = true;
			this.t_data.Font = new System.Drawing.Font("Tahoma", 10.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.t_data.Location = new System.Drawing.Point(696, 11);
			this.t_data.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.t_data.Name = "t_data";
			this.t_data.Size = new System.Drawing.Size(104, 22);
			this.t_data.TabIndex = 1;
			this.t_data.Text = "88/88/8888";
			// 
			// t_car
			// 
			this.t_car.AutoSize = true;
			this.t_car.Font = new System.Drawing.Font("Tahoma", 10.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.t_car.Location = new System.Drawing.Point(19, 11);
			this.t_car.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.t_car.Name = "t_car";
			this.t_car.Size = new System.Drawing.Size(43, 22);
			this.t_car.TabIndex = 0;
			this.t_car.Text = "CAR";
			// 
			// p_anagrafica
			// 
			this.p_anagrafica.Controls.Add(this.l_city);
			this.p_anagrafica.Controls.Add(this.l_mail);
			this.p_anagrafica.Controls.Add(this.l_address);
			this.p_anagrafica.Controls.Add(this.l_garage);
			this.p_anagrafica.Location = new System.Drawing.Point(8, 793);
			this.p_anagrafica.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.p_anagrafica.Name = "p_anagrafica";
			this.p_anagrafica.Size = new System.Drawing.Size(823, 117);
			this.p_anagrafica.TabIndex = 5;
			// 
			// l_city
			// 
			this.l_city.AutoSize = true;
			this.l_city.Location = new System.Drawing.Point(123, 62);
			this.l_city.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.l_city.Name = "l_city";
			this.l_city.Size = new System.Drawing.Size(29, 17);
			this.l_city.TabIndex = 3;
			this.l_city.Text = "city";
			// 
			// l_mail
			// 
			this.l_mail.AutoSize = true;
			this.l_mail.Location = new System.Drawing.Point(123, 86);
			this.l_mail.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.l_mail.Name = "l_mail";
			this.l_mail.Size = new System.Drawing.Size(33, 17);
			this.l_mail.TabIndex = 2;
			this.l_mail.Text = "mail";
			// 
			// l_address
			// 
			this.l_address.AutoSize = true;
			this.l_address.Location = new System.Drawing.Point(123, 37);
			this.l_address.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.l_address.Name = "l_address";
			this.l_address.Size = new System.Drawing.Size(59, 17);
			this.l_address.TabIndex = 1;
			this.l_address.Text = "address";
			// 
			// l_garage
			// 
			this.l_garage.AutoSize = true;
			this.l_garage.Location = new System.Drawing.Point(123, 12);
			this.l_garage.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.l_garage.Name = "l_garage";
			this.l_garage.Size = new System.Drawing.Size(53, 17);
			this.l_garage.TabIndex = 0;
			this.l_garage.Text = "garage";
			// 
			// panel_sensors
			// 
			this.panel_sensors.BackColor = System.Drawing.Color.Transparent;
			this.panel_sensors.BackgroundImage = global::WinBTP.Properties.Resources.ImgCar;
			this.panel_sensors.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.panel_sensors.ColumnCount = 2;
			this.panel_sensors.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.panel_sensors.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.panel_sensors.Controls.Add(this.panel1, 0, 0);
			this.panel_sensors.Controls.Add(this.panel2, 1, 0);
			this.panel_sensors.Controls.Add(this.panel3, 1, 1);
			this.panel_sensors.Controls.Add(this.panel4, 0, 1);
			this.panel_sensors.Location = new System.Drawing.Point(5, 82);
			this.panel_sensors.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.panel_sensors.Name = "panel_sensors";
			this.panel_sensors.RowCount = 2;
			this.panel_sensors.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.panel_sensors.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.panel_sensors.Size = new System.Drawing.Size(828, 703);
			this.panel_sensors.TabIndex = 4;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.leftPrint1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(3, 2);
			this.panel1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(408, 347);
			this.panel1.TabIndex = 0;
			// 
			// leftPrint1
			// 
			this.leftPrint1.AutoSize = true;
			this.leftPrint1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.leftPrint1.BackColor = System.Drawing.Color.White;
			this.leftPrint1.CurMode = WinBTP.Controls.LeftPrint.Mode.Left;
			this.leftPrint1.Location = new System.Drawing.Point(11, 4);
			this.leftPrint1.Margin = new System.Windows.Forms.Padding(5);
			this.leftPrint1.Name = "leftPrint1";
			this.leftPrint1.Size = new System.Drawing.Size(287, 224);
			this.leftPrint1.TabIndex = 0;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.leftPrint3);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(417, 2);
			this.panel2.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(408, 347);
			this.panel2.TabIndex = 1;
			// 
			// leftPrint3
			// 
			this.leftPrint3.AutoSize = true;
			this.leftPrint3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.leftPrint3.BackColor = System.Drawing.Color.White;
			this.leftPrint3.CurMode = WinBTP.Controls.LeftPrint.Mode.Rigth;
			this.leftPrint3.Location = new System.Drawing.Point(52, 4);
			this.leftPrint3.Margin = new System.Windows.Forms.Padding(5);
			this.leftPrint3.Name = "leftPrint3";
			this.leftPrint3.Size = new System.Drawing.Size(287, 224);
			this.leftPrint3.TabIndex = 1;
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.leftPrint4);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel3.Location = new System.Drawing.Point(417, 353);
			this.panel3.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(408, 348);
			this.panel3.TabIndex = 2;
			// 
			// leftPrint4
			// 
			this.leftPrint4.AutoSize = true;
			this.leftPrint4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.leftPrint4.BackColor = System.Drawing.Color.White;
			this.leftPrint4.CurMode = WinBTP.Controls.LeftPrint.Mode.Rigth;
			this.leftPrint4.Location = new System.Drawing.Point(52, 4);
			this.leftPrint4.Margin = new System.Windows.Forms.Padding(5);
			this.leftPrint4.Name = "leftPrint4";
			this.leftPrint4.Size = new System.Drawing.Size(287, 224);
			this.leftPrint4.TabIndex = 2;
			// 
			// panel4
			// 
			this.panel4.Controls.Add(this.leftPrint2);
			this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel4.Location = new System.Drawing.Point(3, 353);
			this.panel4.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(408, 348);
			this.panel4.TabIndex = 3;
			// 
			// leftPrint2
			// 
			this.leftPrint2.AutoSize = true;
			this.leftPrint2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.leftPrint2.BackColor = System.Drawing.Color.White;
			this.leftPrint2.CurMode = WinBTP.Controls.LeftPrint.Mode.Left;
			this.leftPrint2.Location = new System.Drawing.Point(11, 4);
			this.leftPrint2.Margin = new System.Windows.Forms.Padding(5);
			this.leftPrint2.Name = "leftPrint2";
			this.leftPrint2.Size = new System.Drawing.Size(287, 224);
			this.leftPrint2.TabIndex = 1;
			// 
			// FormPrinter
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(170, 43);
			this.ControlBox = false;
			this.Controls.Add(this.panelData);
			this.Controls.Add(this.panel5);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.Name = "FormPrinter";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "FormPrinter";
			this.Load += new System.EventHandler(this.FormPrinter_Load);
			this.panel5.ResumeLayout(false);
			this.panel5.PerformLayout();
			this.panelData.ResumeLayout(false);
			this.panel6.ResumeLayout(false);
			this.panel_header.ResumeLayout(false);
			this.panel_header.PerformLayout();
			this.p_anagrafica.ResumeLayout(false);
			this.p_anagrafica.PerformLayout();
			this.panel_sensors.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			this.panel4.ResumeLayout(false);
			this.panel4.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
}
}
