/*
 * Loads an image file, scales it to a given size and makes a Direct3D texture from it on a device
 * shared by all instances through a static, set-only property. That device must be set before any
 * instance is built, since the constructor loads at once.
 */
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace dgsample3
{
	/// <summary>
	/// Summary description for PririVelTexture.
	/// </summary>
	public class PririVelTexture
	{
		public Texture tex;
		private static Microsoft.DirectX.Direct3D.Device dev;

		public static Microsoft.DirectX.Direct3D.Device Direct3DDevice
		{
			set=>dev=value;
		}
		public PririVelTexture(string FileName,Size size)
		{
			tex=LoadTexture(FileName,size);
		}

		private Texture LoadTexture(string fileName,Size size)
		{
			Texture texture=null;

			// load file
			Bitmap load=new Bitmap(fileName);

			// resize
			Bitmap resize=new Bitmap(size.Width,size.Height);
			// Stretches the image to exactly size, such as 512x256, whatever the file's
			// dimensions.
			Graphics graphics=Graphics.FromImage(resize);
			graphics.DrawImage(load,0,0,size.Width,size.Height);
			graphics.Dispose();
			load.Dispose();

			// create texture
			texture=Texture.FromBitmap(dev,resize,0,Pool.Managed);
			resize.Dispose();

			return texture;
		}

        public Texture Texture => tex;
    }
}
