/*
 * Exposes the checkbox and text box for each of the five message events as plain accessor methods.
 * Main calls these accessors each time an event fires, so it always acts on what the form holds at
 * that moment.
 */
using System.Windows.Forms;


namespace ozRepSounds
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();
        }
        
        public bool playSoundOnAccepted()
        {
            return cbAccepted.Checked;
        }

        public string soundFileOnAccepted()
        {
            return SoundFileOnAccepted.Text;
        }

        public bool playSoundOnDeliveredToNetwork()
        {
            return cbDeliveredToNetwork.Checked;
        }

        public string soundFileOnDeliveredToNetwork()
        {
            return SoundFileOnDeliveredToNetwork.Text;
        }

        public bool playSoundOnDeliveredToHandset()
        {
            return cbDeliveredToHandset.Checked;
        }

        public string soundFileOnDeliveredToHandset()
        {
            return SoundFileOnDeliveredToHandset.Text;
        }

        public bool playSoundOnDeliveryError()
        {
            return cbDeliveryError.Checked;
        }

        public string soundFileOnDeliveryError()
        {
            return SoundFileOnDeliveryError.Text;
        }

        public bool playSoundOnMessageReceived()
        {
            return cbMessageReceived.Checked;
        }

        /// <summary>
        /// Main looks for $MSG in this text to choose between speaking it and playing a file. The
        /// designer's default text contains that placeholder.
        /// </summary>
        public string soundFileOnMessageReceived()
        {
            return SoundFileOnIncomingMessage.Text;
        }
    }
}
