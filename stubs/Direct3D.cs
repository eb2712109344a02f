// Stand-in for Managed DirectX 9 (Microsoft.DirectX and Microsoft.DirectX.Direct3D), which runs on
// Windows alone and is served by no registry here. It holds only the members dgsample3 calls and
// draws with System.Drawing into a back buffer the size of the window's client area, which Present
// shows as the window's background image.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Microsoft.DirectX
{
	public class GraphicsStream
	{
		private Array target;

		internal GraphicsStream(Array target)=>this.target=target;
		public void Write(Array data)=>Array.Copy(data,target,data.Length);
	}
}

namespace Microsoft.DirectX.Direct3D
{
	public enum DeviceType{Hardware}
	public enum CreateFlags{SoftwareVertexProcessing}
	public enum SwapEffect{Discard}
	public enum PresentInterval{Immediate}
	public enum Cull{None}
	public enum ClearFlags{Target}
	public enum Pool{Managed}
	public enum PrimitiveType{TriangleStrip}
	public enum Usage{}
	public enum LockFlags{}
	public enum VertexFormats{}
	public enum ResultCode{Success,DeviceLost,DeviceNotReset}

	public class PresentParameters
	{
		public bool Windowed;
		public SwapEffect SwapEffect;
		public PresentInterval PresentationInterval;
	}

	public class RenderStates
	{
		public Cull CullMode;
		public bool Lighting;
	}

	public class CustomVertex
	{
		public struct TransformedColoredTextured
		{
			public float X,Y,Z,Tu,Tv;
			public int Color;
			public const VertexFormats Format=0;
		}
	}

	public class VertexBuffer
	{
		internal CustomVertex.TransformedColoredTextured[] Vertices;

		public VertexBuffer(Type vertexType,int numVerts,Device device,Usage usage,VertexFormats vertexFormat,Pool pool)
			=>Vertices=new CustomVertex.TransformedColoredTextured[numVerts];
		public GraphicsStream Lock(int offsetToLock,int sizeToLock,LockFlags flags)=>new GraphicsStream(Vertices);
		public void Unlock(){}
	}

	public class Texture
	{
		internal Bitmap Picture;

		// Keeps a copy, since the caller may dispose its bitmap once the texture is made.
		public static Texture FromBitmap(Device device,Bitmap image,Usage usage,Pool pool)=>new Texture{Picture=new Bitmap(image)};
	}

	public class Device
	{
		private Control window;
		private Bitmap backBuffer;
		private Graphics graphics;
		private Texture texture;
		private VertexBuffer stream;
		private bool lost;

		public RenderStates RenderState{get;}=new RenderStates();
		public VertexFormats VertexFormat{get;set;}

		public Device(int adapter,DeviceType deviceType,Control renderWindow,CreateFlags behaviorFlags,PresentParameters[] presentationParameters)
		{
			window=renderWindow;
			backBuffer=new Bitmap(window.ClientSize.Width,window.ClientSize.Height);
			graphics=Graphics.FromImage(backBuffer);
		}

		public void Clear(ClearFlags flags,Color color,float zdepth,int stencil)=>graphics.Clear(color);
		public void BeginScene(){}
		public void EndScene(){}
		public void SetTexture(int stage,Texture texture)=>this.texture=texture;
		public void SetStreamSource(int streamNumber,VertexBuffer streamData,int offsetInBytes)=>stream=streamData;

		/// <summary>
		/// Draws the strip as the rectangle from vertex 0 to vertex 3: with a texture, the part of it
		/// that their Tu,Tv select, tinted by the vertex colour; without, the four vertex colours
		/// blended across it.
		/// </summary>
		public void DrawPrimitives(PrimitiveType primitiveType,int startVertex,int primitiveCount)
		{
			var v=stream.Vertices;
			var dest=Rectangle.FromLTRB((int)v[0].X,(int)v[0].Y,(int)v[3].X,(int)v[3].Y);
			if(texture==null)
			{
				// Bilinear filtering of a 2×2 picture, sampled between its pixel centres.
				using(var corners=new Bitmap(2,2))
				{
					for(int i=0;i<4;i++)corners.SetPixel(i%2,i/2,Color.FromArgb(v[i].Color));
					graphics.DrawImage(corners,dest,0.5f,0.5f,1,1,GraphicsUnit.Pixel);
				}
				return;
			}
			var tint=Color.FromArgb(v[0].Color);
			var size=texture.Picture.Size;
			using(var attributes=new ImageAttributes())
			{
				attributes.SetColorMatrix(new ColorMatrix{Matrix00=tint.R/255f,Matrix11=tint.G/255f,Matrix22=tint.B/255f,Matrix33=tint.A/255f});
				graphics.DrawImage(texture.Picture,dest,v[0].Tu*size.Width,v[0].Tv*size.Height,(v[3].Tu-v[0].Tu)*size.Width,(v[3].Tv-v[0].Tv)*size.Height,GraphicsUnit.Pixel,attributes);
			}
		}

		/// <summary>
		/// Not a Managed DirectX member: lets a test lose the device, as a display mode change does.
		/// It can be reset at once.
		/// </summary>
		public void Lose()=>lost=true;

		// A device whose window is gone stays lost; one lost otherwise waits for Reset.
		public bool CheckCooperativeLevel(out int result)
		{
			result=(int)(window.IsDisposed?ResultCode.DeviceLost:lost?ResultCode.DeviceNotReset:ResultCode.Success);
			return result==(int)ResultCode.Success;
		}

		public void Reset(params PresentParameters[] presentationParameters)=>lost=false;

		public void Present()
		{
			// A window that is gone leaves nothing to show on, as a lost device does.
			if(window.IsDisposed||lost)throw new InvalidOperationException("Device lost");
			var shown=window.BackgroundImage;
			window.BackgroundImage=(Image)backBuffer.Clone();
			shown?.Dispose();
		}
	}
}
