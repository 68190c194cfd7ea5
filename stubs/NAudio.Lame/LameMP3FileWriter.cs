// Stand-in for the NAudio.Lame package, which is not served here. It gathers the PCM written to it
// in a WAV file beside the output and, when disposed, encodes that into the MP3 at the output path
// with NAudio's Media Foundation encoder, then deletes the WAV.
using System;
using System.IO;
using NAudio.Wave;

namespace NAudio.Lame
{
    public class LameMP3FileWriter : IDisposable
    {
        private readonly string outputPath;
        private readonly string wavPath;
        private readonly int bitRate;
        private readonly WaveFileWriter wavWriter;

        public LameMP3FileWriter(string outFileName, WaveFormat format, int bitRate)
        {
            outputPath = outFileName;
            wavPath = Path.ChangeExtension(outFileName, ".wav");
            this.bitRate = bitRate;
            wavWriter = new WaveFileWriter(wavPath, format);
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            wavWriter.Write(buffer, offset, count);
        }

        public void Dispose()
        {
            wavWriter.Dispose();
            using (var reader = new WaveFileReader(wavPath))
            {
                // The bit rate is given in kbps; the encoder takes bits per second.
                MediaFoundationEncoder.EncodeToMp3(reader, outputPath, bitRate * 1000);
            }
            File.Delete(wavPath);
        }
    }
}
