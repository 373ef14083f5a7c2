using System.Runtime.InteropServices;

namespace DeviceLibrary.RemovableMedia
{
	/// <summary>
	/// Descriptor to handle type data
	/// </summary>
	[StructLayoutAttribute(LayoutKind.Sequential)]
	internal struct SecurityAttrib
	{
		/// <summary>
		/// Each field is declared as a 64-bit long, so this layout differs from the native
		/// SECURITY_ATTRIBUTES of a DWORD, a pointer and a BOOL.
		/// </summary>
		public long nLength;
		public long lpSecurityDescriptor;
		public long bInheritHandle; 
	}
}
