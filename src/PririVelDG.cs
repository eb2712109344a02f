/*
 * Wraps a windowed Direct3D device tied to a control and draws screen-space rectangles with it.
 * Each draw fills one shared four-vertex array, copies it into a vertex buffer and renders it as a
 * two-triangle strip, either untextured or with a texture. The constructor also gives the device
 * to PririVelTexture, so textures must be created after it. Callers bracket draws with Begin and
 * End, then call Present.
 */
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace dgsample3
{
	/// <summary>
	/// Summary description for PririVelDG.
	/// </summary>
	public class PririVelDG
	{
		private Microsoft.DirectX.Direct3D.Device device = null;
		private CustomVertex.TransformedColoredTextured[] verts = null;
		private VertexBuffer vertexBuffer = null;
		private PresentParameters params_ = new PresentParameters();


		public PririVelDG(Control wind)
		{
			params_.Windowed =true;
			params_.SwapEffect = SwapEffect.Discard;
			params_.PresentationInterval = PresentInterval.Immediate;

			device=new Microsoft.DirectX.Direct3D.Device(0
				,DeviceType.Hardware
				,wind
				,CreateFlags.SoftwareVertexProcessing
				,new PresentParameters[]{params_});

			// Culling off lets each quad show whatever its winding; lighting off shows the vertex
			// colours as given.
			device.RenderState.CullMode=Cull.None;
			device.RenderState.Lighting=false;

			verts=new CustomVertex.TransformedColoredTextured[4];

			// Sized for exactly one quad, which drawRectPrim overwrites on every draw; the managed
			// pool keeps the buffer usable across a Reset.
			vertexBuffer = new VertexBuffer(typeof(CustomVertex.TransformedColoredTextured),4,device,0,CustomVertex.TransformedColoredTextured.Format,Pool.Managed);
				
			PririVelTexture.Direct3DDevice=device;
		}

		public void Clear(Color color)=>device.Clear(ClearFlags.Target,color,1.0f,0);
		public void Begin()=>device.BeginScene();
		public void End()=>device.EndScene();
		public void Present()
		{
			if(device==null)return;
			// Present errors, such as a lost device, are swallowed and the frame is dropped. A lost
			// device is reset, with the render states it loses, as soon as it can be, so that later
			// frames show again.
			try{device.Present();}
			catch
			{
				int result;
				try
				{
					// Reset is tried only when the device reports it can be reset; while it is
					// still lost, nothing happens and a later Present tries again.
					if(!device.CheckCooperativeLevel(out result)&&result==(int)ResultCode.DeviceNotReset)
					{
						device.Reset(params_);
						device.RenderState.CullMode=Cull.None;
						device.RenderState.Lighting=false;
					}
				}catch{}
			}
		}

		public void DrawBox(int x,int y,int w,int h,Color color)
		{
			// Corners go top-left, top-right, bottom-left, bottom-right, the order a triangle
			// strip needs to cover the rectangle. Halving is integer: x=400, w=100 spans 350 to
			// 450.
			verts[0].X=x - w/2;
			verts[0].Y=y - h/2;
			verts[0].Tu=0;
			verts[0].Tv=0;
			verts[1].X=x + w/2;
			verts[1].Y=y - h/2;
			verts[1].Tu=1;
			verts[1].Tv=0;
			verts[2].X=x - w/2;
			verts[2].Y=y + h/2;
			verts[2].Tu=0;
			verts[2].Tv=1;
			verts[3].X=x + w/2;
			verts[3].Y=y + h/2;
			verts[3].Tu=1;
			verts[3].Tv=1;

			for (int i=0;i<4;i++)
			{
				verts[i].Z=0;
				verts[i].Color=color.ToArgb();

			}

			// With no texture bound, only the vertex colour shows.
			device.SetTexture(0,null);
			drawRectPrim(verts);
		}

		public void DrawBox(int x,int y,int w,int h)
		{
			verts[0].X=x - w/2;
			verts[0].Y=y - h/2;
			verts[0].Tu=0;
			verts[0].Tv=0;
			verts[1].X=x + w/2;
			verts[1].Y=y - h/2;
			verts[1].Tu=1;
			verts[1].Tv=0;
			verts[2].X=x - w/2;
			verts[2].Y=y + h/2;
			verts[2].Tu=0;
			verts[2].Tv=1;
			verts[3].X=x + w/2;
			verts[3].Y=y + h/2;
			verts[3].Tu=1;
			verts[3].Tv=1;

			for (int i=0;i<4;i++) verts[i].Z=0;

			// The four corner colours blend across the quad into a gradient.
			verts[0].Color=Color.Red.ToArgb();
			verts[1].Color=Color.Blue.ToArgb();
			verts[2].Color=Color.Green.ToArgb();
			verts[3].Color=Color.Yellow.ToArgb();

			device.SetTexture(0,null);
			drawRectPrim(verts);
		}


		private void drawRectPrim(CustomVertex.TransformedColoredTextured[] verts)
		{
			if (device==null)return;

			// A size of 0 locks the whole buffer.
			GraphicsStream verticesStream = vertexBuffer.Lock(0,0,0);
			verticesStream.Write(verts);
			vertexBuffer.Unlock();

			device.SetStreamSource(0,vertexBuffer,0);
			device.VertexFormat = CustomVertex.TransformedColoredTextured.Format;	
			device.DrawPrimitives(PrimitiveType.TriangleStrip,0,2);
		}

		public void DrawTexture(PririVelTexture Tex,int x,int y,int w,int h,float tu,float tv,float tw,float th,Color color)
		{
			verts[0].X=x - w/2;
			verts[0].Y=y - h/2;
			verts[0].Tu=tu;
			verts[0].Tv=tv;
			verts[1].X=x + w/2;
			verts[1].Y=y - h/2;
			// tu and tv give the top-left texture coordinate and tw and th its span, so 0,0,1,1
			// maps the whole texture.
			verts[1].Tu=tu+tw;
			verts[1].Tv=tv;
			verts[2].X=x - w/2;
			verts[2].Y=y + h/2;
			verts[2].Tu=tu;
			verts[2].Tv=tv+th;
			verts[3].X=x + w/2;
			verts[3].Y=y + h/2;
			verts[3].Tu=tu+tw;
			verts[3].Tv=tv+th;

			for (int i=0;i<4;i++)
			{
				verts[i].Z=0;
				verts[i].Color=color.ToArgb();

			}

			device.SetTexture(0,Tex.Texture);
			drawRectPrim(verts);
		}

	}
}
