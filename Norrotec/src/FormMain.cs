/*
 * Sets a two-bit LED state over I2C from four radio buttons. On load, the form stores the platform
 * instance in a static field that GetState and SetLED depend on, or closes if it cannot get one.
 * Each radio change reads one byte from bus 0, replaces its two low bits with the chosen state,
 * writes it back and shows the matching picture.
 */
using System;
using System.Windows.Forms;
using Taldeto.IO.Platform;

namespace Norrotec
{
    public partial class FormMain : Form
    {
        /// <summary>
        /// Values 0 to 3 fit the two low bits that SetLED replaces.
        /// </summary>
        private enum LedState : byte { Off = 3, Green = 1, Amber = 0, Red = 2 };

        public FormMain()
        {
            InitializeComponent();
        }

        private static PlatformManager m_plat;

        private void FormMain_Load(object sender, EventArgs e)
        {
            // execute open when the form loads
            try
            {
                m_plat = PlatformManager.Instance;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Platform Error: " + ex.Message);
                Close();
                return;
            }

            // Checking Off raises CheckedChanged, so the LED is written to Off at startup.
            this.RadioButtonOff.Checked = true;
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AboutBox about = new AboutBox();
            about.ShowDialog();
        }

        private static byte GetState()
        {
            byte addr = 0x79;
            byte[] result = m_plat.I2c[0].Read(addr, 1);

            return result[0];
        }

        private static void SetLED(LedState state)
        {
            byte[] data = new byte[1];

            // For example, a read of 0xA6 masks to 0xA4; Red (2) then gives 0xA6 and Off (3) gives
            // 0xA7.
            data[0] = (byte)(GetState() & 0xFC);
            data[0] |= (byte)state;

            byte addr = 0x78;
            m_plat.I2c[0].Write(addr, data);
        }

        /// <summary>
        /// All four buttons share this handler; it acts on whichever button is checked rather than
        /// on the sender.
        /// </summary>
        private void RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.RadioButtonOff.Checked)
                {
                    SetLED(LedState.Off);
                    this.PictureBoxLED.Image = Properties.Resources.led_off;
                }
                if (this.RadioButtonGreen.Checked)
                {
                    SetLED(LedState.Green);
                    this.PictureBoxLED.Image = Properties.Resources.led_green;
                }
                if (this.RadioButtonAmber.Checked)
                {
                    SetLED(LedState.Amber);
                    this.PictureBoxLED.Image = Properties.Resources.led_amber;
                }
                if (this.RadioButtonRed.Checked)
                {
                    SetLED(LedState.Red);
                    this.PictureBoxLED.Image = Properties.Resources.led_red;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Platform Error: " + ex.Message);
            }
        }
    }
}
