/*
 * Declares the part of the SAPI automation types that the voice helper needs: a token collection
 * read by position, a voice interface exposing the current voice, Speak and GetVoices, and the
 * flag enum passed to Speak. Callers take a token from GetVoices, assign it to Voice, then call
 * Speak with a combination of flags.
 */
namespace SpeechLib
{
	using System;
	using System.Runtime.InteropServices;
	using System.Runtime.CompilerServices;
	using System.Reflection;
    using System.Collections;

	/// <summary>
	/// This is an embedded COM interop type. The GUID, DispIds and vtable slots must match the
	/// installed SAPI type library, or calls fail at runtime. Each _VtblGapN_M method holds the M
	/// native slots of members not declared here.
	/// </summary>
	[ComImport, TypeIdentifier, DefaultMember("Item"), Guid("9285B776-2E7B-4BC0-B53E-580EB6FA967F")]
	public interface ISpeechObjectTokens : IEnumerable
	{
		void _VtblGap1_1();
		[DispId(0), MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		SpObjectToken Item([In] int Index);
	}

	/// <summary>
	/// Only Voice, Speak and GetVoices can be called through this interface; the gap methods around
	/// them keep each of the three at its native slot.
	/// </summary>
	[ComImport, TypeIdentifier, Guid("269316D8-57BD-11D2-9EEE-00C04F797396")]
	public interface ISpeechVoice
	{
		void _VtblGap1_1();
		[DispId(2)]
		SpObjectToken Voice
		{
			[DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
			[DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
			[param: In, MarshalAs(UnmanagedType.Interface)]
			set;
		}
		void _VtblGap2_18();
		/// <summary>
		/// The native int result comes back unchanged; with SVSFlagsAsync the call returns before
		/// the text has been heard.
		/// </summary>
		[DispId(0xc), MethodImpl(MethodImplOptions.InternalCall)]
        int Speak([In, MarshalAs(UnmanagedType.BStr)] string Text, [In] SpeechVoiceSpeakFlags Flags = SpeechVoiceSpeakFlags.SVSFDefault);
		void _VtblGap3_4();
		[DispId(0x11), MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
        ISpeechObjectTokens GetVoices([In, MarshalAs(UnmanagedType.BStr)] string RequiredAttributes = "", [In, MarshalAs(UnmanagedType.BStr)] string OptionalAttributes = "");
    }

#pragma warning disable 1591
	/// <summary>
	/// Values are bit flags combined with |; SVSFParseAutodetect is 0, so it equals SVSFDefault and
	/// applies whenever neither parse bit is set.
	/// </summary>
	[TypeIdentifier("c866ca3a-32f7-11d2-9602-00c04f8ee628", "SpeechLib.SpeechVoiceSpeakFlags")]
	public enum SpeechVoiceSpeakFlags
	{
		SVSFDefault = 0,
		SVSFlagsAsync = 1,
		SVSFPurgeBeforeSpeak = 2,
		SVSFIsFilename = 4,
		SVSFIsXML = 8,
		SVSFIsNotXML = 0x10,
		SVSFPersistXML = 0x20,
		SVSFNLPSpeakPunc = 0x40,
		SVSFParseSapi = 0x80,
		SVSFParseSsml = 0x100,
		SVSFParseAutodetect = 0,
		SVSFNLPMask = 0x40,
		/// <summary>
		/// SVSFParseMask is SVSFParseSapi | SVSFParseSsml (0x80 | 0x100), and SVSFNLPMask covers
		/// only the SVSFNLPSpeakPunc bit.
		/// </summary>
		SVSFParseMask = 0x180,
		SVSFVoiceMask = 0x1ff,
		/// <summary>
		/// -512 is ~0x1FF, that is, every bit outside SVSFVoiceMask.
		/// </summary>
		SVSFUnusedFlags = -512
	}
}
