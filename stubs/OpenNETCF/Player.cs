// Stand-in for OpenNETCF.Media.WaveAudio (OpenNETCF's wave player on the device), which no package
// registry serves. It stands in for the sound device: Play reads the wave stream it is given,
// works out how long the sound lasts from its header, and raises DonePlaying when the sound would
// have ended. Nothing is sent to a sound device, so it never hangs or throws where there is none.
using System;
using System.IO;
using System.Threading;

namespace OpenNETCF.Media.WaveAudio
{
    public delegate void WaveDoneHandler(object sender, IntPtr wParam, IntPtr lParam);

    public class Player
    {
        private Timer playing;

        public event WaveDoneHandler DonePlaying;

        /// <summary>
        /// Reads the whole stream now (the caller may close it at once) and plays it in the
        /// background.
        /// </summary>
        public void Play(Stream s)
        {
            byte[] wave = new byte[s.Length - s.Position];
            int read = 0;
            while (read < wave.Length)
            {
                int n = s.Read(wave, read, wave.Length - read);
                if (n <= 0)
                    break;
                read += n;
            }
            Stop();
            playing = new Timer(delegate { Done(); }, null, Duration(wave, read), Timeout.Infinite);
        }

        public void Stop()
        {
            if (playing != null)
                playing.Dispose();
            playing = null;
        }

        private void Done()
        {
            Stop();
            if (DonePlaying != null)
                DonePlaying(this, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Milliseconds of sound in a RIFF/WAVE file: the data chunk's size over the fmt chunk's
        /// byte rate. Anything else lasts no time.
        /// </summary>
        private static int Duration(byte[] wave, int length)
        {
            if (length < 12 || BitConverter.ToUInt32(wave, 0) != 0x46464952 || BitConverter.ToUInt32(wave, 8) != 0x45564157)
                return 0;
            long byteRate = 0;
            for (int pos = 12; pos + 8 <= length; )
            {
                uint id = BitConverter.ToUInt32(wave, pos);
                long size = BitConverter.ToUInt32(wave, pos + 4);
                if (id == 0x20746d66 && pos + 20 <= length) // "fmt "
                    byteRate = BitConverter.ToUInt32(wave, pos + 16);
                else if (id == 0x61746164) // "data"
                    return byteRate > 0 ? (int)(Math.Min(size, length - pos - 8) * 1000 / byteRate) : 0;
                pos += 8 + (int)size + (int)(size & 1);
            }
            return 0;
        }
    }
}
