/*
 * Tests drawing through the form by running whole frames and reading pixels of the image the form
 * shows as its background. Each test gets its own form with an 800×600 client area and a drawing
 * object built on it, and disposes the form afterwards. Frame runs one frame in a fixed order:
 * begin, clear to black, the test's drawing, end, present. It then returns whatever image the form
 * holds, so a dropped frame returns the image already shown.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using Xunit;

namespace dgsample3.Tests
{
	/// <summary>
	/// Each test joins the classes as Main does and reads the window's pixels after Present.
	/// </summary>
	public class DrawTests : IDisposable
	{
		private Form1 form=new Form1();
		private PririVelDG DG;

		public DrawTests()
		{
			form.Show();
			form.ClientSize=new Size(800,600);
			DG=new PririVelDG(form);
		}

		public void Dispose()=>form.Dispose();

		private Bitmap Frame(Action draw)
		{
			DG.Begin();
			DG.Clear(Color.Black);
			draw();
			DG.End();
			DG.Present();
			return (Bitmap)form.BackgroundImage;
		}

		private static void AssertColour(Color expected,Bitmap frame,int x,int y,int tolerance=0)
		{
			Color actual=frame.GetPixel(x,y);
			// Alpha is not compared, and each colour channel may differ by up to the tolerance.
			Assert.True(Math.Abs(expected.R-actual.R)<=tolerance&&Math.Abs(expected.G-actual.G)<=tolerance&&Math.Abs(expected.B-actual.B)<=tolerance,
				$"at {x},{y}: expected {expected}, got {actual}");
		}

		[Fact]
		public void ClearFillsTheFrame()
		{
			Color colour=Color.FromArgb(10,20,30);
			Bitmap frame=Frame(()=>DG.Clear(colour));
			AssertColour(colour,frame,0,0);
			AssertColour(colour,frame,400,300);
			AssertColour(colour,frame,799,599);
		}

		[Fact]
		public void BoxInOneColourCoversItsSizeAboutItsCentre()
		{
			// The size is centred on 100,200: 60×40 covers x 70..129 and y 180..219, so 69, 130,
			// 179 and 220 lie just outside.
			Bitmap frame=Frame(()=>DG.DrawBox(100,200,60,40,Color.Orange));
			AssertColour(Color.Orange,frame,70,180);
			AssertColour(Color.Orange,frame,129,219);
			AssertColour(Color.Black,frame,69,200);
			AssertColour(Color.Black,frame,130,200);
			AssertColour(Color.Black,frame,100,179);
			AssertColour(Color.Black,frame,100,220);
		}

		[Fact]
		public void FourColourBoxHasRedBlueGreenYellowCorners()
		{
			Bitmap frame=Frame(()=>DG.DrawBox(400,300,100,100));
			// The box spans 350..449 on each axis, and these probes sit just inside its corners,
			// where blending with the neighbouring corners shifts channels a little; a tolerance
			// of 12 allows for that.
			AssertColour(Color.Red,frame,351,251,12);
			AssertColour(Color.Blue,frame,448,251,12);
			AssertColour(Color.Green,frame,351,348,12);
			AssertColour(Color.Yellow,frame,448,348,12);
		}

		[Fact]
		public void TextureShowsTheSelectedPartOfTheLoadedPictureTinted()
		{
			string file=Path.Combine(Path.GetTempPath(),"dgsample3-halves.png");
			using(var picture=new Bitmap(300,100))
			{
				using(Graphics graphics=Graphics.FromImage(picture))
				{
					graphics.Clear(Color.White);
					graphics.FillRectangle(Brushes.Blue,150,0,150,100);
				}
				picture.Save(file);
			}
			// The picture is white on its left half and blue on its right.
			var Tex=new PririVelTexture(file,new Size(512,256));
			File.Delete(file);
			Color tint=Color.FromArgb(100,150,200);

			Bitmap frame=Frame(()=>
			{
				DG.DrawTexture(Tex,200,150,256,128,0,0,1,1,Color.White);
				DG.DrawTexture(Tex,600,150,256,128,0.5f,0,0.5f,1,Color.White);
				DG.DrawTexture(Tex,400,450,256,128,0,0,1,1,tint);
			});

			// The first quad spans x 72..327, so 136 lies a quarter of the way in, in the white
			// half, and 264 lies three quarters in, in the blue. The second quad starts at u 0.5,
			// so both of its probes show blue.
			AssertColour(Color.White,frame,136,150);
			AssertColour(Color.Blue,frame,264,150);
			AssertColour(Color.Blue,frame,536,150);
			AssertColour(Color.Blue,frame,664,150);
			// The tint scales each channel: white becomes the tint itself, and blue 0,0,255
			// becomes 0,0,200. A tolerance of 1 covers rounding.
			AssertColour(tint,frame,336,450,1);
			AssertColour(Color.FromArgb(0,0,tint.B),frame,464,450,1);
		}

		[Fact]
		public void PresentShowsTheFrameDropsItWhileTheDeviceIsLostAndOnceTheWindowIsGone()
		{
			Bitmap shown=Frame(()=>DG.Clear(Color.Red));
			AssertColour(Color.Red,shown,400,300);

			// A lost device drops one frame, then is reset and shows the next.
			var device=(Microsoft.DirectX.Direct3D.Device)typeof(PririVelDG).GetField("device",BindingFlags.NonPublic|BindingFlags.Instance).GetValue(DG);
			device.Lose();
			// While the device is lost the frame is dropped, so Frame returns the very image shown
			// before.
			Assert.Same(shown,Frame(()=>DG.Clear(Color.Green)));
			shown=Frame(()=>DG.Clear(Color.Green));
			AssertColour(Color.Green,shown,400,300);

			form.Close();

			// Once the form is closed, no new frame is shown and the last image stays.
			Assert.Same(shown,Frame(()=>DG.Clear(Color.Blue)));
		}
	}
}
