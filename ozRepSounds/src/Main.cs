/*
 * Hooks into the reporting server to play a WAV file or speak text when a message is received,
 * accepted, delivered to the network or handset, or fails to deliver. OnInit loads the settings
 * form from soundconfig.txt in the server's config directory and registers one menu item. A click
 * on that item returns the form, and a post saves it back to the same file. Each event handler
 * reads its toggle and text from the shared configForm, so saved changes apply from the next event
 * onward.
 */
using System;
using System.IO;
using System.Collections;
using ozReportingAPI;
using System.Windows.Forms;
using System.Media;
using System.Speech;
using System.Speech.Synthesis;
using System.Speech.AudioFormat;


namespace ozRepSounds
{
    public class Main : OzReportingEventsImpl
    {
        public Main() { }

        private readonly Form1 configForm = new Form1();
        string configDir;
        string configFileName;

        public override void OnInit()
        {
            configDir = Server.GetConfigDir();
            // The file name is appended with no separator, so configDir must already end with one.
            configFileName = configDir + @"soundconfig.txt";

            Server.LoadForm(configForm, configFileName);
            RegisterMenuItems();
        }


        public override void OnEnvelopeReceived(ozReportingAPI.OzReportingSms msg)
        {
            if (!configForm.playSoundOnMessageReceived())
            {
                return;
            }

            string fileName = configForm.soundFileOnMessageReceived();
            // Text holding $MSG is always spoken and never treated as a path. For example,
            // "Message received $MSG" with data "Hi" is spoken as "Message received Hi".
            if (fileName.Contains("$MSG"))
            {
                try
                {
                    SpeakText(fileName.Replace("$MSG", msg.MessageData));
                }
                catch (Exception e)
                {
                    Server.Log(ErrorCodes.report(ErrorCodes.OZERROR_CANNOTREADTEXT, "Param: '" + fileName + "'. " + e.Message));
                }
                return;
            }

            PlaySound(fileName);
        }

        public override void OnEnvelopeAcceptedForDelivery(ozReportingAPI.OzReportingSms msg)
        {
            if (configForm.playSoundOnAccepted())
            {
                PlaySound(configForm.soundFileOnAccepted());
            }
        }

        public override void OnEnvelopeDeliveredToNetwork(ozReportingAPI.OzReportingSms msg)
        {
            if (configForm.playSoundOnDeliveredToNetwork())
            {
                PlaySound(configForm.soundFileOnDeliveredToNetwork());
            }
        }

        public override void OnEnvelopeDeliveredToHandset(ozReportingAPI.OzReportingSms msg)
        {
            if (configForm.playSoundOnDeliveredToHandset())
            {
                PlaySound(configForm.soundFileOnDeliveredToHandset());
            }
        }

        public override void OnEnvelopeDeliveryFailed(ozReportingAPI.OzReportingSms msg, string errorMessage)
        {
            if (configForm.playSoundOnDeliveryError())
            {
                PlaySound(configForm.soundFileOnDeliveryError());
            }
        }

        public override string GetInstanceName()
        {
            return "SoundReporting";
        }


        // Internal functions
        private string Tr(string texttotranslate)
        {
            return Server.Tr(this, texttotranslate);
        }

        private void RegisterMenuItems()
        {
            Server.RegisterMenuItem(this, "Sound notifications", true);
        }

        /// <summary>
        /// The name must match the one registered in RegisterMenuItems exactly. Any other name gets
        /// an empty string.
        /// </summary>
        public override object OnMenuItemClick(Hashtable postData, string menuItemName)
        {
            if (menuItemName == "Sound notifications")
            {
                return configForm;        
            }

            return "";
        }

        public override object OnFormPost(Hashtable postData, string menuItemName)
        {
            if (menuItemName == "Sound notifications")
            {
                // Writes the settings to the same file that OnInit loaded them from.
                Server.SaveForm(configForm, configFileName);
                return configForm;
            }

            return "";
        }

        public void PlaySound(string fileName)
        {
            try
            {
                // The checks run in this order. An existing file is played, and a missing path
                // containing a slash or backslash is logged as not found. Any other text is
                // spoken, so "C:\x.wav" with no such file is logged, while "Message delivered" is
                // read aloud.
                if (new FileInfo(fileName).Exists)
                {
                    SoundPlayer player = new SoundPlayer();
			        player.SoundLocation = fileName;
			        // SoundPlayer.Play starts playback on another thread and returns without
			        // waiting for it to finish.
			        player.Play();
                }
                else if (fileName.Contains(@"\") || fileName.Contains("/"))
                {
			        Server.Log(ErrorCodes.report(ErrorCodes.OZERROR_CANNOTFINDFILE, fileName));
                }
                else
                {
                    SpeakText(fileName);
                }
            }
            catch (Exception e)
            {
                Server.Log(ErrorCodes.report(ErrorCodes.OZERROR_CANNOTPLAYSOUND, "Param: '" + fileName + "'. " + e.Message));
            }
        }

        public void SpeakText(string textToSay)
        {
            try
            {
                SpeechAudioFormatInfo formatInfo = new SpeechAudioFormatInfo(8000, AudioBitsPerSample.Eight, AudioChannel.Mono);
                formatInfo = new SpeechAudioFormatInfo(EncodingFormat.Pcm, formatInfo.SamplesPerSecond, formatInfo.BitsPerSample, formatInfo.ChannelCount, formatInfo.AverageBytesPerSecond, formatInfo.BlockAlign, new byte[] { });

                SpeechSynthesizer synthesizer = new SpeechSynthesizer();

                // Speak is synchronous, so the event handler that called it waits until the whole
                // text has been spoken.
                synthesizer.Speak(textToSay);
            }
            catch (Exception e)
            {
                Server.Log(ErrorCodes.report(ErrorCodes.OZERROR_CANNOTREADTEXT, "Param: '" + textToSay + "'. " + e.Message));
            }
        }
    }
}
