using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace dgsample3
{


	public class Form1 : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		public Form1() => InitializeComponent();

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing )
			{
				if(components != null)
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
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(292, 266);
			this.Name = "Form1";
			this.Text = "Form1";
			this.Load += new System.EventHandler(this.Form1_Load);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Form1 f=new Form1();
			PririVelDG DG;
			PririVelTexture Tex;
			double nextFrame;
			double frameLength;

			// nextFrame holds the tick at which the next frame is due; frameLength is the frame
			// length in milliseconds, 1000/60 ≈ 16.67.
			nextFrame=Environment.TickCount;
			frameLength=1000.0f/60;

			f.Show();
			// The window must be shown and sized before the device is created, since the device
			// takes its back buffer from this client area.
			f.ClientSize=new Size(800,600);

			// Creating the device also hands it to PririVelTexture, so the texture must be loaded
			// after this line.
			DG=new PririVelDG(f);
			Tex=new PririVelTexture("logo.jpg",new Size(512,256));

			while(f.Created)
			{
				if (Environment.TickCount >= nextFrame)
				{
					// A frame is drawn only while still inside its time slot; if the loop fell
					// behind, late slots are skipped without drawing so the animation catches up.
					if (Environment.TickCount < nextFrame + frameLength)
					{
						DG.Begin();

						//clear screen with a cycling color
						int r = (int)(130 + 125 * Math.Sin(Environment.TickCount / 1000.0));
						// Each channel ranges 5..255, so FromArgb never gets a value outside
						// 0..255.
						int g = (int)(130 + 125 * Math.Sin(Environment.TickCount / 900.0));
						int bl = (int)(130 + 125 * Math.Sin(Environment.TickCount / 1100.0));
						DG.Clear(Color.FromArgb(r, g, bl));

						//draw some boxes
						double angle = Environment.TickCount / 1500.0;
						DG.DrawBox(400 + (int)(300d * Math.Cos(angle)), 300 + (int)(200d * Math.Sin(angle)), 100, 100, Color.FromArgb(bl, r, g));
						// Boxes and pictures sit a quarter turn apart on an ellipse with radii 300
						// and 200 about the centre (400,300).
						DG.DrawBox(400 + (int)(300d * Math.Cos(angle + Math.PI)), 300 + (int)(200d * Math.Sin(angle + Math.PI)), 100, 100);
						DG.DrawTexture(Tex, 400 + (int)(300d * Math.Cos(angle + Math.PI / 2)), 300 + (int)(200d * Math.Sin(angle + Math.PI / 2)), 256, 128, 0, 0, 1, 1, Color.White);
						DG.DrawTexture(Tex, 400 + (int)(300d * Math.Cos(angle - Math.PI / 2)), 300 + (int)(200d * Math.Sin(angle - Math.PI / 2)), 256, 128, 0, 0, 1, 1, Color.FromArgb(g, bl, r));

						DG.End();

						DG.Present();
					}

					nextFrame += frameLength;
				}
				// Pumps window messages so closing the form ends the loop through f.Created.
				Application.DoEvents();
			}
		}

		private void Form1_Load(object sender, EventArgs e) { }
	}
}
