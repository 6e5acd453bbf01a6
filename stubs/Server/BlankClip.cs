// Stand-in for the game's media server (audio downloads such as https://media.example/Audio/...):
// not the real service. Every clip is the same blank one.
using System;
using System.IO;
using System.Text;

/// <summary>A 1-second silent WAV: PCM, 16-bit, mono, 8 kHz, built in code.</summary>
static class BlankClip
{
    public static readonly byte[] Wav = Build(8000, 1);

    static byte[] Build(int sampleRate, int seconds)
    {
        const short channels = 1, bits = 16;
        int dataSize = sampleRate * seconds * channels * bits / 8;
        using var ms = new MemoryStream();
        using var w = new BinaryWriter(ms, Encoding.ASCII);
        w.Write(Encoding.ASCII.GetBytes("RIFF"));
        w.Write(36 + dataSize);
        w.Write(Encoding.ASCII.GetBytes("WAVE"));
        w.Write(Encoding.ASCII.GetBytes("fmt "));
        w.Write(16);                                   // fmt chunk size
        w.Write((short)1);                             // PCM
        w.Write(channels);
        w.Write(sampleRate);
        w.Write(sampleRate * channels * bits / 8);     // byte rate
        w.Write((short)(channels * bits / 8));         // block align
        w.Write(bits);
        w.Write(Encoding.ASCII.GetBytes("data"));
        w.Write(dataSize);
        w.Write(new byte[dataSize]);
        w.Flush();
        return ms.ToArray();
    }
}
