/*
 * Encodes AudioClips as 16-bit PCM WAV data in a file or a byte array, and builds new clips with
 * leading silence added or with quiet edges cut. Encoding reserves a 44-byte zero header, appends
 * the converted samples and then seeks back to fill in the header, because the RIFF size field
 * needs the final stream length. The silence helpers copy a clip's interleaved samples, edit the
 * list in whole frames of channels samples each, and create a new clip from the result, so the
 * clip-taking versions leave the source clip unchanged.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class SaveWav
{
    const int HEADER_SIZE = 44;


    public static bool SaveToFile(string filename, AudioClip clip, string _path)
    {
        if (clip != null)
        {
            // The check ignores case, so "take.WAV" is kept as it is.
            if (!filename.ToLower().EndsWith(".wav")){
            filename += ".wav";
            }

            string filepath = Path.Combine(_path, filename);
            Directory.CreateDirectory(Path.GetDirectoryName(filepath));
            Debug.Log("SaveWav.SaveToFile.0  filepath: " + filepath + "  dir: "+ Path.GetDirectoryName(filepath));

            // The data must be written before WriteHeader, which reads the stream length for the
            // RIFF size; disposing the stream closes the file.
            using (var fileStream = CreateFile(filepath))
            {
                ConvertAndWrite(fileStream, clip);

                WriteHeader(fileStream, clip);
            }
            Debug.Log("SaveWav.SaveToFile.1  return true.");

            return true;
        }
        Debug.Log("SaveWav.SaveToFile.1  return false.");
        return false;
    }

    public static bool SaveToMemory(AudioClip clip, out byte[] bytes)
    {
        bytes = null;
        if (clip != null)
        {
            using (var memoryStream = CreateMemory())
            {
                ConvertAndWrite(memoryStream, clip);

                WriteHeader(memoryStream, clip);

                // ToArray runs inside the using block, before disposal, and the array holds the
                // header and the samples.
                bytes = memoryStream.ToArray();
            }

            return true;
        }

        return false;
    }

    #region 묵음 삽입
    /// <summary>
    /// 앞쪽에 묵음을 넣는다.
    /// </summary>
    public static AudioClip AttachSilence(AudioClip clip, float s_time)
    {
        if (clip != null)
        {
            //다행스럽게도 이 함수는 멀티 채널에도 대응하고 있다.
            float[] sample = new float[clip.samples * clip.channels];
            // The list starts with s_time * frequency * channels zero floats ahead of the clip
            // data; 0.5 s of stereo at 44100 Hz adds 44100 zeros.
            clip.GetData(sample, 0);

            var samples = new List<float>(new float[(int)(s_time * clip.frequency) * clip.channels]);
            samples.AddRange(sample);

            // Length in frames is the total float count divided by channels, and the new clip
            // keeps the source name, channel count and frequency.
            var temp = AudioClip.Create(clip.name, samples.Count / clip.channels, clip.channels, clip.frequency, false);
            Debug.Log("SaveWav.AttachSilence.0   t_sample.Count: " + samples.Count + "   t_clip.length: " + temp.length);
            temp.SetData(samples.ToArray(), 0);

            return temp;
        }
        return null;
    }
    #endregion

    #region 묵음 삭제
    /// <summary>
    /// 이 함수는 pitch 변경해서는 안된다.
    /// </summary>
    /// <param name="clip"></param>
    /// <param name="min"></param>
    /// <returns></returns>
    public static AudioClip TrimSilence(AudioClip clip, float min)
    {
        
        if (clip != null)
        {
            //다행스럽게도 이 함수는 멀티 채널에도 대응하고 있다.
            float[] sample = new float[clip.samples * clip.channels];
            clip.GetData(sample, 0);

            var temp = TrimSilence(new List<float>(sample), min, clip.channels, clip.frequency);

            return temp;
        }
        return null;
    }

    public static AudioClip TrimSilence(List<float> samples, float min, int channels, int hz)
    {
        return TrimSilence(samples, min, channels, hz, false);
    }

    /// <summary>
    /// Shortens the caller's list in place, then copies it into a new clip named TempClip.
    /// </summary>
    public static AudioClip TrimSilence(List<float> samples, float min, int channels, int hz, bool stream)
    {
        // Works on interleaved raw floats, comparing each one's magnitude with min. With min 0.01,
        // the head is cut before the frame of the first sample louder than ±0.01 and the tail is
        // cut after the frame of the last one.
        int i = 0;

        //앞쪽
        for (i = 0; i < samples.Count; i++)
        {
            if (Mathf.Abs(samples[i]) > min)
            {
                break;
            }
        }
        // Rounds the cut down to a frame start and never removes the last frame: in stereo, a
        // first loud value at index 5 removes 4, and an all-quiet 10-float list removes 8.
        samples.RemoveRange(0, Mathf.Min(i - i % channels, samples.Count - channels));

        //뒤쪽
        for (i = samples.Count - 1; i > 0; i--)
        {
            if (Mathf.Abs(samples[i]) > min)
            {
                break;
            }
        }
        // Moves i to the start of the frame after the one holding the last loud value: stereo
        // index 5 gives 6, so floats 0 to 5 stay, and if nothing is loud i stops at 0 and one
        // frame is kept.
        i = i + channels - i % channels;
        samples.RemoveRange(i, samples.Count - i);

        AudioClip clip = AudioClip.Create("TempClip", samples.Count / channels, channels, hz, stream);
        clip.SetData(samples.ToArray(), 0);

        return clip;
    }

    /// <summary>
    /// 이 함수는 pitch 변경해서는 안된다.
    /// </summary>
    /// <param name="clip"></param>
    /// <param name="min"></param>
    /// <returns></returns>
    public static AudioClip TrimSilenceNoAbsolute(AudioClip clip, float min)
    {
        if (clip != null)
        {
            //다행스럽게도 이 함수는 멀티 채널에도 대응하고 있다.
            float[] sample = new float[clip.samples * clip.channels];
            clip.GetData(sample, 0);

            var temp = TrimSilenceNoAbsolute(new List<float>(sample), min, clip.channels, clip.frequency, false);

            return temp;
        }
        return null;
    }

    private static AudioClip TrimSilenceNoAbsolute(List<float> samples, float min, int channels, int hz, bool stream)
    {
        int i = 0;

        //앞쪽
        for (i = 0; i < samples.Count-1; i++)
        {
            // Compares signed values, so only positive samples above min count as sound and strong
            // negative swings are treated as silence.
            if (samples[i] > min)
            {
                break;
            }
        }
        // Cuts back to the start of the first loud sample's frame, so stereo index 5 removes 4
        // floats.
        samples.RemoveRange(0, i - i % channels);

        //뒤쪽
        for (i = samples.Count - 1; i > 1; i--)
        {
            if (samples[i] > min)
            {
                break;
            }
        }
        // Keeps at least one frame for non-empty input, so AudioClip.Create never gets a zero
        // length.
        i = Mathf.Max(channels, i - i % channels);
        samples.RemoveRange(i, samples.Count - i);

        AudioClip clip = AudioClip.Create("TempClip", samples.Count / channels, channels, hz, stream);
        clip.SetData(samples.ToArray(), 0);

        return clip;
    }
    #endregion 묵음 삭제

    static FileStream CreateFile(string filepath)
    {
        var fileStream = new FileStream(filepath, FileMode.Create);

        // Allocate enough empty bytes to hold the header
        var bytesToWrite = HEADER_SIZE;
        byte byteValue = 0x00;
        for (var i = 0; i < bytesToWrite; i++)
        {
            fileStream.WriteByte(byteValue);
        }

        return fileStream;
    }

    static MemoryStream CreateMemory()
    {
        var memoryStream = new MemoryStream();

        // Allocate enough empty bytes to hold the header
        var bytesToWrite = HEADER_SIZE;
        byte byteValue = 0x00;
        for (var i = 0; i < bytesToWrite; i++)
        {
            memoryStream.WriteByte(byteValue);
        }

        return memoryStream;
    }

    static void ConvertAndWrite(Stream stream, AudioClip clip)
    {
        byte[] bytesData;

        if (clip != null)
        {
            var samples = new float[clip.samples * clip.channels];
            clip.GetData(samples, 0);

            short[] intData = new short[samples.Length];

            bytesData = new byte[samples.Length * 2];

            // Floats from -1 to 1 map to -32767 to 32767, and 0.5 becomes 16383 because the cast
            // drops the fraction.
            int rescaleFactor = 32767; // maximum value of a short (2^15-1)

            for (var i = 0; i < samples.Length; i++)
            {
                intData[i] = (short)(samples[i] * rescaleFactor);

                var byteArr = new byte[2];
                // BitConverter uses machine byte order, which matches the little-endian WAV layout
                // on little-endian hardware; each short fills two bytes at offset i * 2.
                byteArr = System.BitConverter.GetBytes(intData[i]);

                byteArr.CopyTo(bytesData, i * 2);
            }
        }
        else
        {
            bytesData = new byte[0];
        }
        stream.Write(bytesData, 0, bytesData.Length);
    }

    static void WriteHeader(Stream stream, AudioClip clip)
    {
        if (clip != null)
        {
            var hz = clip.frequency;
            var channels = clip.channels;
            var samples = clip.samples;

            stream.Seek(0, SeekOrigin.Begin);

            byte[] riff = System.Text.Encoding.UTF8.GetBytes("RIFF");
            stream.Write(riff, 0, 4);

            // The RIFF size counts everything after its own 8-byte prefix: 1 s of mono 44100 Hz
            // audio is 88200 data bytes, a 88244-byte stream, and 88236 here.
            byte[] chunkSize = System.BitConverter.GetBytes(stream.Length - 8);
            stream.Write(chunkSize, 0, 4);

            byte[] wave = System.Text.Encoding.UTF8.GetBytes("WAVE");
            stream.Write(wave, 0, 4);

            byte[] fmt = System.Text.Encoding.UTF8.GetBytes("fmt ");
            stream.Write(fmt, 0, 4);

            byte[] subChunk1 = System.BitConverter.GetBytes(16);
            stream.Write(subChunk1, 0, 4);

            ushort one = 1;

            byte[] audioFormat = System.BitConverter.GetBytes(one);
            stream.Write(audioFormat, 0, 2);

            // GetBytes(int) gives 4 bytes and only the first 2 are written, which are the low
            // bytes on little-endian hardware.
            byte[] numChannels = System.BitConverter.GetBytes(channels);
            stream.Write(numChannels, 0, 2);

            byte[] sampleRate = System.BitConverter.GetBytes(hz);
            stream.Write(sampleRate, 0, 4);

            byte[] byteRate = System.BitConverter.GetBytes(hz * channels * 2); // sampleRate * bytesPerSample*number of channels
            stream.Write(byteRate, 0, 4);

            // Bytes per frame, so stereo 16-bit gives 4 and the byte rate above is 44100 * 4 =
            // 176400.
            ushort blockAlign = (ushort)(channels * 2);
            stream.Write(System.BitConverter.GetBytes(blockAlign), 0, 2);

            ushort bps = 16;
            byte[] bitsPerSample = System.BitConverter.GetBytes(bps);
            stream.Write(bitsPerSample, 0, 2);

            byte[] datastring = System.Text.Encoding.UTF8.GetBytes("data");
            stream.Write(datastring, 0, 4);

            // The data size uses the clip's frame count, which matches the bytes ConvertAndWrite
            // produced from the same clip.
            byte[] subChunk2 = System.BitConverter.GetBytes(samples * channels * 2);
            stream.Write(subChunk2, 0, 4);
        }
    }
}
