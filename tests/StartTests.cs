using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization=true)]

namespace dgsample3.Tests
{
	public class StartTests
	{
		[Fact]
		public void MainAnimatesTheWindowUntilItCloses()
		{
			// Main loads logo.jpg from the working folder, as the start command runs it.
			Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
			Size client=Size.Empty;
			Bitmap frame=null;
			var timer=new Timer{Interval=1000};
			timer.Tick+=(sender,e)=>
			{
				timer.Stop();
				var form=Application.OpenForms.OfType<Form1>().Single();
				client=form.ClientSize;
				frame=new Bitmap(form.BackgroundImage);
				form.Close();
			};
			timer.Start();

			typeof(Form1).Assembly.EntryPoint.Invoke(null,null);

			Assert.Equal(new Size(800,600),client);
			Assert.Equal(client,frame.Size);
			// The logo quad drawn with a white tint shows the white placeholder, at most 28 pixels
			// of its 256 cut off at a side of the window and its edges blended.
			int white=0;
			for(int y=0;y<600;y++)
				for(int x=0;x<800;x++)
					if(frame.GetPixel(x,y).ToArgb()==Color.White.ToArgb())white++;
			Assert.InRange(white,200*128,256*128);
		}
	}
}
