// Stand-in for CoreAudioApi.MasterVolume, the audio-device library the volume and mute tiles
// use: the master volume and mute of the default playback endpoint and the mute of the default
// recording endpoint, through Windows' Core Audio COM interfaces (IMMDeviceEnumerator,
// IAudioEndpointVolume). Where there is no Core Audio (no Windows, no device) the constructor
// throws, and the tiles stay not applicable.
using System;
using System.Runtime.InteropServices;

namespace CoreAudioApi
{
    public class MasterVolume
    {
        private Guid m_eventContext = Guid.Empty;
        private readonly IMMDeviceEnumerator m_enumerator;
        private readonly IAudioEndpointVolume m_speaker;

        public MasterVolume()
        {
            m_enumerator = (IMMDeviceEnumerator)new MMDeviceEnumerator();
            m_speaker = GetEndpointVolume(EDataFlow.eRender);
        }

        /// <summary>
        /// The master volume, 0..100.
        /// </summary>
        public bool GetVolumeLevel(ref int level)
        {
            float scalar;
            if (m_speaker.GetMasterVolumeLevelScalar(out scalar) != 0)
            {
                return false;
            }
            level = (int)Math.Round(scalar * 100);
            return true;
        }

        public bool SetVolumeLevel(int level)
        {
            float scalar = Math.Max(0, Math.Min(100, level)) / 100f;
            return m_speaker.SetMasterVolumeLevelScalar(scalar, ref m_eventContext) == 0;
        }

        public bool GetVolumeMuteStatus(ref bool mute)
        {
            return m_speaker.GetMute(out mute) == 0;
        }

        public bool SetVolumeMuteStatus(bool mute)
        {
            return m_speaker.SetMute(mute, ref m_eventContext) == 0;
        }

        public bool GetMicrophoneMuteStatus(ref bool mute)
        {
            try
            {
                return GetEndpointVolume(EDataFlow.eCapture).GetMute(out mute) == 0;
            }
            catch (COMException)
            {
                return false; // no recording device
            }
        }

        public bool SetMicrophoneMuteStatus(bool mute)
        {
            try
            {
                return GetEndpointVolume(EDataFlow.eCapture).SetMute(mute, ref m_eventContext) == 0;
            }
            catch (COMException)
            {
                return false;
            }
        }

        private IAudioEndpointVolume GetEndpointVolume(EDataFlow flow)
        {
            IMMDevice device;
            Marshal.ThrowExceptionForHR(m_enumerator.GetDefaultAudioEndpoint(flow, ERole.eMultimedia, out device));
            Guid iid = typeof(IAudioEndpointVolume).GUID;
            object endpoint;
            Marshal.ThrowExceptionForHR(device.Activate(ref iid, CLSCTX_ALL, IntPtr.Zero, out endpoint));
            return (IAudioEndpointVolume)endpoint;
        }

        private const int CLSCTX_ALL = 0x17;

        private enum EDataFlow { eRender, eCapture, eAll }

        private enum ERole { eConsole, eMultimedia, eCommunications }

        [ComImport, Guid("BCDE0395-E52F-467C-8E3D-C4579291692E")]
        private class MMDeviceEnumerator
        {
        }

        [ComImport, Guid("A95664D2-9614-4F35-A746-DE8DB63617E6"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IMMDeviceEnumerator
        {
            [PreserveSig] int EnumAudioEndpoints(EDataFlow dataFlow, int stateMask, out IntPtr devices);
            [PreserveSig] int GetDefaultAudioEndpoint(EDataFlow dataFlow, ERole role, out IMMDevice endpoint);
        }

        [ComImport, Guid("D666063F-1587-4E43-81F1-B948E807363F"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IMMDevice
        {
            [PreserveSig] int Activate(ref Guid iid, int clsCtx, IntPtr activationParams, [MarshalAs(UnmanagedType.IUnknown)] out object endpoint);
        }

        [ComImport, Guid("5CDF2C82-841E-4546-9722-0CF74078229A"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IAudioEndpointVolume
        {
            [PreserveSig] int RegisterControlChangeNotify(IntPtr notify);
            [PreserveSig] int UnregisterControlChangeNotify(IntPtr notify);
            [PreserveSig] int GetChannelCount(out uint count);
            [PreserveSig] int SetMasterVolumeLevel(float levelDB, ref Guid eventContext);
            [PreserveSig] int SetMasterVolumeLevelScalar(float level, ref Guid eventContext);
            [PreserveSig] int GetMasterVolumeLevel(out float levelDB);
            [PreserveSig] int GetMasterVolumeLevelScalar(out float level);
            [PreserveSig] int SetChannelVolumeLevel(uint channel, float levelDB, ref Guid eventContext);
            [PreserveSig] int SetChannelVolumeLevelScalar(uint channel, float level, ref Guid eventContext);
            [PreserveSig] int GetChannelVolumeLevel(uint channel, out float levelDB);
            [PreserveSig] int GetChannelVolumeLevelScalar(uint channel, out float level);
            [PreserveSig] int SetMute([MarshalAs(UnmanagedType.Bool)] bool mute, ref Guid eventContext);
            [PreserveSig] int GetMute([MarshalAs(UnmanagedType.Bool)] out bool mute);
        }
    }
}
