using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using GatewayHost;
using SmsCenter;
using Xunit;

// The sound reporting plug-in run by the gateway host stand-in, with the forwarder and garviNia's
// VodafoneHu template (to the SmsCenter stand-in on 127.0.0.1) making the message events. ALSA's
// default device appends to a file here, so what was played or spoken is measured in bytes.
[CollectionDefinition("ozRepSounds", DisableParallelization = true)]
public class ozRepSoundsCollection
{
}

// Run alone: beside the Parlay X driver tests, the stand-in's callbacks to the driver's listener were
// seen reset on Mono.
[Collection("ozRepSounds")]
public class ozRepSoundsTests : IDisposable
{
	readonly Host host = new Host(TextWriter.Null);
	readonly HttpListener listener;
	readonly VodafoneHuProvider center = new VodafoneHuProvider();
	readonly string dir = Path.Combine(Path.GetTempPath(), "ozRepSoundsTests" + Guid.NewGuid().ToString("N"));
	readonly string wav;
	static readonly string playedFile = Path.Combine(Path.GetDirectoryName(typeof(ozRepSoundsTests).Assembly.Location), "ozRepSoundsTests.raw");
	readonly long before;
	const long Held = 8000;

	static ozRepSoundsTests()
	{
		File.Delete(playedFile);
		File.WriteAllText(playedFile + ".conf", "</usr/share/alsa/alsa.conf>\npcm.!default { type file; slave.pcm \"null\"; file \"|cat >>" + playedFile + "\"; format \"raw\" }\n");
		Environment.SetEnvironmentVariable("ALSA_CONFIG_PATH", playedFile + ".conf");
	}

	public ozRepSoundsTests()
	{
		Directory.CreateDirectory(dir);
		before = Size();
		wav = Path.Combine(dir, "tone.wav");
		WriteWav(wav, 24000);
		center.CallbackUrl = "http://127.0.0.1:" + TestNet.FreePort() + "/Receive/";
		string url;
		listener = TestNet.Serve(center, out url);
		host.DataDir = Path.Combine(dir, "hostdata");
		Run("load rep snd " + typeof(ozRepSounds.Main).Assembly.Location);
		Run("load app fwd " + typeof(ozAppForwarder.Main).Assembly.Location);
		Run("load conn vf " + typeof(garviNia.Main).Assembly.Location);
		Run("config vf tSelectedTemplate=VodafoneHu&tSendUrl=" + url + "/send&tListenUrl=" + center.CallbackUrl + "&tHttpUsername=vfuser&PasswordHTTP=vfpass");
		Run("connect vf");
	}

	public void Dispose()
	{
		host.Execute("quit");
		listener.Close();
		Directory.Delete(dir, true);
	}

	string Run(string line)
	{
		return host.Execute(line);
	}

	static void WriteWav(string path, int dataBytes)
	{
		using (BinaryWriter w = new BinaryWriter(File.Create(path)))
		{
			w.Write("RIFF".ToCharArray()); w.Write(36 + dataBytes); w.Write("WAVEfmt ".ToCharArray());
			w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16);
			w.Write("data".ToCharArray()); w.Write(dataBytes);
			for (int i = 0; i < dataBytes / 2; i++)
				w.Write((short)(Math.Sin(i * 0.3) * 8000));
		}
	}

	/// <summary>The bytes espeak-ng makes of the text.</summary>
	long Spoken(string text)
	{
		string file = Path.Combine(dir, "expected.wav");
		using (Process p = Process.Start(new ProcessStartInfo("espeak-ng", "-w " + file + " \"" + text + "\"") { UseShellExecute = false }))
			p.WaitForExit();
		return new FileInfo(file).Length - 44;
	}

	/// <summary>
	/// The growth of the played file once it has not grown for two seconds. Mono leaves a played
	/// WAV's device open until it is collected, and till then the file device holds back the last
	/// buffer (half a second) of it.
	/// </summary>
	long Played()
	{
		long last = -1, size = 0;
		for (int same = 0, i = 0; same < 5 && i < 100; i++, same = size == last ? same + 1 : 0)
		{
			last = size;
			Thread.Sleep(400);
			GC.Collect();
			GC.WaitForPendingFinalizers();
			size = Size();
		}
		return size - before;
	}

	static long Size()
	{
		return File.Exists(playedFile) ? new FileInfo(playedFile).Length : 0;
	}

	[Fact]
	public void FormPostIsSavedAndLoadedAtTheNextStart()
	{
		Assert.Contains("ID=\"OZFORM_SoundFileOnAccepted\"", Run("menu snd Sound notifications"));
		Run("post snd Sound notifications CBACCEPTED=on&SOUNDFILEONACCEPTED=" + Uri.EscapeDataString(wav));
		Assert.Contains("SOUNDFILEONACCEPTED=" + wav, File.ReadAllText(Path.Combine(host.DataDir, "snd", "soundconfig.txt")));
		Run("shutdown snd");
		Run("load rep snd " + typeof(ozRepSounds.Main).Assembly.Location);
		string html = Run("menu snd Sound notifications");
		Assert.Contains("value=\"" + wav + "\"", html);
		Assert.Matches("ID=\"OZFORM_cbAccepted\"[^>]* CHECKED", html);
	}

	[Fact]
	public void MessageEventsPlayTheFileOrSpeakTheText()
	{
		center.Mo("+36701", "+3612345", "unheard");
		Assert.True(host.WaitFor("vf: delivery report"));
		Assert.Equal(0, Played());
		Run("post snd Sound notifications CBACCEPTED=on&SOUNDFILEONACCEPTED=" + Uri.EscapeDataString(wav) + "&CBDELIVEREDTONETWORK=on&SOUNDFILEONDELIVEREDTONETWORK=Sent"
			+ "&CBDELIVEREDTOHANDSET=on&SOUNDFILEONDELIVEREDTOHANDSET=Delivered&CBDELIVERYERROR=on&SOUNDFILEONDELIVERYERROR=/no/such.wav&CBMESSAGERECEIVED=on&SOUNDFILEONINCOMINGMESSAGE=Got%20$MSG");
		center.Mo("+36701", "+3612345", "hi");
		Assert.True(host.WaitFor("message 4 delivered to network"));
		center.Mo("+36701", "", "no");
		Assert.True(host.WaitFor("Cannot find sound file."));
		Assert.InRange(Played() - Spoken("Got hi") - Spoken("Sent") - Spoken("Delivered") - Spoken("Got no"), 2 * (24000 - Held), 2 * 24000);
	}
}
