/*
 * Declares embedded IDispatch interfaces for driving a media player. The player object exposes its
 * play state, a controls object for transport and position, a settings object for volume, and the
 * current media item with its name and duration. Each member is invoked by DispId, so the ids and
 * the enum values must match the player's type library.
 */
namespace WMPLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("74C09E02-F828-11D2-A74B-00A0C905F36E"), TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IWMPControls
    {
        [DispId(0x33)]
        void play();
        [DispId(0x35)]
        void pause();
        [DispId(0x36)]
        void fastForward();
        [DispId(0x37)]
        void fastReverse();
        /// <summary>
        /// Reads and writes go through the same DispId, and the setter takes its value as an input
        /// parameter.
        /// </summary>
        [DispId(0x38)]
        double currentPosition { get; [param: In] set; }
    }

    [ComImport, TypeIdentifier, Guid("94D55E95-3FAC-11D3-B155-00C04F79FAA6"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IWMPMedia
    {
        [DispId(0x2fc)]
        string name { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(0x2f5)]
        double duration { get; }
    }

    [ComImport, TypeIdentifier, Guid("6C497D62-8919-413C-82DB-E935FB3EC584"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IWMPPlayer4 : IWMPCore3, IWMPCore2, IWMPCore
    {
        /// <summary>
        /// Returned values are compared against WMPPlayState, whose members are its implicit
        /// ordinals.
        /// </summary>
        [DispId(10)]
        WMPPlayState playState { get; }
        [DispId(4)]
        IWMPControls controls { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(5)]
        IWMPSettings settings { [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// Both directions marshal as interface pointers, so assigning a media object replaces the
        /// item the player holds.
        /// </summary>
        [DispId(6)]
        IWMPMedia currentMedia { [return: MarshalAs(UnmanagedType.Interface)] get; [param: In, MarshalAs(UnmanagedType.Interface)] set; }
    }

    [ComImport, Guid("9104D1AB-80C9-4FED-ABF0-2E6417A6DF14"), TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IWMPSettings
    {
        [DispId(0x6b)]
        int volume { get; [param: In] set; }
    }

    /// <summary>
    /// Members number from zero upward in declared order, so reordering them would change what
    /// playState values mean.
    /// </summary>
    [TypeIdentifier("6bf52a50-394a-11d3-b153-00c04f79faa6", "WMPLib.WMPPlayState")]
    public enum WMPPlayState
    {
        wmppsUndefined,
        wmppsStopped,
        wmppsPaused,
        wmppsPlaying,
        wmppsScanForward,
        wmppsScanReverse,
        wmppsBuffering,
        wmppsWaiting,
        wmppsMediaEnded,
        wmppsTransitioning,
        wmppsReady,
        wmppsReconnecting,
        wmppsLast
    }
}
