// Stand-in for the Windows-only System.Speech assembly (Mono has none): the members ozRepSounds
// calls. SpeechSynthesizer.Speak really speaks, through Debian's espeak-ng, to the default audio device.
using System;
using System.Diagnostics;

namespace System.Speech.AudioFormat
{
	public enum AudioBitsPerSample { Eight = 8, Sixteen = 16 }

	public enum AudioChannel { Mono = 1, Stereo = 2 }

	public enum EncodingFormat { Pcm = 1, ALaw = 6, ULaw = 7 }

	public class SpeechAudioFormatInfo
	{
		public EncodingFormat EncodingFormat { get; private set; }
		public int SamplesPerSecond { get; private set; }
		public int BitsPerSample { get; private set; }
		public int ChannelCount { get; private set; }
		public int AverageBytesPerSecond { get; private set; }
		public int BlockAlign { get; private set; }

		public SpeechAudioFormatInfo(int samplesPerSecond, AudioBitsPerSample bitsPerSample, AudioChannel channel)
			: this(EncodingFormat.Pcm, samplesPerSecond, (int)bitsPerSample, (int)channel,
			       samplesPerSecond * (int)bitsPerSample / 8 * (int)channel, (int)bitsPerSample / 8 * (int)channel, null)
		{
		}

		/// <summary>
		/// formatSpecificData is dropped here, whereas the System.Speech class keeps a copy of it,
		/// which its FormatSpecificData method returns.
		/// </summary>
		public SpeechAudioFormatInfo(EncodingFormat encodingFormat, int samplesPerSecond, int bitsPerSample, int channelCount,
		                             int averageBytesPerSecond, int blockAlign, byte[] formatSpecificData)
		{
			EncodingFormat = encodingFormat;
			SamplesPerSecond = samplesPerSecond;
			BitsPerSample = bitsPerSample;
			ChannelCount = channelCount;
			AverageBytesPerSecond = averageBytesPerSecond;
			BlockAlign = blockAlign;
		}
	}
}

namespace System.Speech.Synthesis
{
	public class SpeechSynthesizer : IDisposable
	{
		/// <summary>Speaks the text and returns when it has been spoken.</summary>
		public void Speak(string textToSpeak)
		{
			var info = new ProcessStartInfo("espeak-ng") { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardError = true };
			using (var process = Process.Start(info))
			{
				process.StandardInput.Write(textToSpeak);
				process.StandardInput.Close();
				string error = process.StandardError.ReadToEnd();
				process.WaitForExit();
				if (process.ExitCode != 0)
					throw new InvalidOperationException("espeak-ng: " + error.Trim());
			}
		}

		/// <summary>
		/// Dispose frees nothing in this stub, because each Speak call starts and ends its own
		/// espeak-ng process.
		/// </summary>
		public void Dispose()
		{
		}
	}
}
