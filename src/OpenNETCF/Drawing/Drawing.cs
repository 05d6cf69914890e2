/*
 * Drawing enums: ContentAlignment gives each position its own bit, FrameType backs the raised and
 * sunken border constants, and DashStyle and PixelFormat list pen and pixel formats.
 */
namespace OpenNETCF.Drawing {
	public enum ContentAlignment : int {
		TopLeft = 1,
		TopCenter = 2,
		TopRight = 4,
		MiddleLeft = 16,
		MiddleCenter = 32,
		MiddleRight = 64,
		BottomLeft = 256,
		BottomCenter = 512,
		BottomRight = 1024
	}

	public enum FrameType : int {
		Caption = 1,
		Scroll = 3,
		Button = 4
	}
}

namespace OpenNETCF.Drawing.Drawing2D {
	public enum DashStyle : int {
		Solid = 0,
		Dash = 1
	}
}

namespace OpenNETCF.Drawing.Imaging {
	public enum PixelFormat : int {
		Format16bppRgb555 = 135173,
		Format16bppRgb565 = 135174,
		Format24bppRgb = 137224
	}
}
