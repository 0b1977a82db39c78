/*
 * A control-panel page that lists SystemInfo values. On the Start event it queries device,
 * graphics, processor, feature-support and memory properties, then checks support for a fixed list
 * of RenderTextureFormat values. It joins all of these into one text and caches it. Draw only
 * shows that cached text in a single box, so nothing is queried again while the panel is open.
 */
using UnityEngine;
using System.Text;

namespace Common.Support {
	public class UnitySystemInfoControlPanel: MonoBehaviour, IControlPanelDrawer, IControlPanelEventHandler {
		public UnitySystemInfoControlPanel () {
		}
		
		// PROPERTIES
		string	staticInfoString	= null;
		// CONTROLPANELEVENTHANDLER
		void IControlPanelEventHandler.OnEvent( ControlPanelEvent e ) {
			switch ( e ) {
				case ControlPanelEvent.Start:
					// Each line has the form name=value ending in \n, the same format as the
					// application panel's info text, so the box reads as one key per line.
					StringBuilder sb = new StringBuilder();
					// Device identity comes first, then graphics, processor, support flags and
					// memory. These groups are not separated in the output itself.
					sb.AppendFormat( "deviceModel={0}\n", SystemInfo.deviceModel );
					sb.AppendFormat( "deviceName={0}\n", SystemInfo.deviceName );
					sb.AppendFormat( "deviceType={0}\n", SystemInfo.deviceType );
					sb.AppendFormat( "deviceUniqueIdentifier={0}\n", SystemInfo.deviceUniqueIdentifier );
					
					sb.AppendFormat( "graphicsDeviceID={0}\n", SystemInfo.graphicsDeviceID );
					sb.AppendFormat( "graphicsDeviceName={0}\n", SystemInfo.graphicsDeviceName );
					sb.AppendFormat( "graphicsDeviceVendor={0}\n", SystemInfo.graphicsDeviceVendor );
					sb.AppendFormat( "graphicsDeviceVendorID={0}\n", SystemInfo.graphicsDeviceVendorID );
					sb.AppendFormat( "graphicsDeviceVersion={0}\n", SystemInfo.graphicsDeviceVersion );
					sb.AppendFormat( "graphicsMemorySize={0}\n", SystemInfo.graphicsMemorySize  );
					sb.AppendFormat( "graphicsPixelFillrate={0}\n", SystemInfo.graphicsPixelFillrate  );
					sb.AppendFormat( "graphicsShaderLevel={0}\n", SystemInfo.graphicsShaderLevel  );
					
					sb.AppendFormat( "maxTextureSize={0}\n", SystemInfo.maxTextureSize  );
					sb.AppendFormat( "npotSupport={0}\n", SystemInfo.npotSupport  );
					sb.AppendFormat( "operatingSystem={0}\n", SystemInfo.operatingSystem  );
					sb.AppendFormat( "processorCount={0}\n", SystemInfo.processorCount  );
					sb.AppendFormat( "processorType={0}\n", SystemInfo.processorType  );
					
					sb.AppendFormat( "supportedRenderTargetCount={0}\n", SystemInfo.supportedRenderTargetCount  );
					sb.AppendFormat( "supports3DTextures={0}\n", SystemInfo.supports3DTextures  );
					sb.AppendFormat( "supportsAccelerometer={0}\n", SystemInfo.supportsAccelerometer  );
					sb.AppendFormat( "supportsComputeShaders={0}\n", SystemInfo.supportsComputeShaders  );
					sb.AppendFormat( "supportsGyroscope={0}\n", SystemInfo.supportsGyroscope  );
					sb.AppendFormat( "supportsImageEffects={0}\n", SystemInfo.supportsImageEffects );
					sb.AppendFormat( "supportsInstancing={0}\n", SystemInfo.supportsInstancing  );
					sb.AppendFormat( "supportsLocationService={0}\n", SystemInfo.supportsLocationService );
					sb.AppendFormat( "supportsRenderTextures={0}\n", SystemInfo.supportsRenderTextures );
					sb.AppendFormat( "supportsRenderToCubemap={0}\n", SystemInfo.supportsRenderToCubemap  );
					sb.AppendFormat( "supportsShadows={0}\n", SystemInfo.supportsShadows  );
					sb.AppendFormat( "supportsSparseTextures={0}\n", SystemInfo.supportsSparseTextures  );
					sb.AppendFormat( "supportsStencil={0}\n", SystemInfo.supportsStencil  );
					sb.AppendFormat( "supportsVertexPrograms={0}\n", SystemInfo.supportsVertexPrograms  );
					sb.AppendFormat( "supportsVibration={0}\n", SystemInfo.supportsVibration  );
					
					// Only systemMemorySize gets an Mb suffix. The other sizes, such as
					// graphicsMemorySize, print as bare numbers.
					sb.AppendFormat( "systemMemorySize={0}Mb\n", SystemInfo.systemMemorySize );
					// A blank line separates the property list from the render-texture-format
					// section below.
					sb.AppendLine();
					
					// Each format gets a format:bool line, using a colon instead of an equals
					// sign. The formats are named one by one rather than enumerated from
					// RenderTextureFormat, so any format not listed here is not reported.
					sb.AppendLine( "[SupportsRenderTextureFormat]" );
					sb.AppendFormat( "ARGB1555:{0}\n", SystemInfo.SupportsRenderTextureFormat( RenderTextureFormat.ARGB1555 ) );
					sb.AppendFormat( "ARGB32:{0}\n", SystemInfo.SupportsRenderTextureFormat( RenderTextureFormat.ARGB32 ) );
					sb.AppendFormat( "ARGB4444:{0}\n", SystemInfo.SupportsRenderTextureFormat( RenderTextureFormat.ARGB4444 ) );
					sb.AppendFormat( "ARGBFloat:{0}\n", SystemInfo.SupportsRenderTextureFormat( RenderTextureFormat.ARGBFloat ) );
					sb.AppendFormat( "ARGBHalf:{0}\n", SystemInfo.SupportsRenderTextureFormat( RenderTextureFormat.ARGBHalf ) );
					sb.AppendFormat( "ARGBInt:{0}\n", SystemInfo.SupportsRenderTextureFormat( RenderTextureFormat.ARGBInt ) );
					sb.AppendFormat( "Default:{0}\n", SystemInfo.SupportsRenderTextureFormat( RenderTextureFormat.Default ) );
					sb.AppendFormat( "DefaultHDR:{0}\n", SystemInfo.SupportsRenderTextureFormat( RenderTextureFormat.DefaultHDR ) );
					sb.AppendFormat( "Depth:{0}\n", SystemInfo.SupportsRenderTextureFormat( RenderTextureFormat.Depth ) );
					sb.AppendFormat( "R8:{0}\n", SystemInfo.SupportsRenderTextureFormat( RenderTextureFormat.R8 ) );
					sb.AppendFormat( "RFloat:{0}\n", SystemInfo.SupportsRenderTextureFormat( RenderTextureFormat.RFloat ) );
					sb.AppendFormat( "RGB565:{0}\n", SystemInfo.SupportsRenderTextureFormat( RenderTextureFormat.RGB565 ) );
					sb.AppendFormat( "RGFloat:{0}\n", SystemInfo.SupportsRenderTextureFormat( RenderTextureFormat.RGFloat ) );
					sb.AppendFormat( "RGHalf:{0}\n", SystemInfo.SupportsRenderTextureFormat( RenderTextureFormat.RGHalf ) );
					sb.AppendFormat( "RGInt:{0}\n", SystemInfo.SupportsRenderTextureFormat( RenderTextureFormat.RGInt ) );
					sb.AppendFormat( "RHalf:{0}\n", SystemInfo.SupportsRenderTextureFormat( RenderTextureFormat.RHalf ) );
					sb.AppendFormat( "RInt:{0}\n", SystemInfo.SupportsRenderTextureFormat( RenderTextureFormat.RInt ) );
					
					staticInfoString = sb.ToString();
					break;
			}
		}
		// CONTROLPANELDRAWER
		void IControlPanelDrawer.Draw( Rect r ) {
			// All cached lines go into this one box, which shows nothing built yet if Draw runs
			// before the Start event.
			GUILayout.Box( staticInfoString, CP.LO( 0.99f, 0.9f ) );
			
		}
	}
}
